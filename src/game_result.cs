/*
 * Builds the end-of-run result screen. Show_Result first computes and saves score, experience and
 * gold, then slides the result panel in and fills the simple view's labels. Update_Score and
 * Update_Exp must run before the Show_ methods, because they set _pecent, _isnew and _expValue,
 * which the labels read. A level-up sets bSendingLevelUp while the new level is reported through
 * EventObj. A new best score found in that window is deferred through bMustSendScore, and Update
 * sends it once onLevelUp clears the flag.
 */
using UnityEngine;

public class game_result : MonoBehaviour
{
	GameObject mGameController;
	
	
	GameObject result_simple;
	GameObject result_detail;
	
	/// <summary>
	/// True while the simple view is active. The two Show_Result_ methods flip it only when
	/// switching views, and Show_Score reads it to decide whether to fill the combo labels.
	/// </summary>
	bool isResultSimple;

	/// <summary>
	/// Level bonus percentage set by Update_Score and shown beside the bonus score.
	/// </summary>
	float _pecent;
	/// <summary>
	/// Set when Save_GameScore stored a new best score this run.
	/// </summary>
	bool _isnew;

	int _expValue;
	int _isLevelUp;
	int _gotExp;
	int _gotGold;
	int _gotScore;
	
	/// <summary>
	/// bSendingLevelUp lasts from a level-up until onLevelUp answers. bMustSendScore marks a score
	/// upload that arrived meanwhile, for Update to send later.
	/// </summary>
	bool bMustSendScore;
	bool bSendingLevelUp;
	
	void Start ()
	{
		result_simple = GameObject.Find ("01_result_simple");
		result_detail = GameObject.Find ("02_result_detail");
		
		isResultSimple = false;
		
		_isLevelUp = 0;
		_gotExp = 0;
		_gotGold = 0;
		_gotScore = 0;
	}

