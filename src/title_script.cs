/*
 * Drives the title screen. Start picks a day or night look from the local hour and starts five
 * looping cloud tweens. On the first run it shows the logo for a second, then either opens the ID
 * input panel or continues. initContinue sets the state that Update uses to switch once from the
 * start jingle to the looping title music. Each cloud tween ends in Set_CloundEnd, which starts
 * the next pass, until Finish_CloundAnimation stops them. Start_Login and hideCloud both call it,
 * and Start_Login then asks the game controller to switch to the main menu. GameManager.isInit
 * tells the first launch apart from a return to this screen.
 */
using UnityEngine;
using System.Collections;

public class title_script : MonoBehaviour 
{
	GameObject mGameController = null;
	
	public GameObject day_blackBg;
	
	public GameObject	lormelinLogo;
	
	
	TITLE_STATE title_state;
	BG_TYPE		bg_type;
	
	tk2dSprite  title_sprite;
	tk2dButton  title_button;
	
	tk2dSprite []  cloud_sprite;
	tk2dSprite survey_btn;
	
	tk2dTextMesh login_status;
	MeshRenderer login_render;
	
	string m_kakaoUid;
	bool mbReady;
	bool mbRequestLocalUser;
	
	protected void Awake()
	{
		Debug.Log("title");
	}
	
	// Use this for initialization
	IEnumerator Start () 
	{
		day_blackBg.SetActive(false);
		lormelinLogo.SetActive(false);
		// Hours 6 to 17 give DAY and all other hours NIGHT: 17:59 is day, while 18:00 and 05:00
		// are night.
		if(System.DateTime.Now.Hour >= 6 )
		{
			if(System.DateTime.Now.Hour < 18)
				bg_type = BG_TYPE.DAY;
			else
				bg_type = BG_TYPE.NIGHT;
		}
		else
			bg_type = BG_TYPE.NIGHT;
		
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		
		if(System.DateTime.Now.Hour >= 6)
		{
			if(System.DateTime.Now.Hour < 18)
				bg_type = BG_TYPE.DAY;
			else
				bg_type = BG_TYPE.NIGHT;
		}
		else
			bg_type = BG_TYPE.NIGHT;
		
		string[] _cloudname = new string[] { "10_cloud", "11_cloud", "12_cloud", "13_cloud", "14_cloud" };
		cloud_sprite = new tk2dSprite[_cloudname.Length];
		for(int _i=0; _i<_cloudname.Length; _i++)
			cloud_sprite[_i] = ( GameObject.Find(_cloudname[_i]) ).GetComponent<tk2dSprite>();
		
		
		for(int _i=0; _i<_cloudname.Length; _i++)
			Set_CloudMove( true, _i );
		
		title_sprite = ( GameObject.Find("00_title_back") ).GetComponent<tk2dSprite>();
		title_button = title_sprite.GetComponent<tk2dButton>();
		
		if(bg_type == BG_TYPE.DAY)
		{
			title_sprite.spriteId = title_sprite.GetSpriteIdByName("title_day");
			title_button.buttonDownSprite = "title_day";
			title_button.buttonPressedSprite = "title_day";
			title_button.buttonUpSprite = "title_day";
			title_button.UpdateSpriteIds();
			GameObject.Find("01_night_obj").SetActive(false);
		}
		else
		{
			title_sprite.spriteId = title_sprite.GetSpriteIdByName("title_night");
			title_button.buttonDownSprite = "title_night";
			title_button.buttonPressedSprite = "title_night";
			title_button.buttonUpSprite = "title_night";
			title_button.UpdateSpriteIds();
			GameObject.Find("01_night_obj").SetActive(true);
		}
		
		// A set isInit means the title has already been shown once, so the logo and ID check are
		// skipped and the clouds are stopped.
		if( mGameController.GetComponent<GameManager>().isInit ) {
			hideCloud();
			initContinue();
			
		} else {
			mGameController.GetComponent<GameManager>().isInit = true;
			// WaitForSeconds uses scaled time, so the scale is reset to 1 to make the logo wait
			// one real second.
			Time.timeScale = 1;
			lormelinLogo.SetActive(true);
			yield return new WaitForSeconds(1);
			lormelinLogo.SetActive(false);
			// A userId of 0 means no id has been saved, so the ID input panel prefab is spawned
			// instead of continuing.
			if(SaveLoad.instance.userId == 0L)
			{
				GameObject idIputPanel = (GameObject)Instantiate(Resources.Load("prefabs/00_inputId_Panel"));
				idIputPanel.gameObject.name = "idIputPanel";
			}
			else
			{
				initContinue();
			}
		}

		
		// This scaling and the flag resets run only after the yield, so on first launch they wait
		// until the logo second has passed.
		if(BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9)
			GameObject.Find("00_title_back").transform.localScale = new Vector3( 1, 1.185f, 1 );
		else if(BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9)
			GameObject.Find("00_title_back").transform.localScale = new Vector3( 1, 1.105f, 1 );
		else
			GameObject.Find("00_title_back").transform.localScale = new Vector3( 1, 1.0f, 1 );
		
		if(BaseGame.screenSize<=13)
			GameObject.Find("00_title_back").transform.localScale = new Vector3( 1.12f, 1.0f, 1 );		
	
		
		mbReady = false;
		mbRequestLocalUser = false;
	}
	
