/*
 * Runs the paddle gun power-up: it shows two gun sprites, plays their shot animation and fires
 * bullets from a fixed pool when the animation reaches its shot frames. Set_ActivePadGune is the
 * single switch; Update, the clip's end event and outside callers through BaseGame.padgunescript
 * all go through it. Switching off hides and stops the sprites. During a bonus stage, switching
 * off also ends the bonus stage and restores the board's saved state.
 */
using UnityEngine;
using System.Collections.Generic;

public class padgune_script : MonoBehaviour
{
	private bool m_isActive;
	private tk2dAnimatedSprite[] m_gune;

	public GameObject bullet_prefabs;
	public GameObject bullet_parent;
	int bullet_index;
	int bullet_maxcount;

	private List<bullet_script> bulletList = new List<bullet_script>();

	private static Dictionary<string, int> bh;
	
	void Start()
	{
		BaseGame.padgunescript = this.GetComponent<padgune_script>();
	}
	
	void Update()
	{
		// The gun switches itself off once the board reports tile movement, even if the shot
		// clip has not finished.
		if( m_isActive )
		{
			if( BaseGame.boardcontrol.tile_movestate != TILE_SPEED_STATE.STOP )
			{
				Set_ActivePadGune(false);
			}
		}
	}
	/// <summary>
	/// The body runs only on the first call, while m_gune is still null, so the two sprites are
	/// looked up and the ten bullets are built once and then reused.
	/// </summary>
	void Init_Bullet()
	{
		if( m_gune == null )
		{
			m_gune = new tk2dAnimatedSprite[2];													
			for(int i= 0; i < 2; i++)
			{
				// The sprites are found as "0_mover_gune" and "1_mover_gune"; Set_shooting later
				// uses this same name to tell the two guns apart.
				m_gune[i] = GameObject.Find( i+"_mover_gune" ).GetComponent<tk2dAnimatedSprite>();
			}
			
			bullet_index = 0;	
			bullet_maxcount = 10;
			
			bulletList.Clear();	
			for(int i=0; i< bullet_maxcount; i++ )
			{
				GameObject newbullet = Instantiate( bullet_prefabs ) as GameObject;
				newbullet.transform.parent = bullet_parent.transform;
				
				bulletList.Add(newbullet.GetComponent<bullet_script>());
				bulletList[i].Set_Create();	
			}	
		}
	}
	
	public void Set_ActivePadGune(bool _isActive)
	{
		Init_Bullet();
		m_isActive = _isActive;
		
		if( _isActive )
		{		
			for(int i= 0; i < 2; i++)
			{
				m_gune[i].renderer.enabled = true;
				if(!BaseGame.boardcontrol.bisBonusStage)
				{
					if(BaseGame.select_pet == (int)SHOP_PET.PET_LION && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_LION] > 0)
					{
						// The clip name gets the lion's level appended, so level 2 plays
						// "paddle_gune_shot2"; select_pet equals PET_LION in this branch.
						m_gune[i].Play("paddle_gune_shot" + SaveLoad.instance.pet_level[BaseGame.select_pet] );
					}
					else
					{
						m_gune[i].Play("paddle_gune_shot");	
					}
				}
				else// BONUS STAGE LOOP ANIMATION
				{
					m_gune[i].Play("paddle_gune_shot_loop");	
				}
										
				// Frame events from the clip arrive here; the delegate is cleared when the gun is
				// switched off, so hidden sprites stop firing.
				m_gune[i].animationEventDelegate = Delegate_GuneEvent;	
			}			
		}
		else
		{
			for(int i= 0; i < 2; i++)
			{
				m_gune[i].Stop();
				m_gune[i].renderer.enabled = false;				
				m_gune[i].animationEventDelegate = null;
			}
			
			// Ending the gun inside a bonus stage also closes the bonus stage: elapsedTime is
			// restored from Old_Hp, the first ball is shown again, and the four background lights
			// have their tweens stopped and are hidden.
			if(BaseGame.boardcontrol.bisBonusStage)//STOP BONUS
			{
				BaseGame.boardcontrol.Clear_BonusItem();
				BaseGame.boardcontrol.bisBonusEvent = false;
				BaseGame.boardcontrol.bisBonusStage = false;
				BaseGame.gamecontrol.elapsedTime = BaseGame.boardcontrol.Old_Hp;// Old Restore!
				
				BaseGame.boardcontrol.ballList[0].renderer.enabled = true;
				
				MeshRenderer Background_Light1 = GameObject.Find("05_background_light1").GetComponent<MeshRenderer>();
				MeshRenderer Background_Light1_02 = GameObject.Find("06_background_light2").GetComponent<MeshRenderer>();
				MeshRenderer Background_Light1_03 = GameObject.Find("07_background_light3").GetComponent< MeshRenderer >();
				MeshRenderer Background_Light1_04 = GameObject.Find("08_background_light4").GetComponent<MeshRenderer >();
				iTween.Stop(Background_Light1.gameObject);
				iTween.Stop(Background_Light1_02.gameObject);
				iTween.Stop(Background_Light1_03.gameObject);
				iTween.Stop(Background_Light1_04.gameObject);
				
				Background_Light1.enabled= false;
				Background_Light1_02.enabled= false;
				Background_Light1_03.enabled= false;
				Background_Light1_04.enabled= false;			
			}				
		}		
	}
	
	void Set_shooting (string _name)
	{
		if( _name == "0_mover_gune" )
		{
			// The second argument is true only for the gun named "0_mover_gune".
			bulletList[bullet_index].Set_Active(true, true );
		}
		else
		{
			bulletList[bullet_index].Set_Active(true, false);
		}
		bullet_index++;		
		// The index wraps round the pool, so after bullet 9 comes bullet 0 and the eleventh shot
		// reuses the first bullet.
		if( bullet_index > bullet_maxcount-1)
		{
			bullet_index = 0;			
		}
	}
	
	void Delegate_GuneEvent (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) 
	{
		switch (frame.eventInfo ) {
		case "gune_shot":
			Set_shooting(sprite.name);
			BaseGame.sound.Play_MultySound( CM_SOUND.SFX_ITEM_GUNE );
			break;		
						
		case "gune_shot_end":
			// The guard skips switching off, and the bonus-stage teardown, when the gun is already
			// inactive.
			if( m_isActive )
			{
				Set_ActivePadGune(false);
			}
			break;
		}
	}
}
