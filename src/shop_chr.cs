/*
 * Drives the character shop: five character rows, a shared buy/level-up popup and a level-up
 * panel, all found in the scene by object name and filled from SaveLoad (owned, level, selected)
 * and DataManager (prices, grade, HP, skill values). Button handlers named Set_SelChrN and
 * Set_SelChrN_LevelUp map to zero-based indexes and route into Set_SelectCharecter or
 * Set_SelectLevelUp. The chosen index waits in _buyindex or _levelup_index until the confirming
 * handler (Set_BuyChar_Yes or Set_LevelUp) spends gold or rubies, saves, and redraws through
 * Set_Chr, Init_Levelup and Set_SelectChr. Init must run before the panels are used, because it
 * finds the game controller and the level-up lock and applies the unlock rules in checkLock.
 */
using UnityEngine;
using System.Collections;

public class shop_chr : MonoBehaviour {
	/// <summary>
	/// Found by tag in Init; Set_Mainmenu sends ChangeMode to it, so Init must run first.
	/// </summary>
	private GameObject mGameController;
	/// <summary>
	/// Lock overlay in the level-up panel; Init_Levelup turns it on for characters still priced in
	/// rubies.
	/// </summary>
	private GameObject charLock;


// Character names
	private string[] _chrname = new string[] {
		"Mong"
		, "Peng"
		, "Kinny"
		, "Lammy"
		, "Nyang"
	};

	/// <summary>
	/// Character whose button last showed the in-use sprite; Set_SelectCharecter stores the old
	/// selection here so Set_SelectChr can turn that button back to but_select. -1 means none.
	/// </summary>
	private int _previndex		= -1;
	/// <summary>
	/// Index waiting in the buy popup, set by Set_SelectCharecter and cleared to -1 by both popup
	/// answers.
	/// </summary>
	private int _buyindex		= -1;
	/// <summary>
	/// Index shown in the level-up panel; Set_LevelUp and Update_Shopchr read it, and Hide_LevelUp
	/// resets it to -1.
	/// </summary>
	private int _levelup_index	= -1;
	
	// 1 if the character is bought with coins, one entry per character
	private int[] chr_buy_coin	= new int[] {
		1
		, 0
		, 0
		, 0
		, 0
	};

