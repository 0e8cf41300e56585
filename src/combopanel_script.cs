/*
 * Shows a combo banner and a burst of flying sprites. Start registers this component on BaseGame.
 * Init_Combopanel looks up the panel and seven effect objects once, then hides them all.
 * Set_ComboPanelAction plays a clamped combo clip and its sound, then launches sprites 1 to 6 on
 * random paths. Each sprite hides itself when its tween completes, and the banner hides when its
 * clip fires "combo_end". Init_Combopanel must run before the action methods, which index
 * m_sprite.
 */
using UnityEngine;

public class combopanel_script : MonoBehaviour 
{
	tk2dAnimatedSprite m_panel_ani = null;
	int m_combopanel_index = 0;

	int m_animal_Max = 7;
	GameObject [] m_sprite;
	
	// Use this for initialization
	void Start () 
	{
		BaseGame.combopanelscript = GetComponent<combopanel_script>();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Init_Combopanel()
	{
		// The lookup runs once; later calls only reset positions, until Destroy_Combopanel clears
		// m_panel_ani.
		if( m_panel_ani == null )
		{
			m_panel_ani = GameObject.Find("00_combo_panel").GetComponent<tk2dAnimatedSprite>();
			m_panel_ani.animationEventDelegate = Delegate_ComboPanelAniEvent;

			m_sprite = new GameObject[m_animal_Max];
			for( int i = 0; i < m_animal_Max; i++ )
			{
				m_sprite[i] = GameObject.Find("01_combo_effect" + i);
			}
		}
		for( int i = 0; i < m_animal_Max; i++ )
		{
			Set_EffectStartPos(i, false);
		}

	}
	
	public void Set_EffectStartPos(int _index, bool _isenabled)
	{
		// Sprite 0 gets a fixed start; the others start at height 620 and a random x from -350 to
		// 349, since integer Random.Range excludes its maximum.
		if( _index == 0 )
			m_sprite[_index].transform.localPosition = new Vector3(0, 200, -10);
		else
			m_sprite[_index].transform.localPosition = new Vector3(Random.Range(-350, 350), 620, -10);
		
		m_sprite[_index].renderer.enabled = _isenabled;
	}
	public Vector3 Get_EffectEndPos(int _index)
	{
		if( _index == 0 )
			return new Vector3(0, 0, -10);
		return new Vector3(Random.Range(-300, 300), Random.Range (-400, -100) , -10);
	}

	public void Destroy_Combopanel()
	{
		if( m_panel_ani != null )
		{
			m_panel_ani.animationEventDelegate = null;
			m_panel_ani = null;
			for( int i = 0; i < m_animal_Max; i++ )
			{
				m_sprite[i] = null;
			}
		}
	}
	
	public void Set_ComboPanelAction(int _index, bool _isStart)
	{
		m_combopanel_index = _index;

		// During a bonus event every start request becomes a stop.
		if( BaseGame.boardcontrol.bisBonusEvent )
		{
			_isStart = false;
		}

		if( _isStart )
		{
			// Clamps the index to 0..3, so 5 becomes 3 and plays game_combo_panel4 with
			// SFX_COMBO_1 + 3.
			m_combopanel_index = Mathf.Min(m_combopanel_index, 3);
			m_combopanel_index = Mathf.Max(m_combopanel_index, 0);
			m_panel_ani.renderer.enabled = true;
			m_panel_ani.Play("game_combo_panel" + (m_combopanel_index+1));

			BaseGame.sound.Play_OneShot(CM_SOUND.SFX_COMBO_1 + m_combopanel_index);

			Set_SpriteAction();
		}
		else
		{
			m_panel_ani.Stop();
			m_panel_ani.renderer.enabled = false;
		}
	}

	void Set_SpriteAction()
	{
		// Starts at 1, so sprite 0 is never launched here.
		for( int i = 1; i < m_animal_Max; i++ )
		{
			Set_EffectStartPos(i, true);
			iTween.Stop(m_sprite[i]);
			iTween.MoveTo(m_sprite[i], 
			              iTween.Hash("position", Get_EffectEndPos(i), 
			            "islocal", true, 
			            "time", 1.5f,
			            "easetype", iTween.EaseType.linear,
			            "oncomplete", "Complete_AnimalMove",
			            "oncompletetarget", this.gameObject,
			            "oncompleteparams", i));
		}
	}
	public void Hide_Animal(bool _ismove)
	{
		for( int i = 0; i < m_animal_Max; i++ )
		{
			Set_EffectStartPos(i, false);
		}
	}
	void Complete_AnimalMove(int _index)
	{
		Set_EffectStartPos(_index, false);
	}




	void Delegate_ComboPanelAniEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		switch(frame.eventInfo)
		{
		case "combo_end":
			{
				Set_ComboPanelAction(0, false);
			}
			break;
		}
	}
}
