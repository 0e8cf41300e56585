/*
 * Runs a state machine for an animated sprite and a separate collider object. Each entry point
 * caches components on first use, picks a random trajectory type and a shot limit, then enters
 * START1 or GUNE_FEVER. START1 and START2 advance through tween-completion callbacks into GUNE. In
 * GUNE, each clip completion either repeats the shot or ends the run, and a clip event moves the
 * collider to a target chosen by Util_Game. Update forces END when tiles move or the game leaves
 * GAME, and END tweens home and settles on NULL.
 */
using UnityEngine;

public class gune_script : MonoBehaviour 
{
	GUNE_STATE m_step;
	/// <summary>
	/// Shots taken in this run; normal mode ends once it exceeds m_Maxcount.
	/// </summary>
	int  m_count;
	int m_Maxcount;
	
    Vector3 m_nextmove;
	Vector3 m_startpos;
	
	tk2dAnimatedSprite gune_animSprite;
	GameObject m_gunecollider;
	
	int mGuneType;
	
	public void Set_Action()
	{
		if( gune_animSprite == null )
		{
			gune_animSprite = GetComponent<tk2dAnimatedSprite>();
			// Recorded only on first use: this is the home that END tweens back to and that the
			// collider returns to before each shot.
			m_startpos = gune_animSprite.transform.position;
			m_gunecollider = GameObject.Find("02_gune_collider");
			
			gune_animSprite.renderer.enabled = true;
		}
		Init_Gune();
	}

	public void Set_AutoAction()
	{
		if( gune_animSprite == null )
		{
			gune_animSprite = GetComponent<tk2dAnimatedSprite>();
			m_startpos = gune_animSprite.transform.position;
			m_gunecollider = GameObject.Find("02_gune_collider");
			
			gune_animSprite.renderer.enabled = true;
		}
		Init_GuneAuto();
	}

	public void Set_ActionFever(int max)
	{
		if( gune_animSprite == null )
		{
			gune_animSprite = GetComponent<tk2dAnimatedSprite>();
			m_startpos = gune_animSprite.transform.position;
			m_gunecollider = GameObject.Find("02_gune_collider");
			
			gune_animSprite.renderer.enabled = true;
		}
		Init_GuneFever(max);
	}
	
	void Init_GuneFever(int max)
	{
		m_step = GUNE_STATE.GUNE_FEVER;
		m_count = 0;
		m_Maxcount = max;
		// Integer Random.Range excludes 4, giving types 0 to 3, one per trajectory case; type 3
		// also resets the zigzag state here.
		mGuneType = UnityEngine.Random.Range(0, 4);
		if (mGuneType == 3)
			Util_Game.InitZigZagPos();
		Change_State(m_step);
	}

	void Set_MaxCount(int max)
	{
		m_Maxcount = max;
	}

	void Init_Gune()
	{
		m_step = GUNE_STATE.START1;
		m_count = 0;
		// With a limit of 7, m_count is raised on entering GUNE and tested with >, so eight shots
		// play: the eighth completion sees 8 > 7 and ends.
		m_Maxcount = 7;
		mGuneType = UnityEngine.Random.Range(0, 4);
		if (mGuneType == 3)
			Util_Game.InitZigZagPos();
		Change_State(m_step);
	}

	void Init_GuneAuto()
	{
		m_step = GUNE_STATE.START1;
		m_count = 0;
		m_Maxcount = BaseGame.boardcontrol.autoGuneCount;
		mGuneType = UnityEngine.Random.Range(0, 4);
		if (mGuneType == 3)
			Util_Game.InitZigZagPos();
		Change_State(m_step);
	}