	/// <summary>
	/// Returns the game to the title main menu by messaging the controller found in Init.
	/// </summary>
	void Set_Mainmenu()
	{
		mGameController.SendMessage("ChangeMode", new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
	}

	public void Init () 
	{
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		// Points the close button at this object, so its button message is delivered to this
		// component.
		GameObject.Find("04_chr_close").GetComponent<tk2dButton>().targetObject = gameObject;

		charLock = GameObject.Find("chr_levelup_lock");
		// Applies the level and purchase unlock rules once at start-up; the chr_buy_coin changes
		// made here decide later whether prices show in gold or rubies.
		checkLock();

	}

	public void Show_ShopChr () 
	{
		Util.Move_Panel(gameObject.name, true);
		// Redraws every row each time the shop opens, so values saved elsewhere show up.
		Init_SetShopChr();
	}

	private void Hide_ShopChr () 
	{
		Util.Move_Panel(gameObject.name, false);
	}

	private void Show_LevelUp () 
	{
		Util.Move_Panel("20_chr_levelup", true);
	}

	private void Hide_LevelUp () 
	{
		_levelup_index = -1;
		Util.Move_Panel("20_chr_levelup", false);
	}

	private void Show_Popup (CHAR_TYPE type, int _index) 
	{
		Util.Move_Panel("30_chr_popup_panel", true);
		// Set_Popup chooses which of the two sub-panels inside the shared popup is visible.
		Set_Popup(type, _index);
	}

	private void Hide_Popup () 
	{
		Util.Move_Panel("30_chr_popup_panel", false);
	}

	/// <summary>
	/// Entry point for a row's state button. An unowned character opens the buy popup and waits in
	/// _buyindex for Set_BuyChar_Yes; an owned one becomes the selected character at once, is
	/// saved, and Set_SelectChr swaps the in-use and select button sprites between the old and new
	/// index.
	/// </summary>
	public void Set_SelectCharecter (int _index) 
	{
		if (SaveLoad.instance.chr_buy[_index] == 0) 
		{
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
			
			Show_Popup(CHAR_TYPE.CHAR_BUY, _index);
			
			_buyindex = _index;
		}
		else 
		{
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
			
			// Remembered before overwriting so Set_SelectChr can restore the old row's select
			// button.
			_previndex = BaseGame.select_chr;

			BaseGame.select_chr = _index;
			SaveLoad.instance.selectchr = _index;

			SaveLoad.instance.Save_Data();

			Set_SelectChr();
		}
	}
	/// <summary>
	/// Spends the price for _index in the currency given by chr_buy_coin: 1 means gold via
	/// Get_CharPrice_gold, 0 means rubies via Get_CharPrice. When Use_Gold or Use_Ruby returns
	/// false, ownership is left untouched and the matching not-enough popup is shown.
	/// </summary>
	private void Set_BuyCharacter (int _index)
	{
		bool check = false;
		
		if (chr_buy_coin[_index] == 1) 
		{
			if (SaveLoad.instance.Use_Gold(DataManager.instance.Get_CharPrice_gold(_index))) 
			{
				check = true;
			}
		}
		else 
		{
			if (SaveLoad.instance.Use_Ruby(DataManager.instance.Get_CharPrice(_index))) 
			{
				check = true;
			}
		}
		
		if (check) 
		{
			// Ownership is saved before any redraw, because Set_Chr and Init_Levelup read chr_buy
			// to choose between the buy and owned layouts.
			SaveLoad.instance.chr_buy[_index] = 1;

			SaveLoad.instance.Save_Data();
			
			Init_SetShopChr();

			Init_Levelup(_index);

			// Update the top panel after the purchase
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");

			// GameObject.Find returns null once the lock object is inactive, so this check skips a
			// lock that is already hidden.
			if (GameObject.Find(_index + "_lock")) 
			{
				GameObject.Find(_index + "_lock").SetActive(false);
			}

			// Moves the level-up item back into place; Set_Chr parks it at x = -540 while the
			// character is unowned.
			GameObject.Find(_index + "_chritem_levelup").transform.localPosition = new Vector3(-54f, -56f, -0.5f);

			// Owned characters count as gold-priced, which also keeps Init_Levelup from showing
			// the lock for them.
			chr_buy_coin[_index] = 1;

			// Buying the last of characters 0 to 3 unlocks character 4 here.
			checkLock4();
		}
		else {
			// The failure popup follows the same currency choice made above.
			if (chr_buy_coin[_index] == 1)
				GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_GOLD);
			else
				GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_RUBY);
		}
	}

	/// <summary>
	/// Switches the shared popup between the buy question, whose text names the character, and the
	/// level-up notice.
	/// </summary>
	private void Set_Popup (CHAR_TYPE type, int _index) 
	{
		if (type == CHAR_TYPE.CHAR_BUY) 
		{
			Util.Move_Panel("02_popup_chr_levelup", false);
			Util.Move_Panel("02_popup_chr_buy", true);

			tk2dTextMesh _buytext = GameObject.Find("02_popup_chr_buytext").GetComponent<tk2dTextMesh>();
			_buytext.text = "Buy " + _chrname[_index] + "?";
			_buytext.Commit();
		}
		else 
		{
			Util.Move_Panel("02_popup_chr_buy", false);
			Util.Move_Panel("02_popup_chr_levelup", true);
		}
	}

	/// <summary>
	/// Confirm answer of the buy popup; uses the index held since Set_SelectCharecter, then clears
	/// it.
	/// </summary>
	private void Set_BuyChar_Yes () 
	{
		Set_BuyCharacter(_buyindex);
		
		_buyindex = -1;
		
		Hide_Popup();

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}

	private void Set_BuyChar_No () 
	{
		_buyindex = -1;
		
		Hide_Popup();

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
	}

	/// <summary>
	/// Draws all five rows, then calls Set_SelectChr, which must come last because Set_Chr never
	/// applies the but_use sprite itself.
	/// </summary>
	public void Init_SetShopChr () 
	{
		int i = 0;
		for (i = 0; i < 5; i++) 
		{
			Set_Chr(i);
		}
		Set_SelectChr();
	}

	/// <summary>
	/// Fills one row from saved state and DataManager. The level gauge width follows the level:
	/// level 4 clips the foreground to 0.52 of its width and level 8 shows it full, while a level
	/// outside 1 to 8 leaves the previous clip. Unowned rows get a price and a buy button in gold
	/// or rubies; owned rows hide the price.
	/// </summary>
	private void Set_Chr (int _index) 
		{
		string _buttonSpriteName = string.Empty;
		int increasedHp = 0;

		UISprite shopchr_chr			= GameObject.Find(_index + "_chr_buy_box").GetComponent<UISprite>();
		tk2dSprite shopchr_hero			= GameObject.Find(_index + "_chritem_img").GetComponent<tk2dSprite>();
		tk2dTextMesh shopchr_level		= GameObject.Find(_index + "_chr_level_value").GetComponent<tk2dTextMesh>();
		tk2dClippedSprite shopchr_lv	= GameObject.Find(_index + "_chr_level_foreground").GetComponent<tk2dClippedSprite>();
		tk2dSprite shopchr_glade		= GameObject.Find(_index + "_chritem_glade").GetComponent<tk2dSprite>();
		tk2dTextMesh shopchr_hp			= GameObject.Find(_index + "_chr_item_hp").GetComponent<tk2dTextMesh>();
		tk2dSprite shopchr_item			= GameObject.Find(_index + "_chritem_levelup").GetComponent<tk2dSprite>();
		tk2dSprite shopchr_state		= GameObject.Find(_index + "_chritem_state").GetComponent<tk2dSprite>();
		tk2dButton shopchr_target		= shopchr_state.GetComponent<tk2dButton>();
		MeshRenderer shopchr_coin		= GameObject.Find(_index + "_chr_item_coin").GetComponent<MeshRenderer>();
		MeshRenderer shopchr_price		= GameObject.Find(_index + "_chr_item_price").GetComponent<MeshRenderer>();
		tk2dTextMesh shopchr_pricetext	= GameObject.Find(_index + "_chr_item_price").GetComponent<tk2dTextMesh>();

		int indexBuy		= SaveLoad.instance.chr_buy[_index];
		int indexLevel		= SaveLoad.instance.chr_level[_index];

		shopchr_level.text  = indexLevel + string.Empty;
		shopchr_level.Commit();

		// Level gauge fill
		if (indexLevel == 1)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.15f, 1f);
		}
		else if (indexLevel == 2)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.27f, 1f);
		}
		else if (indexLevel == 3)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.39f, 1f);
		}
		else if (indexLevel == 4)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.52f, 1f);
		}
		else if (indexLevel == 5)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.65f, 1f);
		}
		else if (indexLevel == 6)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.78f, 1f);
		}
		else if (indexLevel == 7)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 0.89f, 1f);
		}
		else if (indexLevel == 8)
		{
			shopchr_lv.ClipRect = new Rect(0f, 0f, 1f, 1f);
		}

		// Character grade and the HP it adds per level
		int gradeSystem = DataManager.instance.Get_CharGrade(_index);
		// increasedHp below equals addHP only for grades 0 to 3; any other grade adds no HP per
		// level.
		int addHP = DataManager.instance.Get_CharGradeAddHp(gradeSystem);

		// Grade sprite
		shopchr_glade.spriteId = shopchr_glade.GetSpriteIdByName("grade_sm_" + (gradeSystem + 1));

		// Character HP added
		if (gradeSystem == 0)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 1)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 2)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 3)
		{
			increasedHp += addHP;
		}

		// Base HP plus addHP for each level above 1, so level 1 adds nothing; base 100, addHP 10
		// and level 3 give 120.
		shopchr_hp.text  = (DataManager.instance.Get_CharHp(_index) + (indexLevel - 1) * increasedHp) + string.Empty;
		shopchr_hp.Commit();

		switch (indexBuy) 
		{
		case 0 :				// if it is not bought
			shopchr_chr.spriteName = "window_text box_3";
			_buttonSpriteName = "but_buy_3";			// buy (Ruby)

			//	If you buy it in coins
			int price = DataManager.instance.Get_CharPrice(_index);
			// Unowned characters default to the ruby price and button; chr_buy_coin switches both
			// to gold.
			if (chr_buy_coin[_index] == 1) 
			{
				price = DataManager.instance.Get_CharPrice_gold(_index);
				_buttonSpriteName = "but_buy_2";			//buy (Coin)
			}
			shopchr_state.spriteId = shopchr_state.GetSpriteIdByName(_buttonSpriteName);

			shopchr_pricetext.text = price + string.Empty;
			shopchr_pricetext.Commit();
			shopchr_coin.enabled	= true;
			shopchr_price.enabled	= true;
			// Parks the level-up item at x = -540 while the character is unowned; Set_BuyCharacter
			// puts it back at -54.
			GameObject.Find(_index + "_chritem_levelup").transform.localPosition = new Vector3(-540f, -56f, -0.5f);
			break;
		case 1 :				 // when purchased
			shopchr_chr.spriteName = "window_text box_4";
			_buttonSpriteName = "but_use";				// the selected character keeps its in-use button

			// If not currently selected characters
			if (BaseGame.select_chr != _index)
			{
				_buttonSpriteName = "but_select";			// But_generator spriteName setting, button display in setting mode (select)
				// The selected owned row keeps its current sprite id here; Set_SelectChr, run
				// after the rows, gives it but_use.
				shopchr_state.spriteId = shopchr_state.GetSpriteIdByName("but_select");
			}
			shopchr_coin.enabled	= false;
			shopchr_price.enabled	= false;
			break;
		}

		// Level-up item is dimmed at level 8
		if (indexLevel < 8)
		{
			shopchr_item.color = new Color(1, 1, 1);
		}
		else
		{
			shopchr_item.color = new Color(0.5f, 0.5f, 0.5f);
		}

		//	Character Image Variable> SpriteName settings are also set.
		shopchr_hero.spriteId = shopchr_state.GetSpriteIdByName("buy_hero_" + (_index + 1));
		// The button uses one sprite for its down, up and pressed states, and UpdateSpriteIds
		// applies the change.
		shopchr_target.buttonDownSprite		= _buttonSpriteName;
		shopchr_target.buttonUpSprite		= _buttonSpriteName;
		shopchr_target.buttonPressedSprite	= _buttonSpriteName;
		shopchr_target.UpdateSpriteIds();

		tk2dTextMesh shopchr_skill		= GameObject.Find(_index + "_chr_item_exp").GetComponent<tk2dTextMesh>();
		string shopchr_effect = string.Empty;

		// Skill value for the current level; indexes 1 to 3 show as percentages, index 4 as a
		// plain number, and index 0 has none.
		if (_index == 1)
		{
			shopchr_effect = DataManager.instance.get_MainSkill(1, indexLevel) + "%";
		}
		else if (_index == 2)
		{
			shopchr_effect = DataManager.instance.get_MainSkill(2, indexLevel) + "%";
		}
		else if (_index == 3)
		{
			shopchr_effect = DataManager.instance.get_MainSkill(3, indexLevel) + "%";
		}
		else if (_index == 4)
		{
			shopchr_effect = DataManager.instance.get_MainSkill(4, indexLevel) + string.Empty;
		}
		switch (_index)
		{
			case 0:	shopchr_skill.text = "No Special Skills";	break;
			case 1: shopchr_skill.text = "Increase score by " + shopchr_effect + " "; break;
			case 2: shopchr_skill.text = "Increase coin by " + shopchr_effect + " "; break;
			case 3: shopchr_skill.text = "Increase exp by " + shopchr_effect + " "; break;
			case 4: shopchr_skill.text = "Increase revive count by " + shopchr_effect + " "; break;
		}
		shopchr_skill.Commit();
	}

	// Button setting when In character setting
	void Set_SelectChr () 
	{
		// Resets the previous selection's button to but_select when _previndex is set, then marks
		// the current selection with but_use; rows are found by their index prefix, e.g.
		// "2_chritem_state".
		int selectChr = BaseGame.select_chr;
		tk2dButton shopchr_target;

		if (_previndex != -1) 
		{
			tk2dSprite shopchr_state	= GameObject.Find(_previndex + "_chritem_state").GetComponent<tk2dSprite>();
			shopchr_target	= GameObject.Find(_previndex + "_chritem_state").GetComponent<tk2dButton>();

			shopchr_state.spriteId	= shopchr_state.GetSpriteIdByName("but_select");

			shopchr_target.buttonDownSprite		= "but_select";
			shopchr_target.buttonUpSprite		= "but_select";
			shopchr_target.buttonPressedSprite	= "but_select";
			shopchr_target.UpdateSpriteIds();
		}

		tk2dSprite shopchr_current		= GameObject.Find(selectChr + "_chritem_state").GetComponent<tk2dSprite>();
		shopchr_target		= GameObject.Find(selectChr + "_chritem_state").GetComponent<tk2dButton>();

		shopchr_current.spriteId = shopchr_current.GetSpriteIdByName("but_use");

		shopchr_target.buttonDownSprite		= "but_use";
		shopchr_target.buttonUpSprite		= "but_use";
		shopchr_target.buttonPressedSprite	= "but_use";
		shopchr_target.UpdateSpriteIds();
	}

	/// <summary>
	/// Button handlers: each 1-based name maps to the 0-based character index.
	/// </summary>
	private void Set_SelChr1 () 
	{
		Set_SelectCharecter(0);
	}

	private void Set_SelChr2 () 
	{
		Set_SelectCharecter(1);
	}

	private void Set_SelChr3 () 
	{
		Set_SelectCharecter(2);
	}

	private void Set_SelChr4 () 
	{
		Set_SelectCharecter(3);
	}

	private void Set_SelChr5 () 
	{
		Set_SelectCharecter(4);
	}

	/// <summary>
	/// Fills the level-up panel for one character. The lock overlay shows for ruby-priced
	/// characters, and the gauge uses its own widths (level 4 clips to 0.5). Old HP uses the
	/// current level and new HP the next, so base 100, addHP 10 and level 3 show 120 and 130; skill
	/// texts likewise use level and level + 1. An unowned character gets a buy button sending
	/// Set_SelChrN back to Set_SelectCharecter; an owned one gets Set_LevelUp, or the finished
	/// sprite and no price at level 8.
	/// </summary>
	private void Init_Levelup (int _index) 
	{
		// Show the lock in the level-up popup for characters that cannot be bought with coins
		if (chr_buy_coin[_index] == 1)
		{
			charLock.SetActive(false);
		}
		else
		{
			charLock.SetActive(true);
			tk2dSprite chr_lock = GameObject.Find("chr_levelup_target").GetComponent<tk2dSprite>();			// Bring image of lock image in enhanced pop-up window
			chr_lock.spriteId = chr_lock.GetSpriteIdByName("lock_" + (_index + 1));								// Image change by number
		}

		string _buttonSpriteName = string.Empty;
		int increasedHp = 0;

		tk2dSprite CU_item		= GameObject.Find("02_chr_levelup_character").GetComponent<tk2dSprite>();
		tk2dTextMesh CU_level	= GameObject.Find("0_chr_levelup_value").GetComponent<tk2dTextMesh>();
		tk2dSprite CU_glade		= GameObject.Find("03_chr_levelup_grade").GetComponent<tk2dSprite>();
		tk2dTextMesh CU_name	= GameObject.Find("04_chr_levelup_name").GetComponent<tk2dTextMesh>();

		tk2dClippedSprite CU_lv = GameObject.Find("chr_levelup_foreground").GetComponent<tk2dClippedSprite>();
		tk2dTextMesh CU_hpOld	= GameObject.Find("05_chr_levelup_hp_old").GetComponent<tk2dTextMesh>();
		tk2dTextMesh CU_hpNew	= GameObject.Find("06_chr_levelup_hp_new").GetComponent<tk2dTextMesh>();

		tk2dTextMesh CU_SkillOld	= GameObject.Find("07_chr_levelup_skill_old").GetComponent<tk2dTextMesh>();
		tk2dTextMesh CU_SkillNew	= GameObject.Find("08_chr_levelup_skill_new").GetComponent<tk2dTextMesh>();

		tk2dSprite CU_button		= GameObject.Find("11_chr_levelup_button").GetComponent<tk2dSprite>();
		tk2dButton CU_target		= CU_button.GetComponent<tk2dButton>();

		MeshRenderer CU_price		= GameObject.Find("11_chr_levelup_price").GetComponent<MeshRenderer>();

		tk2dTextMesh CU_pricetext	= GameObject.Find("11_chr_levelup_price").GetComponent<tk2dTextMesh>();

		// Re-enabled on every call because the level-8 case below hides it and the panel is reused
		// for other characters.
		CU_price.enabled = true;

		CU_item.spriteId	= CU_item.GetSpriteIdByName("hero_" + (_index + 1));
		CU_name.text		= _chrname[_index];
		CU_name.Commit();

		int gradeSystem = DataManager.instance.Get_CharGrade(_index);
		int addHP = DataManager.instance.Get_CharGradeAddHp(gradeSystem);
		CU_glade.spriteId = CU_glade.GetSpriteIdByName("grade_sm_" + (gradeSystem + 1)); ;				// grade sprite

		int indexBuy	= SaveLoad.instance.chr_buy[_index];
		int indexLevel 	= SaveLoad.instance.chr_level[_index];

		CU_level.text = indexLevel + string.Empty;
		CU_level.Commit();

		if (indexLevel == 1)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.13f, 1f);
		}
		else if (indexLevel == 2)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.26f, 1f);
		}
		else if (indexLevel == 3)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.38f, 1f);
		}
		else if (indexLevel == 4)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.5f, 1f);
		}
		else if (indexLevel == 5)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.63f, 1f);
		}
		else if (indexLevel == 6)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.76f, 1f);
		}
		else if (indexLevel == 7)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 0.89f, 1f);
		}
		else if (indexLevel == 8)
		{
			CU_lv.ClipRect = new Rect(0f, 0f, 1f, 1f);
		}

		
		if (gradeSystem == 0)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 1)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 2)
		{
			increasedHp += addHP;
		}
		else if (gradeSystem == 3)
		{
			increasedHp += addHP;
		}

		CU_hpOld.text = (DataManager.instance.Get_CharHp(_index) + (indexLevel - 1) * increasedHp) + string.Empty;
		CU_hpOld.Commit();

		CU_hpNew.text = (DataManager.instance.Get_CharHp(_index) + indexLevel * increasedHp) + string.Empty;
		CU_hpNew.Commit();

		// Skill content replacement (% single display modified to be displayed together)
		switch (_index)
		{
			case 0:
				CU_SkillOld.text = " ";									
				CU_SkillNew.text = " ";
				break;														//character skill change value (total)
			case 1:
				CU_SkillOld.text = "+" + DataManager.instance.get_MainSkill(1, indexLevel) + "%";
				CU_SkillNew.text = "+" + DataManager.instance.get_MainSkill(1, (indexLevel + 1)) + "%"; 
				break;
			case 2:
				CU_SkillOld.text = "+" + DataManager.instance.get_MainSkill(2, indexLevel) + "%";
				CU_SkillNew.text = "+" + DataManager.instance.get_MainSkill(2, (indexLevel + 1)) + "%";
				break;
			case 3:
				CU_SkillOld.text = "+" + DataManager.instance.get_MainSkill(3, indexLevel) + "%";
				CU_SkillNew.text = "+" + DataManager.instance.get_MainSkill(3, (indexLevel + 1)) + "%";
				break;
			case 4:
				CU_SkillOld.text = "+" + DataManager.instance.get_MainSkill(4, indexLevel) + string.Empty;
				CU_SkillNew.text = "+" + DataManager.instance.get_MainSkill(4, (indexLevel + 1)) + string.Empty;
				break;
		}

		CU_SkillOld.Commit();
		CU_SkillNew.Commit();

		switch (indexBuy) 
		{
		case 0 :				//if it is not bought
			_buttonSpriteName = "but_buy_3_large";//buy (Ruby)

			//purchase in coins
			int price = DataManager.instance.Get_CharPrice(_index);
			if (chr_buy_coin[_index] == 1) 
			{
				price = DataManager.instance.Get_CharPrice_gold(_index);
				_buttonSpriteName = "but_buy_2_large";			//buy (Coin)
			}

			CU_button.spriteId = CU_button.GetSpriteIdByName(_buttonSpriteName);

			CU_pricetext.text = price + string.Empty;
			CU_pricetext.Commit();

			// Pressing buy here sends the same message as the row button; for example, index 2
			// sends Set_SelChr3.
			CU_target.messageName = "Set_SelChr" + (_index + 1);
			break;
		case 1 :				//when purchased
			_buttonSpriteName = "but_levelup";

			if (indexLevel >= 8)
			{
				_buttonSpriteName = "but_upgrade_finish";
				CU_price.enabled = false;
			}

			CU_button.spriteId = CU_button.GetSpriteIdByName(_buttonSpriteName);

			CU_pricetext.text = DataManager.instance.Get_CharLevelUpPrice(_index) + string.Empty;
			CU_pricetext.Commit();

			CU_target.messageName = "Set_LevelUp";
			break;
		}

		CU_target.buttonDownSprite		= _buttonSpriteName;
		CU_target.buttonUpSprite		= _buttonSpriteName;
		CU_target.buttonPressedSprite	= _buttonSpriteName;
		CU_target.UpdateSpriteIds();

		tk2dTextMesh txt_1 = GameObject.Find("txt_1").GetComponent<tk2dTextMesh>();
		tk2dTextMesh txt_2 = GameObject.Find("txt_2").GetComponent<tk2dTextMesh>();
		tk2dTextMesh txt_3 = GameObject.Find("txt_3").GetComponent<tk2dTextMesh>();

		// The title sprite is picked by 1-based index, like the hero and lock sprites.
		tk2dSprite img_title = GameObject.Find("02_chr_levelup_text").GetComponent<tk2dSprite>();
		img_title.spriteId = img_title.GetSpriteIdByName("hero_text_" + (_index + 1));


	}

	// Remember the character chosen for level-up and open the level-up panel
	void Set_SelectLevelUp(int _index)
	{
			// The index is stored even for a level-8 character, which then returns without opening
			// the panel.
			_levelup_index = _index;

			if (SaveLoad.instance.chr_level[_index] >= 8) {
			return;
			}

			Init_Levelup(_index);
			Show_LevelUp();
	}

	/// <summary>
	/// Row level-up buttons, again mapping 1-based names to 0-based indexes.
	/// </summary>
	private void Set_SelChr1_LevelUp () 
	{
		Set_SelectLevelUp(0);
	}

	private void Set_SelChr2_LevelUp () 
	{
		Set_SelectLevelUp(1);
	}

	private void Set_SelChr3_LevelUp () 
	{
		Set_SelectLevelUp(2);
	}

	private void Set_SelChr4_LevelUp () 
	{
		Set_SelectLevelUp(3);
	}

	private void Set_SelChr5_LevelUp () 
	{
		Set_SelectLevelUp(4);
	}

	/// <summary>
	/// Buys one level for _levelup_index, which Set_SelectLevelUp must have set. Below level 8 it
	/// spends the level-up price in gold. On success it raises the level, stores the new HP, saves,
	/// refreshes the top panel, row and level-up panel, then shows the level-up popup for 0.75
	/// seconds before hiding it. Not enough gold shows the empty-gold popup and changes nothing.
	/// </summary>
	private IEnumerator Set_LevelUp () 
	{
		int increasedHp = 0;
		int indexLevel = SaveLoad.instance.chr_level[_levelup_index];

		if (indexLevel < 8) 
		{
			if (SaveLoad.instance.Use_Gold(DataManager.instance.Get_CharLevelUpPrice(_levelup_index)))
			{
				SaveLoad.instance.chr_level[_levelup_index] = indexLevel + 1;

				// Character HP increase by grade
				int gradeSystem	= DataManager.instance.Get_CharGrade(_levelup_index);
				int addHP		= DataManager.instance.Get_CharGradeAddHp(gradeSystem);

				if (gradeSystem == 0)
				{
					increasedHp += addHP;
				}
				else if (gradeSystem == 1)
				{
					increasedHp += addHP;
				}
				else if (gradeSystem == 2)
				{
					increasedHp += addHP;
				}
				else if (gradeSystem == 3)
				{
					increasedHp += addHP;
				}

				// indexLevel still holds the level before the increase, one less than the new
				// level: going from 3 to 4 with base 100 and addHP 10 stores 130, matching the HP
				// Set_Chr shows at level 4.
				SaveLoad.instance.chr_hp[_levelup_index] = DataManager.instance.Get_CharHp(_levelup_index) + (indexLevel * increasedHp);
				SaveLoad.instance.Save_Data();

				GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");

				// Redrawn after saving so the row and panel read the new level.
				Update_Shopchr();
				Show_Popup(CHAR_TYPE.CHAR_LEVELUP, _levelup_index);

				yield return new WaitForSeconds(0.75f);

				Hide_Popup();
				BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_LEVELUP);
			}
			else 
			{
				GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_GOLD);
			}
		}
	}

	/// <summary>
	/// Redraws the row and the level-up panel for the character just levelled.
	/// </summary>
	private void Update_Shopchr () 
	{
		Set_Chr(_levelup_index);
		Init_Levelup(_levelup_index);
	}

	//Whether to unlock the image lock of the character to buy with the player level
	private void checkLock()
	{
		// Characters 1, 2 and 3 unlock when already owned or when the player level reaches 15, 30
		// or 45. Unlocking hides N_lock and switches the character to gold pricing; character 4
		// instead depends on checkLock4.
		if (SaveLoad.instance.chr_buy[1] == 1)
		{
			if (GameObject.Find("1_lock"))
			{
				GameObject.Find("1_lock").SetActive(false);
			}
			chr_buy_coin[1] = 1;
		}
		else if (SaveLoad.instance.level >= 15)
		{
			if (GameObject.Find("1_lock"))
			{
				GameObject.Find("1_lock").SetActive(false);
			}
			chr_buy_coin[1] = 1;
		}

		if (SaveLoad.instance.chr_buy[2] == 1)
		{
			if (GameObject.Find("2_lock"))
			{
				GameObject.Find("2_lock").SetActive(false);
			}
			chr_buy_coin[2] = 1;
		}
		else if (SaveLoad.instance.level >= 30)
		{
			if (GameObject.Find("2_lock"))
			{
				GameObject.Find("2_lock").SetActive(false);
			}
			chr_buy_coin[2] = 1;
		}

		if (SaveLoad.instance.chr_buy[3] == 1)
		{
			if (GameObject.Find("3_lock"))
			{
				GameObject.Find("3_lock").SetActive(false);
			}
			chr_buy_coin[3] = 1;
		}
		else if (SaveLoad.instance.level >= 45)
		{
			if (GameObject.Find("3_lock"))
			{
				GameObject.Find("3_lock").SetActive(false);
			}
			chr_buy_coin[3] = 1;
		}

		if (SaveLoad.instance.chr_buy[4] == 1)
		{
			if (GameObject.Find("4_lock"))
			{
				GameObject.Find("4_lock").SetActive(false);
			}
			chr_buy_coin[4] = 1;
		}
		else if (checkLock4())
		{
			if (GameObject.Find("4_lock"))
			{
				GameObject.Find("4_lock").SetActive(false);
			}
			chr_buy_coin[4] = 1;
		}
	}
	//Check when buying the fourth character to open character 5
	private bool checkLock4()
	{
		// True only when characters 0 to 3 are all owned. If 4_lock is still active, it is hidden,
		// character 4 switches to gold pricing and its row is redrawn; once the lock is inactive,
		// Find returns null and only the result is given.
		if (SaveLoad.instance.chr_buy[0] == 1 && SaveLoad.instance.chr_buy[1] == 1 && 
			SaveLoad.instance.chr_buy[2] == 1 && SaveLoad.instance.chr_buy[3] == 1)
		{
			if (GameObject.Find("4_lock"))
			{
				GameObject.Find("4_lock").SetActive(false);
				chr_buy_coin[4] = 1;
				Set_Chr(4);
			}
			return true;
		}
		return false;
	}
}
