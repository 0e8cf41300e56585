/*
 * Drives the main menu screen. At start it hides the mail badge and life timer, then routes button
 * presses to a target object and fills in the character, pet, life icons and treasure progress
 * from SaveLoad. Init must run before Update, because Update reads the game controller every
 * frame. Set_MainMenu must run before the main menu sub mode is active, so that the timer text has
 * been found. Each frame it also counts down to the weekly ranking close and, once the login panel
 * is confirmed, steps the treasure slider toward the saved value.
 */
using System;
using UnityEngine;

public class menu_main : MonoBehaviour {
	GameObject mGameController;
	GameObject mTarget;
	tk2dTextMesh         m_timetext;
	
	public GameObject Rank_Prefabs;
	GameObject[] Rank_List ;
	int rank_index, rank_maxcount;
	bool isLoaded;
	private tk2dTextMesh 	_treasure_text;
	private UISlider		_treasure_slider;
	bool mbTry;
	bool mbTryGenBlock;
	long mlTryGenBlockTime;
	bool bisAppear ;
	int  nPrev_Point;
	public Rank_panel rankPannel;
	private DateTime startDateTime;
	private bool requestRank;
	// Use this for initialization
	void Start () {
		isLoaded = false;
		mbTry = false;
		mbTryGenBlock = false;
		mlTryGenBlockTime = 0;
		GameObject.Find("00_main_message_box").renderer.enabled = false;
		GameObject.Find("00_main_message_text").renderer.enabled = false;
		GameObject.Find ("11_main_paddletime_text").renderer.enabled = false;
		startDateTime = System.DateTime.Now;
		requestRank = false;
		// Screen sizes above 16 and exactly 16 get different vertical offsets for the invite
		// button, and smaller sizes keep its scene position.
		if(BaseGame.screenSize>16){
			GameObject.Find("22_main_invite").transform.localPosition = new Vector3(-216.8725f,-500,-20);
		}
		else if(BaseGame.screenSize == 16){
			GameObject.Find("22_main_invite").transform.localPosition = new Vector3(-216.8725f,-470,-20);
		}
		Debug.Log("nickName = " + SaveLoad.instance.nickname);
	}
	
	public void Init () {
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		_treasure_text = GameObject.Find("08_main_treasure_point").GetComponent<tk2dTextMesh>();
		_treasure_slider = GameObject.Find("08_main_treasure_progress").GetComponent<UISlider>();
		// The review flag is cleared as the panel is created, so the panel appears once each time
		// the flag is set.
		if (BaseGame.isReview) {
									BaseGame.isReview = false;
									GameObject reviewPanel = (GameObject)Instantiate((GameObject)Resources.Load("prefabs/00_Review_Panel"));
									reviewPanel.gameObject.transform.name = "reviewPanel";

		}
		 
		tk2dTextMesh sumcount = GameObject.Find("main_treasureCount").GetComponent<tk2dTextMesh>();
		// A zero count blanks the label instead of showing "+0".
		if(SaveLoad.instance.treasure_count == 0)
			sumcount.text = string.Empty;
        else
		    sumcount.text = "+" + SaveLoad.instance.treasure_count;
		sumcount.Commit ();

	}
	void onConnect(){
	}
	void onGift(int count){
		BaseGame.mMailCount = count;
		if (BaseGame.mMailCount > 0) {
						GameObject.Find ("00_main_message_box").renderer.enabled = true;
						tk2dTextMesh msgCount = GameObject.Find ("00_main_message_text").GetComponent<tk2dTextMesh> ();
						// The "#,#" format inserts group separators, so 1234 shows as 1,234; this
						// branch only runs for positive counts.
						msgCount.text = count.ToString ("#,#");
						msgCount.Commit ();
						Debug.Log ("Gift Count = " + count);
						GameObject.Find ("00_main_message_text").renderer.enabled = true;
				} else {
						GameObject.Find ("00_main_message_box").renderer.enabled = false;
						GameObject.Find ("00_main_message_text").renderer.enabled = false;
				}
		isLoaded = true;
	}
	// 메세지를 처리할 객체 설정
	public void SetTarget(GameObject obj) {
		
		GameObject tObj =  GameObject.Find("21_main_option");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
		
		tObj =  GameObject.Find("08_main_treasure");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
		
		tObj =  GameObject.Find("10_main_paddlebutton");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
		
		tObj =  GameObject.Find("22_main_invite");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
		
		tObj =  GameObject.Find("01_main_chr_select");
		tObj.GetComponent<tk2dButton>().targetObject = obj;

		tObj =  GameObject.Find("07_main_pet_select");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
		
		tObj =  GameObject.Find("20_main_start");
		tObj.GetComponent<tk2dButton>().targetObject = obj;
	}