	public GUNE_STATE Get_State()
	{
		return m_step;
	}
	void Change_State( GUNE_STATE _state )
	{
		m_step = _state;

		switch( _state )
		{
		case GUNE_STATE.START1:
			{
				gune_animSprite.Play("gune_effect_1");
				gune_animSprite.transform.localRotation = Quaternion.Euler(0, 0, 0);
				// Snaps to (-480, -780), then tweens for 0.2 s to a point chosen by screen size,
				// with one point for values above HEIGHT_16_9, one for HEIGHT_16_9 and one for the
				// rest.
				gune_animSprite.transform.position = new Vector3(-480, -780, -105);

				m_gunecollider.transform.position = m_startpos;
				// Cleared so the intro clip's completion cannot reach the shot-repeat callback
				// left from a previous run.
				gune_animSprite.animationCompleteDelegate = null;

				Vector3 pos;
				if( BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9 )
				{
					pos = new Vector3(-240, -480, -105);
				}
				else if( BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9 )
				{
					pos = new Vector3(-240, -440, -105);
				}
				else
				{
					pos = new Vector3(-260, -380, -105);
				}



				iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 0.2f, "easeType", "linear", "oncomplete", "Complete_GuneMove", "oncompletetarget", this.gameObject) );
				BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEAR);
			}
			break;
		case GUNE_STATE.START2:
			{
				gune_animSprite.Play("gune_effect_2");
				Vector3 pos = new Vector3(-480, -780, -105);
				// The 0.4 s delay lets gune_effect_2 play before the tween back; its completion
				// moves START2 on to GUNE.
				iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", 0.2f, "delay", 0.4f, "easeType", "linear", "oncomplete", "Complete_GuneMove", "oncompletetarget", this.gameObject) );
			}
			break;
		case GUNE_STATE.GUNE:
			{
				gune_animSprite.Play("gune_effect_3");
				if( BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9 )
				{
					gune_animSprite.transform.position = new Vector3(0, -510, -105);
				}
				else if( BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9 )
				{
					gune_animSprite.transform.position = new Vector3(0, -490, -105);
				}
				else 
				{
					gune_animSprite.transform.position = new Vector3(0, -440, -105);
				}

				// The collider goes home first; the clip event later moves it to m_nextmove.
				m_gunecollider.transform.position = m_startpos;

				// 볼 방향 관련
				switch (mGuneType)
				{
				case 0: m_nextmove = Util_Game.Check_LowPos_TilePos();
					break;
				case 1: m_nextmove = Util_Game.Check_FarLowPos_TilePos();
					break;
				case 2: m_nextmove = Util_Game.Check_NearLowPos_TilePos();
					break;
				case 3: m_nextmove = Util_Game.Check_ZigZagPos_TilePos();
					break;
				}
				// Tilts by the target x divided by -10 degrees; a target at x = 200 rotates the
				// sprite -20 degrees about z.
				gune_animSprite.transform.localRotation = Quaternion.Euler(0, 0, (m_nextmove.x *-1 / 10));
				gune_animSprite.animationCompleteDelegate = CompleteDelegate_Animation;
				gune_animSprite.animationEventDelegate = Delegate_GuneAniEvent;

				m_count++;
				BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEARGUNE);
			}
			break;
		case GUNE_STATE.GUNE_FEVER:
			{
				gune_animSprite.Play("gune_effect_3_1");

				m_gunecollider.transform.position = m_startpos;

				switch (mGuneType)	// 볼 궤적 바꾸기 위해서 추가
				{
				case 0: m_nextmove = Util_Game.Check_LowPos_TilePos();
						break;
				case 1: m_nextmove = Util_Game.Check_FarLowPos_TilePos();
						break;
				case 2: m_nextmove = Util_Game.Check_NearLowPos_TilePos();
						break;
				case 3: m_nextmove = Util_Game.Check_ZigZagPos_TilePos();
						break;
				}

				gune_animSprite.transform.localRotation = Quaternion.Euler(0, 0, (m_nextmove.x *-1 / 10));
				// Fever repeats through its own completion callback, which checks the board's tile
				// count instead of m_count.
				gune_animSprite.animationCompleteDelegate = CompleteDelegate_AnimationFever;
				gune_animSprite.animationEventDelegate = Delegate_GuneAniEventFever;
				
				m_count++;
				BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEARGUNE);
			}
			break;
		case GUNE_STATE.END:
			{
				gune_animSprite.Stop();
				// The return tween has no completion callback, and the immediate switch to NULL
				// stops Update's abort checks.
				iTween.MoveTo(gameObject, iTween.Hash("position", m_startpos, "time", 0.2f, "easeType", "linear") );

				Change_State(GUNE_STATE.NULL);
			}
			break;
		}
	}
	
	void Complete_GuneMove()
	{
		switch(m_step)
		{
		case GUNE_STATE.START1:
		case GUNE_STATE.START2:
			// Relies on START1, START2 and GUNE being consecutive enum values, so +1 steps through
			// the intro.
			Change_State(m_step+1);
			break;
		}
	}
	void CompleteDelegate_Animation( tk2dAnimatedSprite sprite, int clipId )
	{
		if( m_count > m_Maxcount )
		{
			Change_State(GUNE_STATE.END);
		}
		else
		{
			Change_State(GUNE_STATE.GUNE);
		}
	}
	void Delegate_GuneAniEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// The guard keeps a late clip event from moving the collider once the state has left GUNE.
		if( m_step == GUNE_STATE.GUNE )
		{
			m_gunecollider.transform.position = m_nextmove;
		}
	}

	void CompleteDelegate_AnimationFever( tk2dAnimatedSprite sprite, int clipId )
	{
		// Fever continues until getTileCount returns a negative value; m_Maxcount set by
		// Init_GuneFever is not consulted.
		if(BaseGame.boardcontrol.getTileCount() < 0)	// 제거할 타일이 없다면 종료 
		{
			Change_State(GUNE_STATE.END);
		}
		else
		{
			Change_State(GUNE_STATE.GUNE_FEVER);
		}
	}
	void Delegate_GuneAniEventFever(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		if( m_step == GUNE_STATE.GUNE_FEVER )
		{
			m_gunecollider.transform.position = m_nextmove;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_step != GUNE_STATE.NULL && m_step != GUNE_STATE.END )
		{
			// Any tile movement or leaving the GAME state aborts a run in progress.
			if( BaseGame.boardcontrol.tile_movestate != TILE_SPEED_STATE.STOP ||
			   BaseGame.game_state != GAME_STATE.GAME )
			{
				Change_State(GUNE_STATE.END);
			}
		}
	}
}
