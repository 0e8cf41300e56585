/*
 * Shows the wave-bonus panel. Show_WavePanel caches the panel objects, plays the panel clip, sets
 * the hero and wave sprites, adds the wave score and any pet bonus, and drops the panel in from
 * above. The clip's "wave_end" event calls Set_WavePanelAction(false), which hides the panel and
 * advances the board's bonus effect state.
 */
using UnityEngine;

public class wavebonus_script : MonoBehaviour {

	tk2dAnimatedSprite m_panel_ani;
	tk2dSprite m_bonus_sprite;
	tk2dSprite m_icon_sprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Lookups happen once; Destroy_WavePanel clears the cached panel so the next call finds the
	/// objects again.
	/// </summary>
	public void Init_WavePanel() {
		if (m_panel_ani == null) {
			m_panel_ani = GameObject.Find ("00_wave_panel").GetComponent<tk2dAnimatedSprite> ();
			m_panel_ani.animationEventDelegate = Delegate_WavePanelAniEvent;
			m_bonus_sprite = GameObject.Find ("01_wave_bonus_score").GetComponent<tk2dSprite> ();
			m_icon_sprite = GameObject.Find ("02_wave_bonus_icon").GetComponent<tk2dSprite> ();
		}
	}

	public void Destroy_WavePanel() {
		if (m_panel_ani != null) {
			m_panel_ani.animationEventDelegate = null;
			m_panel_ani = null;
		}
	}

	public void Show_WavePanel() {
		Init_WavePanel ();
		Set_WavePanelAction (true);
	}

	/// <summary>
	/// Needs Init_WavePanel to have run first, since both branches use the cached sprites.
	/// </summary>
	public void Set_WavePanelAction(bool _isStart) {
		if (_isStart) {
			m_panel_ani.Play ("game_wave_panel");
			m_icon_sprite.spriteId = m_icon_sprite.GetSpriteIdByName ("hero_" + (BaseGame.select_chr + 1));

			int _wave = BaseGame.playwavelevel;
			// Waves above 11 share the wave_11 sprite and bonus: wave 3 adds (3-1)*10000 = 20000
			// points, while wave 15 is capped to 11 and adds 100000.
			if(_wave > 11) _wave =11;
			m_bonus_sprite.spriteId = m_bonus_sprite.GetSpriteIdByName("wave_" + _wave);
			/////
			BaseGame.gamecontrol.Set_PlusGameScore((_wave-1)*10000);

			// Pet bonuses apply only when the selected pet has a level above 0; the beach ball
			// adds score and the briefs add gold, both taken from Get_PetStat and truncated to
			// int.
			if (BaseGame.select_pet == (int)SHOP_PET.PET_BEACHBALL && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_BEACHBALL] > 0) {
				float _val = DataManager.instance.Get_PetStat((int)SHOP_PET.PET_BEACHBALL, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_BEACHBALL]);
				Debug.Log("PET_BEACHBALL  =" + (int)_val);
				BaseGame.gamecontrol.Set_PlusGameScore((int)_val);
			}
			if (BaseGame.select_pet == (int)SHOP_PET.PET_BRIEFS && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_BRIEFS] > 0) {
				float _val = DataManager.instance.Get_PetStat((int)SHOP_PET.PET_BRIEFS, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_BRIEFS]);
				Debug.Log("PET_BRIEFS  =" + (int)_val);
				BaseGame.gamecontrol.Set_PlusGameGold((int)_val);
			}

			Vector3[] target1 = new []{new Vector3(0, 600, 0), new Vector3(0, 130, 0)};

			// The script's own transform is set to the start point, while the tween moves the
			// panel object to y = 130 over 0.7 seconds.
			transform.position = target1 [0];
			iTween.MoveTo (m_panel_ani.gameObject, iTween.Hash ("position", target1 [1], "time", 0.7f, "easetype", iTween.EaseType.spring));
			ObjectTools.Show_ChildRenderer(this.gameObject, true);
		} else {
			m_panel_ani.Stop ();
			iTween.Stop (m_panel_ani.gameObject);
			ObjectTools.Show_ChildRenderer(this.gameObject, false);
			if(BaseGame.boardcontrol.bisBonusEvent && BaseGame.boardcontrol.bisBonusStage) {
				if(BaseGame.boardcontrol.m_effecttype == BONUS_EFFECT.BOMB) {
					BaseGame.boardcontrol.Effect_Change_State(BONUS_EFFECT.ANI1);
				}
				// Reaching ANI3 ends the bonus stage: items are cleared, both bonus flags drop,
				// elapsedTime is restored from Old_Hp and the first ball is shown again.
				if(BaseGame.boardcontrol.m_effecttype == BONUS_EFFECT.ANI3) {
					BaseGame.boardcontrol.Effect_Change_State(BONUS_EFFECT.ANI4);
					BaseGame.boardcontrol.Clear_BonusItem();
					BaseGame.boardcontrol.bisBonusEvent = false;
					BaseGame.boardcontrol.bisBonusStage = false;
					BaseGame.gamecontrol.elapsedTime = BaseGame.boardcontrol.Old_Hp;
					BaseGame.boardcontrol.ballList[0].GetComponent<Renderer>().enabled = true;
				}
			}
		}
	}

	private void Delegate_WavePanelAniEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
		switch (frame.eventInfo) {
		case "wave_end":
			Set_WavePanelAction(false);
			break;
		}
	}
}