	public void Set_MainMenu(){

		Set_Login();
		Set_Paddle();
		Set_MainChr();
		Set_MainPet();
		
		if( m_timetext == null ){
			m_timetext = GameObject.Find("11_main_paddletime_text").GetComponent<tk2dTextMesh>();
		}
	}
	
	/// <summary>
	/// Counts down to the next Monday 00:00 local time. Starting from today's midnight, the loop
	/// steps one day at a time until it reaches a Monday. For example, on a Wednesday at 15:30 it
	/// lands on the coming Monday, and the label reads "4D 08:30:00".
	/// </summary>
	void UpdateRankingDate(){
		DayOfWeek closeDayOfWeek=DayOfWeek.Monday;
		int target =0;
		DateTime nowDateTime = System.DateTime.Now;
		System.DateTime closeTime = new DateTime(nowDateTime.Year,nowDateTime.Month,nowDateTime.Day,target,0,0);

		
		
		for(;closeTime.DayOfWeek!=closeDayOfWeek;closeTime = closeTime.AddDays(1f)){
			
			
		}
		
		// This is only true on a Monday after midnight, when the loop stopped on today. If the
		// menu was opened before that midnight, the ranking request is sent once for this
		// component's lifetime, and the target then moves on to the following Monday.
		if(nowDateTime> closeTime){
			if(startDateTime<closeTime && !requestRank){
				Debug.Log("RequestRank");
				rankPannel.SendMessage("RequestRank");
				requestRank = true;
			}
			closeTime= closeTime.AddDays(1f);
			
			for(;closeTime.DayOfWeek!=closeDayOfWeek;closeTime = closeTime.AddDays(1f)){
				
				
			}
		}
		
		TimeSpan timeLeft = closeTime.Subtract(nowDateTime);
		
		tk2dTextMesh Rankdate  = GameObject.Find("11_main_item_text").GetComponent<tk2dTextMesh>();
		Rankdate.text  = timeLeft.Days.ToString()+"D "
			+timeLeft.Hours.ToString("00")+":"
				+timeLeft.Minutes.ToString("00")+":"
				+timeLeft.Seconds.ToString("00");
		Rankdate.Commit ();
		

	}

	void Update () {
		UpdateRankingDate();
		// The life timer text is only refreshed while the main menu is the sub mode.
		if( mGameController.GetComponent<GameManager>().GetCurSubMode() == ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU ){
			m_timetext.text = Util.Update_Paddle();
			m_timetext.Commit();
		}
		if( bisAppear ){
			Set_Treasure();
		}
		if (SaveLoad.instance.paddle < BaseGame.paddle_Max) {
			GameObject.Find ("11_main_paddletime_text").renderer.enabled = true;
				} else {
			GameObject.Find ("11_main_paddletime_text").renderer.enabled = false;
				}
	}
	void onConnectGenBlock(){
	}
	void onGenBlock(int ret, int count){
		// Only a result of 1 is applied: the returned count replaces the saved life count, is
		// saved, and the icons are redrawn.
		if (ret == 1) {
						SaveLoad.instance.paddle = count;
						SaveLoad.instance.Save_Data ();
						Set_Paddle ();
				}
	}
	void Set_Login(){
		// The current point is kept as the starting value for the slider animation that
		// Set_Treasure runs after the login panel is confirmed.
		nPrev_Point = SaveLoad.instance.treasure_point;
		
		
		if( BaseGame.mbTodayGift ){
				Util.Move_Panel( "09_main_login" ,true);
			
			// The daily gift flag is cleared once the login panel has been requested, so it is
			// shown once each time the flag is set.
			BaseGame.mbTodayGift = false;

		}

		
		_treasure_text.text = (nPrev_Point) + "/100";
		_treasure_text.Commit();
		
		_treasure_slider.sliderValue = (nPrev_Point) / 100f;
	}
	void Confirm_Login(){
		Util.Move_Panel( "09_main_login" ,false);
		bisAppear = true;
		Set_Treasure();
	}
	