	public void initContinue()
	{
		title_state = TITLE_STATE.TITLE_START;
		
		// Both calls from Start come after isInit is set, so they restore BaseGame.timeScale.
		// initCheck is sent only when a caller arrives with isInit still false.
		if(!mGameController.GetComponent<GameManager>().isInit) {
			mGameController.SendMessage("initCheck");
		} else {
			Time.timeScale = BaseGame.timeScale;
			Debug.Log("BaseGame.timeScale = " + BaseGame.timeScale);
		}
	}
	
	
	// Init Item Table
	public void Init()
	{
	}

	
	// Update is called once per frame
	void Update () 
	{
	    // This branch fires once: switching to TITLE_MUSIC stops further checks, and the title
	    // track is set to loop.
	    if(title_state == TITLE_STATE.TITLE_START && !BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_TITLE_START) )
        {
			title_state = TITLE_STATE.TITLE_MUSIC;
			
            BaseGame.sound.Play_Music(CM_SOUND.MUSIC_TITLE, true);
		}
	}
	
	void Set_CloudMove(bool _isFirst, int _index)
	{
		
		Vector3 [] _pos = new Vector3[2];
		
		// Integer Random.Range excludes its maximum. So x starts at 500 to 599 and ends at -550 to
		// -501. The lane y is 130 - index*90 plus -5 to 4, so index 2 sits near -50.
		float _first_pos_x = Random.Range( 500,600 );
		float _continue_pos_x = Random.Range( -550,-500 );
		float _continue_pos_y = (float)(130 -  (_index*90)) + Random.Range(-5,5);
		
		Vector3 _offpos = cloud_sprite[_index].gameObject.transform.position;
		float _cloud_movetime = Random.Range(30f, 60f);
		float _cloud_delaytime = Random.Range(0.1f, 1f);
		
		// Picks sprite variant 1 to 4, such as cloud_night_3 at night.
		int _cloud_randindex = Random.Range(1,5);
		
		string _cloud_type = ((bg_type==BG_TYPE.DAY) ? "cloud_day_" : "cloud_night_") + _cloud_randindex;
		cloud_sprite[_index].spriteId = cloud_sprite[_index].GetSpriteIdByName( _cloud_type );
		
		// The first pass starts from the cloud's current x after a short delay; later passes
		// re-enter from the right.
		if(_isFirst)
		{
			_cloud_delaytime = 0.1f;
			_pos[0] = new Vector3(_offpos.x, _continue_pos_y, _offpos.z);
			_pos[1] = new Vector3(_continue_pos_x, _continue_pos_y, _offpos.z);
		}
		else
		{
			_pos[0] = new Vector3(_first_pos_x, _continue_pos_y, _offpos.z);
			_pos[1] = new Vector3(_continue_pos_x, _continue_pos_y, _offpos.z);
		}
		
		// A zero-time move snaps the cloud to the path start before the slow path tween begins.
		// When that tween completes, it calls Set_CloundEnd with the index to continue the loop.
		iTween.MoveTo(cloud_sprite[_index].gameObject, iTween.Hash("position", _pos[0], "time", 0.0f, "easetype", "linear"));
		iTween.MoveTo(cloud_sprite[_index].gameObject, iTween.Hash("path", _pos, "time", _cloud_movetime, "delay", _cloud_delaytime, "easetype", "linear", "oncomplete", "Set_CloundEnd", "oncompletetarget", this.gameObject, "oncompleteparams", _index));
	}
	
	void Set_CloundEnd( int _index )
	{
		Set_CloudMove( false , _index);
	}
	
	public void Finish_CloundAnimation()
	{
		if(cloud_sprite != null)
		{
			for(int _i=0; _i<cloud_sprite.Length; _i++)
			{
				// Stopping the tweens keeps their completion callbacks from restarting the loop.
				// The array is then nulled, so a second call does nothing.
				iTween.Stop( cloud_sprite[_i].gameObject );
				cloud_sprite[_i].gameObject.SetActive(false);
				cloud_sprite[_i] = null;
				
			}
			cloud_sprite = null;
		}
	}

	
	void setupID()
	{
	}

	void Start_Login()
	{
		if( SaveLoad.instance.nickname == string.Empty || SaveLoad.instance.nickname == null )
		{
			setupID();
		}
		
		Debug.Log("Start_Login");
		
		// Unlike hideCloud, this shows the black background regardless of the time of day.
		day_blackBg.SetActive(true);
		
		Finish_CloundAnimation();
		
		mGameController.SendMessage("ChangeMode", new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE,
							ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
	}
	
	
	void hideCloud()
	{
		// 타이틀 화면에 스플레시를 노출 시킨다-Start
		if(bg_type == BG_TYPE.DAY)
			day_blackBg.SetActive(true);
		
		Finish_CloundAnimation();
		// 타이틀 화면에 스플레시를 노출 시킨다-End
	}
}
