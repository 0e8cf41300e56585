/*
 * Drives the screen flow as a two-level state machine: a main mode (title or game) and a sub mode
 * (which menu panel is open). Callers only record a requested mode, through ChangeMode or the Set_
 * methods, and nothing is built at call time. Each Update compares the requested modes with the
 * current ones. On a change it destroys the objects tied to the old mode, instantiates prefabs
 * from Resources for the new one, and raises mbNeedInitialize. On the following frame Initialize
 * wires up the new objects, by which time Unity has finished the deferred Destroy calls, so tag
 * and name lookups find only the new instances.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Paths relative to a Resources folder, passed to Resources.Load; each load is immediately
	/// instantiated and cast to GameObject.
	/// </summary>
	const string TOP_PANNEL_PREFAB			= "prefabs/100_Top_Panel";
	const string TITLE_PREFAB				= "prefabs/001_Title_Panel";
	const string GAME_PREFAB				= "prefabs/200_Game_Panel";
	const string GAME_PAUSE_PANEL			= "prefabs/203_Pause_Panel";
	const string GAME_TIP_PANEL				= "prefabs/204_Tip_Panel";
	const string GAME_RESULT_PANEL			= "prefabs/205_Result_Panel";
	const string GAME_LEVELUP_PANEL			= "prefabs/206_Levelup_Panel";
	const string GAME_STARTANI_GO			= "prefabs/game_startani_go";
	const string GAME_STARTANI_READY		= "prefabs/game_startani_ready";
	const string GAME_CONTROL				= "prefabs/GameControl";
	const string GAME_EFFECT_MANAGER		= "prefabs/GameEffect_Manager";
	const string MAINMENU_PREFAB			= "Prefabs/002_Main_Panel";
	const string RUBY_PANNEL_PREFAB			= "prefabs/005_Ruby_Panel";
	const string GOLD_PANNEL_PREFAB			= "prefabs/006_Gold_Panel";
	const string POPUP_INFO_PREFAB			= "prefabs/011_Popup_Panel";
	const string OPTION_PANNEL_PREFAB		= "prefabs/007_Option_Panel";
	const string TREASURE_PANNEL_PREFAB		= "prefabs/016_Treasure_Panel";
	const string PAD_PANNEL_PREFAB			= "prefabs/012_Pad_Panel";
	const string HELP_PANNEL_PREFAB			= "prefabs/010_Help_Panel";
	const string INVITE_PANNEL_PREFAB		= "prefabs/017_Invite_Panel";
	const string CHARACTER_PANNEL_PREFAB	= "prefabs/004_Charcter_Panel";
	const string PET_PANNEL_PREFAB			= "prefabs/014_Pet_Panel";
	const string PET_BOOK_PREFAB			= "prefabs/015_Pet_Book_Panel";
	const string GAMEITEM_PANNEL_PREFAB		= "prefabs/018_Item_Panel";
	const string LOADING_PANNEL_PREFAB		= "prefabs/009_Loading_Panel";
	const string NOPADDLE_PANNEL_PREFAB		= "prefabs/013_NoPaddle_Panel";

	/// <summary>
	/// Modes currently applied. Both start at NULL so that the first Update sees a difference and
	/// builds the first screen.
	/// </summary>
	ChangeModeOption.MAIN_MODE mMainMode = ChangeModeOption.MAIN_MODE.NULL;
	ChangeModeOption.SUB_MODE mSubMode = ChangeModeOption.SUB_MODE.NULL;

	/// <summary>
	/// Requested modes, written by ChangeMode and the Set_ methods and applied by Update.
	/// MODE_TITLE here makes the first frame build the title screen.
	/// </summary>
	ChangeModeOption.MAIN_MODE mChangeMainMode = ChangeModeOption.MAIN_MODE.MODE_TITLE;
	ChangeModeOption.SUB_MODE mChangeSubMode = ChangeModeOption.SUB_MODE.NULL;
	
	/// <summary>
	/// mMainMenu holds the root of the main mode, the title panel or the game panel. mSubMenu holds
	/// the panel of the current sub mode, or null when the sub mode is NULL.
	/// </summary>
	GameObject mMainMenu;
	GameObject mSubMenu;
	GameObject mTopPannel;
	GameObject mPopupInfo;
	GameObject mHelpPopup;
	GameObject mPetBook;

	GameObject mGameStartAniGo;
	GameObject mGameStartAniReady;
	GameObject mGameEffectManager;
	GameObject mGameControl;
	GameObject mGamePause;
	GameObject mGameTip;
	GameObject mGameResult;
	GameObject mGameLevelUp;

	GameObject mLoading;
	GameObject mNoPaddlePanel;

	/// <summary>
	/// Raised by Update after it instantiates objects and cleared after Initialize runs at the
	/// start of the next Update, so setup always runs one frame after creation.
	/// </summary>
	bool mbNeedInitialize = false;
	public bool isInit = false;

	/// <summary>
	/// initCheck and Undo only set isInit to true and to false.
	/// </summary>
	void initCheck(){
		isInit = true;
	}

	void Undo(){
		isInit = false;
	}
	
	/// <summary>
	/// Integer division truncates the ratio. A 1024x768 portrait screen gives 1024*9/768 = 12,
	/// which is at most 13, so Initialize widens the game panel by 1.12 on such screens.
	/// </summary>
	void Awake()
	{
		Application.targetFrameRate = 60;
		// Height in ninths of the width: 16 (SCREEN_SIZE.HEIGHT_16_9) on a 16:9 portrait screen.
		BaseGame.screenSize = Screen.height * 9 / Screen.width;
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	void onTokens(string accessToken, string refreshToken)
	{
	}
	
	void onInitComplete()
	{
	}
	
	/// <summary>
	/// Saves whether or not _authorized is true; the flag is not read.
	/// </summary>
	void onAuthorized(bool _authorized)
	{
		// 최초 저장 필요
		SaveLoad.instance.Save_Data();
	}

	/// <summary>
	/// Returns the applied mode, not the requested one, so right after a ChangeMode call it still
	/// reports the old mode until the next Update.
	/// </summary>
	public ChangeModeOption.MAIN_MODE GetCurMainMode()
	{
		return mMainMode;
	}

	public ChangeModeOption.SUB_MODE GetCurSubMode()
	{
		return mSubMode;
	}
	
	/// <summary>
	/// Records the request only, with no sound, unlike the two-argument overload. The single
	/// parameter lets this overload be called through SendMessage, which passes at most one value.
	/// Requesting the current modes changes nothing.
	/// </summary>
	void ChangeMode(ChangeModeOption opt)
	{
		mChangeMainMode = opt.mMainMode;
		mChangeSubMode = opt.mSubMode;
	}

	/// <summary>
	/// Plays the select sound, then records both modes; Update applies them on its next run.
	/// </summary>
	void ChangeMode(ChangeModeOption.MAIN_MODE mainMode, ChangeModeOption.SUB_MODE subMode)
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		
		mChangeMainMode = mainMode;
		mChangeSubMode = subMode;
	}

	/// <summary>
	/// This and the similar Set_ methods below change only the sub mode and keep the main mode, so
	/// the current main-mode root stays in place.
	/// </summary>
	void Set_Ruby()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_RUBY_PANNEL;
	}

	void Set_Gold()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_GOLD_PANNEL;
	}

	void Set_MainMenu()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU;
	}

	/// <summary>
	/// Opens the option panel at once, outside the mode machine, so mSubMode and mSubMenu stay
	/// unchanged. No field keeps the panel, so mode changes do not destroy it. It is parented under
	/// the object tagged GAME_MAIN and placed at z -25, away from the z values 0, 2 and 3 this
	/// class gives other panels.
	/// </summary>
	void Set_Option()
	{
		GameObject ModalPannel = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(OPTION_PANNEL_PREFAB));
		ModalPannel.gameObject.name = "Option_Panel";
		ModalPannel.transform.parent = GameObject.FindWithTag("GAME_MAIN").transform;
		ModalPannel.transform.localPosition = new Vector3(0, 0, -25.0f);
		ModalPannel.GetComponent<menu_option>().Init();
		ModalPannel.GetComponent<menu_option>().Set_Option();
	}

	void Set_Treasure()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_TREASURE_PANNEL;
	}
	
	void Show_Pad()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_PAD_PANNEL;
	}

	/// <summary>
	/// Instantiates the panel directly, with no sound, no parent and no field to keep it. The
	/// SUBMODE_INVITE_PANNEL path in Update is not used here.
	/// </summary>
	void Set_Invite()
	{
		GameObject ModalPannel = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("prefabs/00_FAME_Panel"));
		ModalPannel.gameObject.name = "FAME_Panel";
	}

	void Set_Chracter()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_CHARACTER_PANNEL;
	}

	void Set_Pet()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_PET_PANNEL;
	}

	void Set_GameItem()
	{
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		mChangeSubMode = ChangeModeOption.SUB_MODE.SUBMODE_GAMEITEM_PANNEL;
	}

	/// <summary>
	/// Requires mLoading, which Update creates only on entering SUBMODE_GAMEITEM_PANNEL. The
	/// loading panel is told its next step is the game; Initialize for MODE_GAME later destroys it.
	/// </summary>
	void ShowLoadingPannel()
	{
		mLoading.GetComponent<menu_loading>().Init_Value();
		mLoading.GetComponent<menu_loading>().Set_NextStep(MENU_STATE.GAME);
	}

	/// <summary>
	/// Finds the panel by tag rather than through mNoPaddlePanel, then forwards the same message
	/// name to it.
	/// </summary>
	void Show_NoPaddle()
	{
		GameObject NoPaddle = GameObject.FindGameObjectWithTag("NO_PADDLE_PANEL");
		NoPaddle.SendMessage("Show_NoPaddle");
	}

	/// <summary>
	/// Runs both switches for the applied modes on every call. So a sub-mode change alone also
	/// re-runs the main-mode setup, for example title_script.Init and asset unloading on the title
	/// screen.
	/// </summary>
	void Initialize()
	{
		switch (mMainMode)
		{
		case ChangeModeOption.MAIN_MODE.MODE_TITLE:
			// Unloading unused assets and then collecting frees what the just-destroyed game
			// objects held.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			mMainMenu.GetComponent<title_script>().Init();
			// With no sub panel open the title panel sits at z 0. With one open it moves to z 3,
			// behind the main-menu root that Update places at z 2.
			if(mSubMode == ChangeModeOption.SUB_MODE.NULL){
				GameObject.FindGameObjectWithTag("TITLE_PANEL").transform.position = Vector3.zero;
			}else
			{
				GameObject.FindGameObjectWithTag("TITLE_PANEL").transform.position = new Vector3(0, 0, 3.0f);
			}

			break;
			
		case ChangeModeOption.MAIN_MODE.MODE_GAME:
			
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			
			// The top panel is given this object as its target before the rest of the game setup.
			mTopPannel.GetComponent<menu_top>().Init_SetTop();
			mTopPannel.GetComponent<menu_top>().SetTarget(gameObject);
			
			Util_Game.Buy_MenuItemAuto();
			Util_Game.Reset_MenuItem();
			
			// Game Sound feel up
			BaseGame.sound.Awkeup_Load();
			BaseGame.sound.Stop_Music();
			
			Util.Move_Panel(GameObject.FindGameObjectWithTag("GAME_PANEL").name, true);

			// Example: screenSize 12 on a 4:3 screen widens the panel on x only; 16:9 screens (16)
			// keep scale 1.
			if(BaseGame.screenSize <= 13) GameObject.FindGameObjectWithTag("GAME_PANEL").transform.localScale = new Vector3(1.12f, 1.0f, 1.0f);
			// The null check guards the top panel, which Update creates before entering game mode;
			// it is moved up to y 500.
			if(mTopPannel != null)	mTopPannel.transform.localPosition = new Vector3(0, 500.0f, 0);
			BaseGame.combopanelscript.Init_Combopanel();
			GameObject.Find("00_game_background").SendMessage("Init_BackGround");
			
			tk2dButton item_button = GameObject.Find("20_item_button").GetComponent<tk2dButton>();
			item_button.enabled = false;
			
			BaseGame.playcomboBonus = 0;
			BaseGame.playcomboCount = 0;
			
			// The check only skips the write when the count is already 0; either way the count is
			// 0 afterwards.
			if(BaseGame.gune_count != 0) BaseGame.gune_count = 0;
			
			GameObject.Find("BoardControl").GetComponent<BoardControl>().Local_Start();
			BaseGame.boardcontrol.Init_BonusItem();
			
			// GameControl is initialized and started before the state change below.
			mGameControl.GetComponent<GameControl>().Init();
			mGameControl.GetComponent<GameControl>().Local_Start();
			
			BaseGame.gamecontrol.Change_GameState(GAME_STATE.SET_STAGE);
			
			mGameResult.GetComponent<game_result>().Init();
			
			// The pause button is pointed at the GameControl instance created by this mode change,
			// replacing any earlier target.
			GameObject.Find("04_pause_button").GetComponent<tk2dButton>().targetObject = mGameControl;
			
			// The loading panel, if one was handed over from the item screen, is no longer needed
			// once the game is set up.
			if(mLoading != null)
			{
				Destroy(mLoading);
				mLoading = null;
			}
			
			break;
			
		}
		
		// Each case wires the panel that Update just put in mSubMenu. SUBMODE_INVITE_PANNEL has no
		// case here, so that panel gets no setup call, and sub mode NULL does nothing.
		switch (mSubMode)
		{		
			
		case ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU:
			mTopPannel.GetComponent<menu_top>().Init_SetTop();
			mTopPannel.GetComponent<menu_top>().SetTarget(gameObject);
			
			mSubMenu.GetComponent<menu_main>().Init();
			mSubMenu.GetComponent<menu_main>().Set_MainMenu();
			
			mSubMenu.GetComponent<menu_main>().SetTarget(gameObject);
			
			GameObject.Find("00_title_back").GetComponent<tk2dButton>().enabled = true;
			
			// The help pages show only once. Update creates mHelpPopup for this mode only while
			// firsthelp is 0, and setting it to 1 and saving keeps later visits from recreating
			// it.
			if(SaveLoad.instance.firsthelp == 0)
			{
				mHelpPopup.GetComponent<menu_help>().Init();
				mHelpPopup.GetComponent<menu_help>().Show_PageHelp();

				SaveLoad.instance.firsthelp = 1;
				SaveLoad.instance.Save_Data();
			}
			break;
			
		case ChangeModeOption.SUB_MODE.SUBMODE_RUBY_PANNEL:
			mSubMenu.GetComponent<shop_ruby>().Init();
			mSubMenu.GetComponent<shop_ruby>().SetTarget(gameObject);
			break;
			
		case ChangeModeOption.SUB_MODE.SUBMODE_GOLD_PANNEL:
			mSubMenu.GetComponent<shop_gold>().Init();
			mSubMenu.GetComponent<shop_gold>().SetTarget(gameObject);
			break;
		case ChangeModeOption.SUB_MODE.SUBMODE_OPTION_PANNEL:
			mSubMenu.GetComponent<menu_option>().Init();	
			mSubMenu.GetComponent<menu_option>().Set_Option();
			break;
		case ChangeModeOption.SUB_MODE.SUBMODE_TREASURE_PANNEL:
			mSubMenu.GetComponent<menu_treasure>().Init();
			mSubMenu.GetComponent<menu_treasure>().Show_Treasure();
			break;
			
		case ChangeModeOption.SUB_MODE.SUBMODE_PAD_PANNEL:
			mSubMenu.GetComponent<shop_pad>().Init();
			mSubMenu.GetComponent<shop_pad>().Show_Pad();
			break;
		case ChangeModeOption.SUB_MODE.SUBMODE_CHARACTER_PANNEL:
			mSubMenu.GetComponent<shop_chr>().Init();
			mSubMenu.GetComponent<shop_chr>().Show_ShopChr();
			break;
		case ChangeModeOption.SUB_MODE.SUBMODE_PET_PANNEL:
			mSubMenu.GetComponent<shop_pet>().Init();
			mSubMenu.GetComponent<shop_pet>().Show_ShopPet();
			break;
		case ChangeModeOption.SUB_MODE.SUBMODE_GAMEITEM_PANNEL:
			// The no-paddle panel created together with the item panel is prepared here as well.
			mNoPaddlePanel.GetComponent<menu_nopaddle>().Init();
			mSubMenu.GetComponent<menu_item>().Init();
			mSubMenu.GetComponent<menu_item>().Show_GameItem();
			break;
		}

	}
	
	/// <summary>
	/// Order per frame: first finish the setup requested last frame, then apply a main-mode change,
	/// then a sub-mode change. Both changes can land in one frame, and they share one Initialize on
	/// the next.
	/// </summary>
	void Update()
	{
		if(mbNeedInitialize)
		{
			Initialize();
			mbNeedInitialize = false;
		}
		
		// CompareTo on the enum compares the underlying values; any non-zero result means a change
		// was requested.
		if (mChangeMainMode.CompareTo(mMainMode) != 0)
		{
			if (mMainMenu != null)
			{
				// Board data is cleared only when leaving game mode, and only while the game panel
				// still exists.
				if (mMainMode == ChangeModeOption.MAIN_MODE.MODE_GAME)
				{
					GameObject.Find("BoardControl").GetComponent<BoardControl>().Clear_Data();
				}
				
				Destroy(mMainMenu);
				mMainMenu = null;
			}
			
			mMainMode = mChangeMainMode;
			switch (mChangeMainMode)
			{
				
			// MODE_RESET is never stored. Both fields become MODE_TITLE, so the next frame sees no
			// difference. Example: requesting MODE_RESET while on the title screen differs from
			// MODE_TITLE, which tears down and rebuilds the title panel.
			case ChangeModeOption.MAIN_MODE.MODE_RESET:
			case ChangeModeOption.MAIN_MODE.MODE_TITLE:	
				
				mChangeMainMode = ChangeModeOption.MAIN_MODE.MODE_TITLE;
				mMainMode = ChangeModeOption.MAIN_MODE.MODE_TITLE;
				
				// These checks destroy the game-mode objects and the top panel. mSubMenu,
				// mPopupInfo, mHelpPopup, mPetBook and mLoading are left to the sub-mode handling.
				if(mGameTip != null)
				{
					Destroy(mGameTip);
					mGameTip = null;
				}
				
				if(mGamePause != null)
				{
					Destroy(mGamePause);
					mGamePause = null;
				}
				
				if(mGameResult != null)
				{
					Destroy(mGameResult);
					mGameResult = null;
				}
				
				if(mGameLevelUp != null)
				{
					Destroy(mGameLevelUp);
					mGameLevelUp = null;
				}
				
				if(mGameStartAniGo != null)
				{
					Destroy(mGameStartAniGo);
					mGameStartAniGo = null;
				}
				
				if(mGameStartAniReady != null)
				{
					Destroy(mGameStartAniReady);
					mGameStartAniReady = null;
				}
				
				if(mGameControl != null)
				{
					Destroy(mGameControl);
					mGameControl = null;
				}
				
				if(mGameEffectManager != null)
				{
					Destroy(mGameEffectManager);
					mGameEffectManager = null;
				}
				
				if(mTopPannel != null)
				{
					Destroy(mTopPannel);
					mTopPannel = null;
				}

				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mMainMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(TITLE_PREFAB));
				// Instantiate makes the new title panel findable at once, so this finds the button
				// in the new instance.
				GameObject.Find("00_title_back").GetComponent<tk2dButton>().enabled = true;
				mbNeedInitialize = true;
				break;
				
			case ChangeModeOption.MAIN_MODE.MODE_GAME:
				
				// Entering game mode drops the info popup, pet book and no-paddle panel. mSubMenu
				// stays until a sub-mode change replaces it.
				if(mPopupInfo != null)
				{
					Destroy(mPopupInfo);
					mPopupInfo = null;
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}

				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}

				// The top panel and help popup are reused if they already exist. They are created
				// only when missing.
				if (mTopPannel == null)
				{
					mTopPannel = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(TOP_PANNEL_PREFAB));
				}
				
				if (mHelpPopup == null)
				{
					mHelpPopup = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(HELP_PANNEL_PREFAB));
					mHelpPopup.GetComponent<menu_help>().Init();
				}
				
				// Created before the game panel and its popups. Initialize later reads this
				// instance through mGameControl.
				mGameControl = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_CONTROL));
				
				mMainMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_PREFAB));				
				mGamePause = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_PAUSE_PANEL));	
				mGameResult = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_RESULT_PANEL));	
				mGameLevelUp = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_LEVELUP_PANEL));	
				mGameTip = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_TIP_PANEL));
				mGameStartAniReady = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAME_STARTANI_READY));	
				mGameEffectManager = (GameObject)GameObject.Instantiate((GameObject)Resources.Load (GAME_EFFECT_MANAGER));

				mbNeedInitialize = true;
				
				break;
				
			}
		}
		
		// The title back button is set here only when an old sub panel exists. In game mode it is
		// disabled. Elsewhere it is disabled when a new sub panel is about to open and enabled
		// when returning to NULL.
		if (mChangeSubMode.CompareTo(mSubMode) != 0)
		{
			if (mSubMenu != null)
			{
				if (mMainMode == ChangeModeOption.MAIN_MODE.MODE_GAME)
				{
					GameObject.Find("00_title_back").GetComponent<tk2dButton>().enabled = false;
				}				
				else
				{
					if(mChangeSubMode != ChangeModeOption.SUB_MODE.NULL)
					{
						GameObject.Find("00_title_back").GetComponent<tk2dButton>().enabled = false;					
					}else
					{
						GameObject.Find("00_title_back").GetComponent<tk2dButton>().enabled = true;					
					}

				}
				
				Destroy(mSubMenu);
			}
			// Cleared even when nothing was destroyed, so mSubMenu stays null in sub mode NULL.
			mSubMenu = null;
			
			mSubMode = mChangeSubMode;
			
			switch (mChangeSubMode)
			{
			// Returning to no sub panel clears the shared popups. The following Initialize moves
			// the title panel back to z 0.
			case ChangeModeOption.SUB_MODE.NULL:
				if(mPopupInfo != null)
				{
					Destroy(mPopupInfo);
					mPopupInfo = null;
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mbNeedInitialize = true;
				break;
				
			// Any help popup is destroyed first and recreated below only while firsthelp is 0, so
			// each visit starts from a fresh one.
			case ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo != null)
				{
					Destroy(mPopupInfo);
					mPopupInfo = null;
				}
				
				if (mTopPannel == null)
				{
					mTopPannel = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(TOP_PANNEL_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				// Pushes the main-mode root to z 2, keeping its x and y.
				mMainMenu.transform.position = new Vector3(mMainMenu.transform.position.x, mMainMenu.transform.position.y, 2);
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(MAINMENU_PREFAB));
				if(SaveLoad.instance.firsthelp == 0)
				{
					if(mHelpPopup == null)
					{
						mHelpPopup = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(HELP_PANNEL_PREFAB));
					}
				}
				
				mbNeedInitialize = true;
				break;
			// Ruby, gold, pad, invite, character, pet and item panels create the shared info popup
			// if it is missing. Option and treasure destroy it instead.
			case ChangeModeOption.SUB_MODE.SUBMODE_RUBY_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(RUBY_PANNEL_PREFAB));
				
				
				mbNeedInitialize = true;
				break;
				
			case ChangeModeOption.SUB_MODE.SUBMODE_GOLD_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GOLD_PANNEL_PREFAB));
				mbNeedInitialize = true;
				break;
				
			case ChangeModeOption.SUB_MODE.SUBMODE_OPTION_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo != null)
				{
					Destroy(mPopupInfo);
					mPopupInfo = null;
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(OPTION_PANNEL_PREFAB));
				mbNeedInitialize = true;
				break;
				
			case ChangeModeOption.SUB_MODE.SUBMODE_TREASURE_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo != null)
				{
					Destroy(mPopupInfo);
					mPopupInfo = null;
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(TREASURE_PANNEL_PREFAB));
				
				mbNeedInitialize = true;
				break;
				
			case ChangeModeOption.SUB_MODE.SUBMODE_PAD_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(PAD_PANNEL_PREFAB));				
				mbNeedInitialize = true;
				break;
				
				case ChangeModeOption.SUB_MODE.SUBMODE_INVITE_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(INVITE_PANNEL_PREFAB));				
				mbNeedInitialize = true;
				break;
			case ChangeModeOption.SUB_MODE.SUBMODE_CHARACTER_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(CHARACTER_PANNEL_PREFAB));				
				mbNeedInitialize = true;
				break;

			// Only this case creates the pet book. Every other sub-mode case, and entering game
			// mode, destroys it.
			case ChangeModeOption.SUB_MODE.SUBMODE_PET_PANNEL:
				if(mLoading != null)
				{
					Destroy(mLoading);
					mLoading = null;
				}
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook == null)
				{
					mPetBook = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(PET_BOOK_PREFAB));
				}
				if(mNoPaddlePanel != null)
				{
					Destroy(mNoPaddlePanel);
					mNoPaddlePanel = null;
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(PET_PANNEL_PREFAB));				
				mbNeedInitialize = true;
				break;

			// Unlike the other cases, this one keeps mLoading and creates both the loading and
			// no-paddle panels. The loading panel lasts into game mode until Initialize destroys
			// it, and the no-paddle panel is destroyed on entering game mode.
			case ChangeModeOption.SUB_MODE.SUBMODE_GAMEITEM_PANNEL:
				if(mHelpPopup != null)
				{
					Destroy(mHelpPopup);
					mHelpPopup = null;
				}
				if(mPopupInfo == null)
				{
					mPopupInfo = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(POPUP_INFO_PREFAB));
				}
				if(mPetBook != null)
				{
					Destroy(mPetBook);
					mPetBook = null;
				}
				if(mLoading == null){
					mLoading = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(LOADING_PANNEL_PREFAB));
				}
				if(mNoPaddlePanel == null){
					mNoPaddlePanel = (GameObject)GameObject.Instantiate(
						(GameObject)Resources.Load(NOPADDLE_PANNEL_PREFAB));	
				}
				mSubMenu = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GAMEITEM_PANNEL_PREFAB));				
				mbNeedInitialize = true;
				break;
			}
		}
	}
	
	void Update_TreasurePoint()
	{

	}

	/// <summary>
	/// Opens the gift panel immediately, outside the mode machine. No field keeps it, so mode
	/// changes do not destroy it.
	/// </summary>
	public void getGift(string type, int count)
	{
		// The panel is named after the gift type, and the new panel itself is told its type and
		// count, even while an older one of that type is open. Missing receivers are ignored.
		GameObject Cpi = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("prefabs/00_Cpi_Panel"));
		Cpi.gameObject.name = "Cpi_Panel_"+ type;
		Cpi.SendMessage("setType", type, SendMessageOptions.DontRequireReceiver);
		Cpi.SendMessage("setCount", count, SendMessageOptions.DontRequireReceiver);
	}
	
}
