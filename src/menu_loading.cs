/*
 * Shows a loading panel with a spinning bar and a random picture, then carries out the requested
 * menu step after a delay. Set_NextStep records the step and starts the animation. Update checks
 * the elapsed time each frame, and Process_NextStep acts on the step, then clears it to
 * MENU_STATE.NULL so a new request can be taken.
 */
using UnityEngine;

public class menu_loading : MonoBehaviour {

	GameObject mGameController;
	GameObject loading_img;
	private MENU_STATE nextstep;
	private float startTime;
	private float nextDelayTime = 1.0f;
	
	tk2dSprite load_sprite;
	// Use this for initialization
	void Start () {
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		
		BaseGame.menuloading = gameObject.GetComponent<menu_loading>();
		Init_Value();
	}

	public void Init_Value(){
		nextstep = MENU_STATE.NULL;
	}

	public void Set_NextStep(MENU_STATE _step ){
		if( loading_img == null ){
			loading_img = GameObject.Find("02_loading_bar");
			load_sprite = GameObject.Find("01_loading_img").GetComponent<tk2dSprite>();
		}
		// A second request is ignored while one is still pending.
		if( nextstep == MENU_STATE.NULL ){
			
			nextstep = _step;
			
			startTime = Time.time;
			// Time.time stops advancing when the time scale is zero, so resetting it here keeps
			// the delay check in Update from stalling.
			Time.timeScale = 1;
			
			iTween.RotateAdd( loading_img ,  iTween.Hash( "z" , 360 , "time" , 1 , "easeType" , "linear" , "looptype" , "loop" ) );
			// Random.Range with ints excludes the upper bound, so this picks loading_1 through
			// loading_13.
			load_sprite.spriteId = load_sprite.GetSpriteIdByName("loading_" + Random.Range(1,14) );
			Util.Move_Panel( gameObject.name ,true );
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( nextstep != MENU_STATE.NULL ){
			if( Time.time - startTime > nextDelayTime ){
				Process_NextStep();
			}
		}
	}
	
	#region PRIVATE
	
	private void Process_NextStep(){
			
		
		switch( nextstep ){
		
		case MENU_STATE.GAME :{
				iTween.Stop( loading_img);
			mGameController.SendMessage("ChangeMode",new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_GAME, ChangeModeOption.SUB_MODE.NULL));
			}
			break;
		}
		
		// This runs for every step, including ones the switch does not handle, so those are
		// dropped after the delay.
		Init_Value();
	}
	#endregion
}
