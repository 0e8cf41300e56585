/*
 * Moves the player bar from touch input in one of two modes, chosen by SaveLoad option_control. In
 * BUTTON mode, pressing either half of the screen holds a left or right direction, and the bar
 * steps each FixedUpdate. In the other mode the bar is dragged by the finger's offset from where
 * the press began. Update feeds the first touch's phase into the Local_OnMouse handlers, which act
 * only in GAME_STATE.GAME. Releasing launches the linked balls unless a bonus event is running.
 * Both modes clamp bar x to plus or minus m_maxPosition. Init_Touch must run before play to pick
 * the mode.
 */
using UnityEngine;

public class touch_script : MonoBehaviour 
{
	const float FLOAT_DragDetection = 7.0f;
	
	private TOUCH_DIRECT m_direct = TOUCH_DIRECT.NULL;
	
	Transform bar_transform;
	
	/// <summary>
	/// Static so other code can reach the handle image found in Start.
	/// </summary>
	public static Transform bar_ui_transform;
	
	private Vector3			    	   basechr_pos = Vector3.zero;
	private bool                           mouseDown = false;
	private Vector2                        pressPoint;
	private Vector2                        backupPoint;
	private Vector2                        currentPoint;
	private int touch_speed;

    /// <summary>
    /// Stays BUTTON until Init_Touch reads the saved option.
    /// </summary>
    private OPTION_CONTRL touch_control = OPTION_CONTRL.BUTTON;
	
	private Touch   touch;

    /// <summary>
    /// Half-width of the allowed bar range in world x.
    /// </summary>
    private float m_maxPosition = 270.0f;
    
    /// <summary>
    /// Integer division happens before conversion to float, so a width of 1081 gives 540. The value
    /// is taken once, in Awake, since Unity does not allow Screen in a field initializer.
    /// </summary>
    private float m_centerX;
	
	void Awake()
	{
		m_centerX = UnityEngine.Screen.width / 2;
	}
	
	public void Init_Touch()
	{
		touch_speed = 1;

        // The saved integer is cast straight to OPTION_CONTRL, so its values must match the enum.
        touch_control = (OPTION_CONTRL)SaveLoad.instance.option_control;

		m_direct = TOUCH_DIRECT.NULL;

		if(touch_control == OPTION_CONTRL.BUTTON)
		{
			Util.Move_Panel("60_button_img", true);
			Util.Move_Panel("61_touch_img", false);
		}
		else
		{
			Util.Move_Panel("60_button_img", false);
			Util.Move_Panel("61_touch_img", true);
		}

        // Adds 40 to the current value, so 270 becomes 310 on the first call.
        if(BaseGame.screenSize <= 13)
        {
            m_maxPosition += 40.0f;
        }
		
	}

    /// <summary>
    /// Offset added to the bar's y while dragging and subtracted from the handle image's y.
    /// </summary>
    private float headDownPix = 0.0f;
	
	
	void Start()
	{
		bar_transform = bar_script.obj_player;
		
		// Looked up by name once. Update_Touch checks it for null before use.
		bar_ui_transform = GameObject.Find("01_touch_btn_img").GetComponent<Transform>();
	}
	
	void Update()
	{
		// Only the first touch is tracked. Stationary frames are ignored, so holding still keeps
		// the last direction or offset.
		if( Input.touchCount > 0 )
		{
			switch( Input.GetTouch(0).phase )
			{
				case TouchPhase.Began:
					touch = Input.GetTouch(0 );
					Local_OnMouseDown(touch.position);
					break;
				case TouchPhase.Moved:
					touch = Input.GetTouch(0 );
					Local_OnMouseDrag(touch.position);
					break;
				case TouchPhase.Ended:
					touch = Input.GetTouch(0 );
					Local_OnMouseUp(touch.position);
					break;
				case TouchPhase.Canceled:
					touch = Input.GetTouch(0 );
					Local_OnMouseExit();
					break;
			}
		}

        // GetKey is true on every frame the key is held, so this branch runs repeatedly while
        // pressed.
        if(Input.GetKey(KeyCode.Escape)
            || Input.GetKey(KeyCode.Home)
            || Input.GetKey(KeyCode.Menu))
        {
            if(BaseGame.game_state == GAME_STATE.GAME)
            {
                BaseGame.gamecontrol.Set_Pause();
            }
            else
            {
                Application.Quit();
            }
        }
	}

