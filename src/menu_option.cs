/*
 * Runs the options panel. Each toggle flips a 0/1 value in SaveLoad, redraws its on/off button,
 * saves, and plays a click sound, while the help viewer pages between two images. Each button's
 * sprite and button components are looked up on its first redraw and then kept. Logout saves,
 * sends Undo, and asks the controller for the reset mode; Reset overwrites the stored identity and
 * reloads the saved data.
 */
using UnityEngine;

public class menu_option : MonoBehaviour
{
	GameObject mGameController;
	private tk2dSprite 		option_music;
	private tk2dButton 		option_music_btn;
	private tk2dSprite 		option_effect;
	private tk2dButton 		option_effect_btn;
	private tk2dSprite 		option_speed;
	private tk2dButton 		option_speed_btn;
	private tk2dSprite 		option_push;
	private tk2dButton 		option_push_btn;
	public GameObject howTo;
	long 			mUserId;
	int helpNum = 1;
	void closeHowto(){
		// The help panel is hidden by moving it out to x 1000 and shown by moving it back to the
		// origin, at the same depth.
		howTo.transform.localPosition = new Vector3(1000,0,-50);
	}
	void viewHowTo(){
		howTo.transform.localPosition = new Vector3(0,0,-50);
	}
	void nextHelp(){
		// Pages cycle 1, 2, 1, and so on; page 1 shows a next button and page 2 a back button.
		helpNum++;
		if(helpNum == 3)
			helpNum = 1;
		tk2dSprite tutorialSprite  = GameObject.Find("howToImg").GetComponent<tk2dSprite>();
		tutorialSprite.spriteId = tutorialSprite.GetSpriteIdByName ("help_page_" + helpNum);
		
		string next;
		if(helpNum == 1)
			next = "but_next";
		else
			next = "but_back";
		
		tk2dSprite tutorialBut = GameObject.Find("howToNextBtn").GetComponent<tk2dSprite>();
		tk2dButton tutorialMbut = tutorialBut.GetComponent<tk2dButton>();
		
		tutorialBut.spriteId = tutorialBut.GetSpriteIdByName (next);
		tutorialMbut.buttonDownSprite = next;
		tutorialMbut.buttonUpSprite = next;
		tutorialMbut.buttonPressedSprite = next;
		// All three button states get the same sprite name, and UpdateSpriteIds applies the new
		// names to the button.
		tutorialMbut.UpdateSpriteIds();
	}

	void Start () {
	}

	void Update () {

	}
	public void Init() {
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		GameObject tObj =  GameObject.Find("30_option_exit");
		tObj.GetComponent<tk2dButton>().targetObject = gameObject;
	}
	void Set_OptionBack() {
		Destroy(gameObject);
	}
	public void Set_Option(){
		Update_Music();
		Update_Effect();
		Update_Push_Notify();
	}
	void howToPlay(){

	}
	void Set_Music() {
		SaveLoad.instance.option_sound = (SaveLoad.instance.option_sound==0)?1:0;
		Update_Music();
		if( SaveLoad.instance.option_sound == 0 ){
			BaseGame.sound.Pause_MainPlay();
		}else{
			BaseGame.sound.Reaume_MainPlay();
		}
		SaveLoad.instance.Save_Data();
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	void Update_Music(){
		if( option_music == null ){
			option_music = GameObject.Find("03_option_music").GetComponent<tk2dSprite>();
			option_music_btn = GameObject.Find("03_option_music").GetComponent<tk2dButton>();
		}
		// The option value indexes this array directly, so it must stay 0 or 1, which the toggles
		// keep it; 0 selects but_off.
		string[] spriteName= {"but_off","but_on"};
		
		option_music.spriteId = option_music.GetSpriteIdByName (spriteName[SaveLoad.instance.option_sound]);
		option_music_btn.buttonDownSprite = spriteName[SaveLoad.instance.option_sound];
		option_music_btn.buttonUpSprite = spriteName[SaveLoad.instance.option_sound];
		option_music_btn.buttonPressedSprite = spriteName[SaveLoad.instance.option_sound];
		option_music_btn.UpdateSpriteIds();
		
		// This runs on every redraw, so Set_Option also plays the click when the panel is filled
		// in.
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	// Set_Effect
	void Set_Effect() {
		SaveLoad.instance.option_effect = (SaveLoad.instance.option_effect==0)?1:0;
		Update_Effect();
		SaveLoad.instance.Save_Data();
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);

	}
	void Update_Effect(){
		if( option_effect == null ){
			option_effect = GameObject.Find("04_option_effect").GetComponent<tk2dSprite>();
			option_effect_btn = GameObject.Find("04_option_effect").GetComponent<tk2dButton>();
		}
		string[] spriteName= {"but_off","but_on"};
		option_effect.spriteId = option_effect.GetSpriteIdByName (spriteName[SaveLoad.instance.option_effect]);
		option_effect_btn.buttonDownSprite = spriteName[SaveLoad.instance.option_effect];
		option_effect_btn.buttonUpSprite = spriteName[SaveLoad.instance.option_effect];
		option_effect_btn.buttonPressedSprite = spriteName[SaveLoad.instance.option_effect];
		option_effect_btn.UpdateSpriteIds();
	}
	//GameSpeed
	void Set_Speed() {
	}
	void Update_Speed(){
	}
	
	// Set_Push_Notify
	void Set_Push_Notify() {
		SaveLoad.instance.option_push = ( SaveLoad.instance.option_push == 0 ) ? 1 : 0;
		Update_Push_Notify();
		SaveLoad.instance.Save_Data();
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	void Update_Push_Notify() {
		if( option_push == null ){
			option_push = GameObject.Find("07_option_control").GetComponent<tk2dSprite>();
			option_push_btn = GameObject.Find("07_option_control").GetComponent<tk2dButton>();
		}
		
		string[] spriteName= {"but_off","but_on"};
		
		option_push.spriteId = option_push.GetSpriteIdByName (spriteName[SaveLoad.instance.option_push]);
		option_push_btn.buttonDownSprite = spriteName[SaveLoad.instance.option_push];
		option_push_btn.buttonUpSprite = spriteName[SaveLoad.instance.option_push];
		option_push_btn.buttonPressedSprite = spriteName[SaveLoad.instance.option_push];
		option_push_btn.UpdateSpriteIds();
	}

	void Set_Logout() {
	}
	void onLogoutComplete()
	{
	}
	void onConnectLogout()
	{
	}
	void onLogout()
	{
		SaveLoad.instance.Save_Data();
		// The "Undo" message goes to every script on the controller object before the reset mode
		// is requested.
		GameObject.FindGameObjectWithTag("GameController").SendMessage("Undo");
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
		mGameController.SendMessage("ChangeMode",new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_RESET, ChangeModeOption.SUB_MODE.NULL));

	}
	void Set_Withdraw(){
	}
	
	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is added or reset.
	/// </summary>
	void Reset()
	{
		Debug.Log ("reset");
		SaveLoad.instance.countryCode = 0;
		SaveLoad.instance.udid = "000";
		SaveLoad.instance.nickname = "000";
		SaveLoad.instance.userId = 0;

		// The "save" preference is set to 0 before Load_data runs. The top bar, found by the
		// ITEM_TABLE tag, is then redrawn from the reloaded values.
		PlayerPrefs.SetInt ("save", 0);
		SaveLoad.instance.Load_data ();
		GameObject.FindGameObjectWithTag ("ITEM_TABLE").GetComponent<menu_top> ().Init_SetTop ();
	}
}