	void Set_MainChr(){
		tk2dSprite chr_img = GameObject.Find ("01_main_chr_img").GetComponent<tk2dSprite>();
		// Sprite names are 1-based, so character index 0 uses hero_1.
		chr_img.spriteId = chr_img.GetSpriteIdByName ("hero_" + (BaseGame.select_chr + 1));
	}
	void Set_MainPet(){
		tk2dSprite pet_img = GameObject.Find ("07_main_pet_img").GetComponent<tk2dSprite>();
		MeshRenderer pet_renderer = GameObject.Find ("07_main_pet_img").GetComponent<MeshRenderer>();
		BaseGame.select_pet = SaveLoad.instance.selectpet;
		// A selected pet of -1 means none, so the pet image is hidden; otherwise the sprites are
		// numbered from 1, so index 0 uses pet_1.
		if (BaseGame.select_pet == -1) {
						pet_renderer.enabled = false;
				} else {
						pet_renderer.enabled = true;
						pet_img.spriteId = pet_img.GetSpriteIdByName ("pet_" + (BaseGame.select_pet + 1));
				}
	}
	void Set_Paddle(){
		// Lives beyond paddle_Max are not drawn as icons; they go to the "+n" label below.
		int litCount = Mathf.Min(  SaveLoad.instance.Get_Paddle() , BaseGame.paddle_Max );
		
		Debug.Log("Set_Paddle");
		
		for( int i = 0 ; i < BaseGame.paddle_Max ; i ++ ){
			// Icons are found by the names "0_main_paddle", "1_main_paddle" and so on, so the
			// scene needs one for each slot up to paddle_Max.
			tk2dSprite icon  = GameObject.Find(i + "_main_paddle").GetComponent<tk2dSprite>();
			if( litCount > i ){
				icon.spriteId = icon.GetSpriteIdByName( Get_IconName(1) );
			} else {
				icon.spriteId = icon.GetSpriteIdByName( Get_IconName(0) );
			}
		}
		
		// For example, with paddle_Max 5 and 7 lives all five icons are lit and the label reads
		// "+2"; with 3 lives it reads "+0".
		int nPaddle = SaveLoad.instance.Get_Paddle() - BaseGame.paddle_Max ;
		
		if ( nPaddle < 0 )	nPaddle = 0;
		
		tk2dTextMesh sumcount  = GameObject.Find("20_main_paddle_count").GetComponent<tk2dTextMesh>();
		sumcount.text = "+" + nPaddle;
		sumcount.Commit ();

	}
	/// <summary>
	/// Each call advances the treasure slider by one point, from nPrev_Point up to the saved
	/// treasure point, and stops the per-frame calls from Update once it passes that point. For
	/// example, going from 40 to 43 the slider reads 0.40, 0.41, 0.42 and 0.43 on successive frames
	/// and stops on the next. Points are shown out of 100.
	/// </summary>
	void Set_Treasure(){
		if( nPrev_Point > SaveLoad.instance.treasure_point ){
			bisAppear = false;
			return ;
		}
		_treasure_text.text = SaveLoad.instance.treasure_point + "/100";
		_treasure_text.Commit();
		
		_treasure_slider.sliderValue = nPrev_Point / 100f;
		nPrev_Point ++ ;
	}
	
	string Get_IconName(int _index) {
		// For example, character index 2 gives bar_icon_3_on or bar_icon_3_off; any index other
		// than 0 counts as lit.
		return "bar_icon_" + (BaseGame.select_chr + 1) + ((_index == 0)? "_off" : "_on");
	}
	void Init_Rank()
	{
	}

	/// <summary>
	/// Sets the treasure display straight to the saved value, without the stepwise animation.
	/// </summary>
	public void Update_TreasurePoint(){
		_treasure_text.text = SaveLoad.instance.treasure_point + "/100";
		_treasure_text.Commit();
		_treasure_slider.sliderValue = SaveLoad.instance.treasure_point / 100f;
	}
	public void openMail(){
		
		GameObject mailPanel = (GameObject)Instantiate((GameObject)Resources.Load("prefabs/019_Mail_Panel"));
		mailPanel.gameObject.transform.name = "mailPanel";
		// Parenting it to the menu means Unity moves and destroys it along with the menu.
		mailPanel.gameObject.transform.parent = transform;
	}
	void ReloadGift(){
		isLoaded = false;
		mbTry = false;
	}
}