	/// <summary>
	/// With touch_speed 1, as set by Init_Touch, the step is 6 units per FixedUpdate.
	/// </summary>
	private float Get_ClicSpeed()
	{
		return (touch_speed * 2) + 4.0f;
	}
	
	private void Click_LeftArrow()
	{
		bar_transform.position = new Vector3(bar_transform.position.x - Get_ClicSpeed(), bar_transform.position.y, bar_transform.position.z);
		// Clamp: with m_maxPosition 270, an x of -273 becomes -270.
		if(bar_transform.position.x < -m_maxPosition)
		{
			bar_transform.position = new Vector3(-m_maxPosition, bar_transform.position.y, bar_transform.position.z);
		}

		if(bar_transform.localRotation.y != 0)
		{
			bar_transform.localRotation = Quaternion.Euler(0,0,0);
			bar_script.obj_player_other.localPosition = new Vector3(0,0,1);
		}
	}
	
	private void Click_RightArrow()
	{
		bar_transform.position = new Vector3(bar_transform.position.x + Get_ClicSpeed(), bar_transform.position.y, bar_transform.position.z);
		if(bar_transform.position.x > m_maxPosition)
		{
			bar_transform.position = new Vector3(m_maxPosition, bar_transform.position.y, bar_transform.position.z);
		}
		
		if(bar_transform.localRotation.y != 180)
		{
			bar_transform.localRotation = Quaternion.Euler(0,0,0);
			bar_script.obj_player_other.localPosition = new Vector3 (0,0,-1);
		}
	}

	/// <summary>
	/// Called from FixedUpdate, so button movement follows the fixed timestep rather than the frame
	/// rate. In drag mode it only moves the handle image to sit 130 units plus headDownPix below
	/// the bar. This happens during the READY through GET states, relying on that enum order.
	/// </summary>
	private void Update_Touch()
	{
        if(touch_control == OPTION_CONTRL.BUTTON)
        {
            if (m_direct == TOUCH_DIRECT.RIGHT)
            {
                Click_RightArrow();
            }
            else if (m_direct == TOUCH_DIRECT.LEFT)
            {
                Click_LeftArrow();
            }
        }
		else if(BaseGame.game_state >= GAME_STATE.READY && BaseGame.game_state <= GAME_STATE.GET)
        {
            if (bar_ui_transform != null)
            {
                bar_ui_transform.localPosition = new Vector3(bar_transform.localPosition.x,
                                                             bar_transform.localPosition.y - 130.0f - headDownPix,
                                                             -10.0f);
            }
        }
	}

    /// <summary>
    /// A screen x at or past the center counts as right. With m_centerX 540, x 540 is right and x
    /// 539 is left.
    /// </summary>
    private void Check_TouchDirect(float _posx)
    {
        if (_posx >= m_centerX)
        {
            m_direct = TOUCH_DIRECT.RIGHT;
        }
        else
        {
            m_direct = TOUCH_DIRECT.LEFT;
        }
    }
	
	void FixedUpdate () 
	{
        Update_Touch();
	}

	/// <summary>
	/// A release ends the press and sets the bar idle. It then launches every ball up to
	/// ball_maxcount whose Get_ActiveLink is true and sets isplay_time. During a bonus event it
	/// only clears the direction.
	/// </summary>
	private void Local_OnMouseUp( Vector2 _currentPoint )
	{
		if(BaseGame.game_state != GAME_STATE.GAME)
		{
			return;
		}
		
		if( mouseDown == true )
		{			
			BaseGame.barscript.Set_BarState(BAR_TYPE.CURRENT, BAR_STATE.IDLE);
			
			mouseDown = false;

			// ball 시작
			if(BaseGame.game_state == GAME_STATE.READY)
			{
				BaseGame.gamecontrol.Change_GameState(GAME_STATE.GAME);

                BaseGame.boardcontrol.ballList[0].Start_Ball();
			}
			else if(BaseGame.game_state == GAME_STATE.GAME)
			{
                // 보너스 이벤트중이면 튕김 안함.
                if(BaseGame.boardcontrol.bisBonusEvent == true)
                {
                    m_direct = TOUCH_DIRECT.NULL;
                    return;
                }
				
				for(int i=0; i<BaseGame.boardcontrol.ball_maxcount; i++)
                {
                    if (BaseGame.boardcontrol.ballList[i].Get_ActiveLink())
                    {
                        BaseGame.boardcontrol.ballList[i].Start_Ball();
                        BaseGame.isplay_time = true;
                        
                    }
                }
                
			}

			if(touch_control == OPTION_CONTRL.BUTTON)
			{
				m_direct = TOUCH_DIRECT.NULL;
			}
		}
	}	
	