	private void Set_MainMenu ()
	{
		// Restores both Unity's and BaseGame's time scale to 1 after asking the GameController to
		// change mode. It needs Init to have run, because mGameController is only assigned there.
		mGameController.SendMessage ("ChangeMode", 
			new ChangeModeOption (ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
		
		Time.timeScale = 1;
		BaseGame.timeScale = 1f;
	}

	public void Init ()
	{
		mGameController = GameObject.FindGameObjectWithTag ("GameController");

		// Sends the confirm button's messages to this object.
		GameObject.Find ("20_result_confirm").GetComponent<tk2dButton>().targetObject = gameObject;
	}
	
	public void Show_Result ()
	{
		// Order matters: the score and exp updates set the fields the Show_ calls display.
		Update_Score ();
		Update_Exp ();
		Update_Gold ();
		
		Util.Move_Panel (GameObject.FindGameObjectWithTag ("GAME_RESULT_PANEL").name, true);
		
		Show_Result_Simple ();
		// Show_Gold adds the bonuses into BaseGame.playgold and saves, so each Show_Result call
		// credits gold again.
		Show_Gold ();
	}

	private void Show_Result_Simple ()
	{
		if (!isResultSimple) {
			result_simple.SetActive(true);
			result_detail.SetActive(false);
			isResultSimple = true;
		}
		
		Show_Exp ();
		Show_Score ();
		
		tk2dSprite mChrSprite = GameObject.Find ("10_result_chr").GetComponent<tk2dSprite>();
		// Character indices are 0-based but sprite names start at 1, so index 0 shows "hero_1".
		mChrSprite.spriteId  = mChrSprite.GetSpriteIdByName ("hero_"+(BaseGame.select_chr+1));
	}

	/// <summary>
	/// Splits off whole hours first, so minutes are those left within the hour, and only minutes
	/// and seconds are returned, with seconds padded to two digits. Example: 3725.4 truncates to
	/// 3725, giving hour 1, minute 2, seconds 5 and "2:05".
	/// </summary>
	private string getPlayTiem(float t) {
		int _time   = (int)t;
		int hour    = _time / 3600;
		int minute  = (_time - 3600 * hour) / 60;
		int seconds = (_time - 3600 * hour) % 60; 
		string retVal = string.Format("{0:0}:{0:00}:{0:00}", hour, minute, seconds);
		
		if(minute < 10 ) {
			if(seconds < 10) {
				retVal = minute + ":0" + seconds;
			}else {
				retVal = minute + ":" + seconds;
			}
		}else {
			if(seconds < 10) {
				retVal = minute + ":0" + seconds;
			}else {
				retVal = minute + ":" + seconds;
			}
		}
		
		Debug.Log("playtime = " + t + " to " + retVal);
		return retVal;
	}
	

	private void Show_Result_Detail ()
	{
		// By the time Show_Score runs, isResultSimple is false, so the combo labels are filled as
		// well.
		if (isResultSimple) {
			result_simple.SetActive(false);
			result_detail.SetActive(true);
			isResultSimple = false;
		}
		
		tk2dTextMesh mPlayTime = GameObject.Find ("05_result_get_playtime").GetComponent<tk2dTextMesh> ();
		mPlayTime.text = getPlayTiem(BaseGame.gamecontrol.playTime);
		mPlayTime.Commit();
		
		Show_Exp ();
		Show_Score ();
	}
	
	void Update_Score ()
	{
		// The bonus is a truncated percentage of the raw playscore. For example, 1500 at 10
		// percent gives 150.
		_pecent = Util.Get_LevelBonus (SaveLoad.instance.level);
		BaseGame.playscoreBonus = 0;
		
		if (BaseGame.playscore != 0) {
			BaseGame.playscoreBonus = (int)(BaseGame.playscore * _pecent / 100);
		}        
		// Save_GameScore reads playscoreBonus, so it has to run after the bonus is set.
		_isnew = Save_GameScore ();
	}
	
	void Show_Score ()
	{
		tk2dTextMesh mBestScore = GameObject.Find ("05_result_best_score").GetComponent<tk2dTextMesh> ();
		tk2dTextMesh mScore = GameObject.Find ("03_result_score").GetComponent<tk2dTextMesh> ();
		tk2dTextMesh mScoreResult = GameObject.Find ("05_result_get_level_box_text").GetComponent<tk2dTextMesh> ();
		
		// Each character or pet bonus is a percentage of the raw playscore, not of the running
		// total. For example, 1000 with a hamster stat of 5 and a dog skill of 10 adds 50 + 100.
		int baseScore = BaseGame.playscore;
		int bonusScore = 0;
		
		// The chicken sub-skill applies only above skill level 1.
		if (BaseGame.select_chr == (int)CHR_KIND.CHICKEN && SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.CHICKEN] > 1) {
			float bonus = DataManager.instance.get_SubSkill4_value ((int)CHR_KIND.CHICKEN, SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.CHICKEN]);
			bonusScore += (int)(baseScore * (bonus / 100));
		}
		
		if (BaseGame.select_pet == (int)SHOP_PET.PET_HAMSTER && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_HAMSTER] > 0) {
			float bonus = DataManager.instance.Get_PetStat ((int)SHOP_PET.PET_HAMSTER, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_HAMSTER]);
			bonusScore += (int)(baseScore * (bonus / 100));
		}
		
		if (BaseGame.select_chr == (int)CHR_KIND.DOG) {
			bonusScore += (int)(baseScore * (DataManager.instance.get_MainSkill ((int)CHR_KIND.DOG, SaveLoad.instance.chr_level [BaseGame.select_chr]) * 0.01f));
		}
		
		// _gotScore and the label include these bonuses. The saved best score counts only
		// playscore plus playscoreBonus.
		_gotScore = baseScore + BaseGame.playscoreBonus + bonusScore;
		
		mScore.text = (BaseGame.playscore + BaseGame.playscoreBonus + bonusScore) + "";
		mScore.Commit ();
		
		// Reads like "150(10%)".
		mScoreResult.text = BaseGame.playscoreBonus + "(" + _pecent + "%)";
		mScoreResult.Commit ();
		
		if (!isResultSimple) {
			tk2dTextMesh mCombo = GameObject.Find ("05_result_get_combo").GetComponent<tk2dTextMesh> ();
			tk2dTextMesh mComboBonus = GameObject.Find ("05_result_get_bonus_box_text").GetComponent<tk2dTextMesh> ();
			
			mComboBonus.text = BaseGame.playcomboBonus + "";
			mComboBonus.Commit ();
			
			mCombo.text = BaseGame.playcomboCount + "";
			mCombo.Commit ();
		}
		
		tk2dSprite mNewMark = GameObject.Find ("10_result_best_text").GetComponent<tk2dSprite> ();
		if (_isnew) {
			mNewMark.renderer.enabled = true;
			// An upload is not started while a level-up report is pending; the flag lets Update
			// send it afterwards.
			if (!bSendingLevelUp) {
				SendResult2Server ();
			} else {
				bMustSendScore = true;
			}
		} else {
			mNewMark.renderer.enabled = false;
		}
		// Shows the stored best score, which Save_GameScore has already raised if it was beaten.
		mBestScore.text = SaveLoad.instance.score + "";
		mBestScore.Commit ();	
	}
	
	void Update() {
		// Fires in the first frame after onLevelUp clears bSendingLevelUp.
		if(bMustSendScore && !bSendingLevelUp) {
			SendResult2Server ();
			bMustSendScore = false;
		}
	}
	
	public bool Save_GameScore ()
	{
		int baseScore = BaseGame.playscore;
		int bonusScore = 0;
		
		if (BaseGame.select_pet == (int)SHOP_PET.PET_HAMSTER && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_HAMSTER] > 0) {
			float bonus = DataManager.instance.Get_PetStat ((int)SHOP_PET.PET_HAMSTER, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_HAMSTER]);
			bonusScore += (int)(baseScore * (bonus / 100));
		}
		
		if (BaseGame.select_chr == (int)CHR_KIND.DOG) {
			bonusScore += baseScore * (DataManager.instance.get_MainSkill ((int)CHR_KIND.DOG, SaveLoad.instance.chr_level [BaseGame.select_chr]) / 100);
		}
		
		// A new best needs to be strictly greater, so a tie returns false and nothing is saved.
		int score = BaseGame.playscore + BaseGame.playscoreBonus;
		if (SaveLoad.instance.score < score) {
			SaveLoad.instance.score = score;
			SaveLoad.instance.Save_Data ();
			return true;
		}
		return false;
	}
	
	void Update_Exp ()
	{
		// One point per broken block plus one, so a run with no blocks still gives 1.
		_expValue = BaseGame.playblockbreak + 1;
		
		int baseExp = _expValue;
		// A star item doubles the exp, and one star is consumed and saved each run.
		if (SaveLoad.instance.shopitem_buy [(int)SHOP_ITEM.ITEM_STAR] > 0) {
			_expValue = _expValue * 2;
			
			SaveLoad.instance.shopitem_buy [(int)SHOP_ITEM.ITEM_STAR]--;
			SaveLoad.instance.Save_Data ();
		}
		
		if (BaseGame.select_chr == (int)CHR_KIND.DEER) {
			float bonus = DataManager.instance.get_MainSkill ((int)CHR_KIND.DEER, SaveLoad.instance.chr_level [(int)CHR_KIND.DEER]);
			// Bonuses use the pre-doubling base. For example, 40 blocks gives 41, doubled to 82,
			// and a 10 percent deer skill adds (int)4.1 = 4, for 86.
			_expValue += (int)(baseExp * (bonus / 100));
		}
		if (BaseGame.select_chr == (int)CHR_KIND.DOG && SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.DOG] > 1) {
			float bonus = DataManager.instance.get_SubSkill4_value ((int)CHR_KIND.DOG, SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.DOG]);
			_expValue += (int)(baseExp * (bonus / 100));
		}
		
		if (BaseGame.select_pet == (int)SHOP_PET.PET_SPADE && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_SPADE] > 0) {
			float bonus = DataManager.instance.Get_PetStat ((int)SHOP_PET.PET_SPADE, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_SPADE]);
			_expValue += (int)(baseExp * (bonus / 100));
		}
		
		// Check_LevelUp resets level_value to 0 on reaching the threshold, so any excess is
		// dropped and at most one level is gained per run.
		SaveLoad.instance.level_value += _expValue;
		if (Check_LevelUp ()) {
			GameObject.FindGameObjectWithTag ("GAME_LEVELUP_PANEL").SendMessage ("Show_LevelUp");
			_isLevelUp = 1;
			// level_value has already been reset by Check_LevelUp at this point.
			_gotExp = SaveLoad.instance.level_value;
			bSendingLevelUp = true;
			// Connects first when needed, with onLevelUpConnect as the connect callback.
			if(!EventObj.Instance.IsConnected()) {			
				EventObj.Instance.onConnect = onLevelUpConnect;
				EventObj.Instance.Connect ();
			} else {
				onLevelUpConnect();
			}
		}
		
		GameObject.FindGameObjectWithTag ("ITEM_TABLE").SendMessage ("Init_SetTop");
		SaveLoad.instance.Save_Data ();
	}
	
	void onLevelUpConnect() {
		Debug.Log("id:"+SaveLoad.instance.userId + "  level:" + (SaveLoad.instance.level+1) );
		EventObj.Instance.onSendLevelUp = onLevelUp;
		// Sends the level that Check_LevelUp has already incremented. It also records level,
		// character and pet as the rank snapshot.
		EventObj.Instance.mSocket.SendLevelUP(SaveLoad.instance.level);
		SaveLoad.instance.myRankLevel = SaveLoad.instance.level;
		SaveLoad.instance.myRankChar = SaveLoad.instance.selectchr;
		SaveLoad.instance.myRankPet = SaveLoad.instance.selectpet;
		SaveLoad.instance.Save_Data ();
	}	
	
	void onLevelUp(int ret) {
		bSendingLevelUp = false;
	}
	
	void Show_Exp ()
	{
		tk2dTextMesh mExp = GameObject.Find ("05_result_get_level").GetComponent<tk2dTextMesh> ();
		mExp.text = _expValue + "";
		mExp.Commit ();
	}
	
	bool Check_LevelUp ()
	{  
		bool isLevelup = false;
		bool _levelUpNext = false;
		
		_levelUpNext = false;
		int next_exp = Util.Check_MaxStetLv (SaveLoad.instance.level);
		// Reaching exactly the threshold also counts as a level-up.
		if (SaveLoad.instance.level_value >= next_exp) {
			SaveLoad.instance.level++;
			SaveLoad.instance.level_value = 0;
			_levelUpNext = true;
			isLevelup = true;
			
			// Levels 3, 10 and 15 raise BaseGame.isReview, but only while review is 0.
			if (SaveLoad.instance.level == 3 && SaveLoad.instance.review == 0) // 인게임리뷰 팝업
				BaseGame.isReview = true;
			if (SaveLoad.instance.level == 10 && SaveLoad.instance.review == 0)// 레벨10달성팝업
				BaseGame.isReview = true;
			if (SaveLoad.instance.level == 15 && SaveLoad.instance.review == 0)// 레벨15달성팝업
				BaseGame.isReview = true;
		}
		return isLevelup;
	}
	
	void Update_Gold ()
	{
		
	}
	
	/// <summary>
	/// getGold keeps just the last bonus that applied, so the label and _gotGold are read from the
	/// playgold total, which every bonus is added to.
	/// </summary>
	void Show_Gold ()
	{
		tk2dTextMesh mGoldValue = GameObject.Find ("05_result_get_coin").GetComponent<tk2dTextMesh> ();
		mGoldValue.text = BaseGame.playgold + "";
		
		int baseGold = BaseGame.playgold;
		int getGold = 0;
		
		// The chicken skill adds a percentage of baseGold. For example, 200 gold at 15 gives 30.
		if (BaseGame.select_chr == (int)CHR_KIND.CHICKEN) {
			float bonus = DataManager.instance.get_MainSkill ((int)CHR_KIND.CHICKEN, SaveLoad.instance.chr_level [BaseGame.select_chr]);
			getGold = (int)(baseGold * (bonus / 100));
			
			Debug.Log ("baseGold = " + baseGold);
			Debug.Log ("CHR_KIND.CHICKEN = " + bonus + "    " + getGold);
			
			BaseGame.playgold += getGold;
		}
		
		if (BaseGame.select_chr == (int)CHR_KIND.PIG && SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.PIG] > 1) {
			// The pig skill adds a flat amount, looked up at one level below the stored skill4
			// level.
			float bonus = DataManager.instance.get_SubSkill4_value ((int)CHR_KIND.PIG, SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.PIG] - 1);
			getGold = (int)bonus;
			BaseGame.playgold += getGold;
		}
		
		if (BaseGame.select_chr == (int)CHR_KIND.DEER && SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.DEER] > 1) {
			float bonus = DataManager.instance.get_SubSkill4_value ((int)CHR_KIND.DEER, SaveLoad.instance.chr_skill4_level [(int)CHR_KIND.DEER]);
			getGold = (int)(baseGold * (bonus / 100));
			
			BaseGame.playgold += getGold;
		}
		
		if (BaseGame.select_pet == (int)SHOP_PET.PET_CAT && SaveLoad.instance.pet_level [(int)SHOP_PET.PET_CAT] > 0) {
			float bonus = DataManager.instance.Get_PetStat ((int)SHOP_PET.PET_CAT, SaveLoad.instance.pet_level [(int)SHOP_PET.PET_CAT]);
			getGold = (int)(baseGold * (bonus / 100));
			BaseGame.playgold += getGold;
		}

		// The label already holds the raw amount; it is rewritten only when some bonus raised
		// playgold.
		if (BaseGame.playgold > baseGold) {
			mGoldValue.text = BaseGame.playgold + "";
		}
		
		mGoldValue.Commit ();
		
		// Holds only the bonus part: 200 base plus 30 gives 30.
		_gotGold = BaseGame.playgold - baseGold;

		Save_GameGold ();
	}
	
	void Save_GameGold ()
	{
		// Adds the run's whole playgold, bonuses included, to the stored gold.
		SaveLoad.instance.Save_Gold (SaveLoad.instance.Load_Gold () + BaseGame.playgold);
		SaveLoad.instance.Save_Data ();
	}
	
	void Set_ResultEnd ()
	{
		BaseGame.tipscript.Show_Tip ();
	}

	/// <summary>
	/// Connects first when needed, with onScoreRegistConnect as the callback.
	/// </summary>
	void SendResult2Server() {
		if(!EventObj.Instance.IsConnected()) {			
			EventObj.Instance.onConnect = onScoreRegistConnect;
			EventObj.Instance.Connect ();
		} else {
			onScoreRegistConnect();
		}
	}		
	
	void onScoreRegistConnect() {
		Debug.Log("id:"+SaveLoad.instance.userId + "  score:" + SaveLoad.instance.score);
		EventObj.Instance.onSendScore = onSendScore;
		// Uploads the stored best score, not this run's displayed total.
		EventObj.Instance.mSocket.SendRegistScore(SaveLoad.instance.score);
	}
	
	void onSendScore(int ret) {
		Debug.Log("onSendScore : "+ret);
		// Closes the connection whatever result code comes back.
		EventObj.Instance.Close();
	}	

}