	/// <summary>
	/// Ignores a second press while one is held. BUTTON mode picks a direction; drag mode records
	/// the bar position and finger point as the drag origin.
	/// </summary>
	private void Local_OnMouseDown( Vector2 _currentPoint )
	{
		if(BaseGame.game_state != GAME_STATE.GAME)
		{
			return;
		}

		if(mouseDown)
		{
			return;
		}

        if (touch_control == OPTION_CONTRL.BUTTON)
        {
            Check_TouchDirect(_currentPoint.x);
        }
        else
        {
            basechr_pos = bar_transform.position;
		    pressPoint = _currentPoint;
        }
		
		mouseDown = true;
	}
	
	/// <summary>
	/// A cancelled touch drops the press without launching any balls.
	/// </summary>
	private void Local_OnMouseExit()
	{
		mouseDown = false;

		if(touch_control == OPTION_CONTRL.BUTTON)
		{
			m_direct = TOUCH_DIRECT.NULL;
		}
	}

	private void Local_OnMouseDrag( Vector2 _currentPoint )
	{
		if(BaseGame.game_state != GAME_STATE.GAME)
		{
			return;
		}
		
		if( mouseDown == true )
		{		
			BaseGame.barscript.Set_BarState(BAR_TYPE.CURRENT, BAR_STATE.MOVE);

            if (touch_control == OPTION_CONTRL.BUTTON)
            {
                Check_TouchDirect(_currentPoint.x);
            }
            else
            {
                if (BaseGame.isPause == true)
                    return;

                backupPoint = currentPoint;
                
                // 현재 손가락 포인트 업데이트.
                currentPoint = _currentPoint;
                
                // The bar's x is the origin x plus the finger offset times touch_speed. A 50 pixel
                // move right puts the bar 50 units right of where the press began.
                Vector2 offset = currentPoint - pressPoint;

                // Skipped while timeScale is 0, but the facing and clamping below still run.
                if (Time.timeScale != 0)
                {
                    bar_transform.position = new Vector3(basechr_pos.x + (offset.x * (touch_speed * 1.0f)),
                                                         basechr_pos.y + headDownPix,
                                                         basechr_pos.z);
                }

                // Compares with the previous frame's point to set facing. An equal x leaves it
                // unchanged.
                if(backupPoint.x < _currentPoint.x)
                {
                    // 오른쪽
                    if(bar_transform.localRotation.y != 0)
                    {
                        bar_transform.localRotation = Quaternion.Euler(0,0,0);
                        bar_script.obj_player_other.localPosition = new Vector3 (0,0,1);
                    }
                }
                else if(backupPoint.x > _currentPoint.x)
                {
                    // 왼쪽
                    if(bar_transform.localRotation.y != 180.0f)
                    {
                        bar_transform.localRotation = Quaternion.Euler(0,0,0);
                    }
                }

                // At the edge, the drag origin resets to the current finger and the clamped bar
                // position. Moving back then pulls the bar off the edge at once instead of first
                // covering the overshoot. Example: a bar at 300 clamps to 270.
                if (bar_transform.position.x > m_maxPosition || bar_transform.position.x < -m_maxPosition)
                {
                    float x = bar_transform.position.x;

                    if (x < -m_maxPosition)
                        x = -m_maxPosition;
                    else if (x > m_maxPosition)
                        x = m_maxPosition;

                    bar_transform.position = new Vector3(x, basechr_pos.y, basechr_pos.z);

                    pressPoint = _currentPoint;
                    basechr_pos = bar_transform.position;
                }
            }
		}	
	}

    /// <summary>
    /// Stores pos as headDownPix for the later drag and handle updates.
    /// </summary>
    private void bar_head_coll(float pos)
    {
        headDownPix = pos;
    }
}
