/*
 * Drives the pre-game shop panel, where the player spends gold on four skill upgrades and on
 * consumable items, draws one random helper, and starts a game. Show_GameItem needs Init to have
 * found the game controller first; it refreshes the skill boxes and item counts and then slides
 * the panel in. Button handlers store one selection in m_selectSkill or m_selectItem, never both,
 * and redraw the shared detail panel. That panel's buy button is pointed at Set_UpgradeSkill,
 * Set_BuyItem or the empty finished handler. The two coroutines spend gold through SaveLoad,
 * change the saved levels or counts, redraw the panel and flash a popup for 0.75 seconds.
 */
using UnityEngine;
using System.Collections;

public class menu_item : MonoBehaviour {
	
	/// <summary>
	/// Set by Init from the object tagged GameController. Set_Mainmenu and Set_GameItem send their
	/// messages through it, so Init must run before either of them.
	/// </summary>
	private GameObject mGameController;
	/// <summary>
	/// The current skill selection, cleared whenever an item is selected. Its value also picks the
	/// price group in Get_ShopSkillPrice and the level that Set_UpgradeSkill raises.
	/// </summary>
	private MENU_SKILL m_selectSkill;
	/// <summary>
	/// The current item selection, reset to ITEM_NULL whenever a skill is selected.
	/// Update_Select_Icon moves the icon to an item slot whenever this is not ITEM_NULL.
	/// </summary>
	private SHOP_ITEM m_selectItem = SHOP_ITEM.ITEM_NULL;
	
	/// <summary>
	/// Display names indexed by (int)MENU_SKILL minus one. For HUNTER, Set_GameSkill writes a
	/// separate name after this lookup.
	/// </summary>
	private string[] _skillname 	= new string[] {"Health Increase", "Stamina", "", "Extra Coin", "Experience UP", "Magnet Time UP", "Coin UP", "Revive Health UP"};
	/// <summary>
	/// This array and the explanation array below are both indexed directly by (int)SHOP_ITEM in
	/// Set_SelectItem, so they must keep the enum's order.
	/// </summary>
	private string[] _itemname 		= new string[] {"Health Increase", "Inchworm", "Slowball", "Experience 2x", "1UP", "Magnetic Field Area", "Start Fireball", "Super Pet Random Box"};
	private string[] _itemexp 		= new string[] {"Increases Health by 20. (Automatic Use)", "Stops the ball from falling. (Automatic Use)",  "Slows the ball's speed. (Automatic Use)", "Gain double experience. (Automatic Use)", "After game over, allows the player to revive once. (Select to Use)", "Increases the magnetic field when a magnet is acquired. (Automatic Use)", "Start off with a fireball at the beginning of the game. (Automatic Use)", "Use 1 random super pet from 4 super pets for 1 time. (Automatic Use)"};
	
	/// <summary>
	/// Local positions for the selection icon. The first row of four is for the skill boxes, and
	/// the next two rows are item slots reached as (int)SHOP_ITEM + 4. For example, item value 1
	/// gives index 5, at (-76, -118).
	/// </summary>
	private Vector3[] _selectpos	= new Vector3[] { new Vector3(-224, 52, -2), new Vector3(-76, 52, -2), new Vector3(72, 52, -2), new Vector3(220, 52, -2)
		, new Vector3(-224, -118, -2), new Vector3(-76, -118, -2), new Vector3(72, -118, -2), new Vector3(220, -118, -2)
		, new Vector3(-224, -250, -2), new Vector3(-76, -250, -2), new Vector3(72, -250, -2), new Vector3(220, -250, -2)
	};
	
	/// <summary>
	/// Set to true at the start of each Set_UpgradeSkill and cleared there when the selected skill
	/// is already at its cap, which stops the purchase.
	/// </summary>
	private bool _buyflag = true;
	
	/// <summary>
	/// Character index seen at the last default selection. Starting at -1 makes the first
	/// Init_GameItem treat the character as changed.
	/// </summary>
	private int prev_selectchar = -1;
	
	/// <summary>
	/// Clears the static fireball counter and sets Time.timeScale back to 1. The WaitForSeconds
	/// delays in the buy coroutines use scaled time, so they would not finish with a time scale of
	/// 0.
	/// </summary>
	void Start () {
		
		BaseGame.fireball_count = 0;
		
		Debug.Log ("SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_FIRE] = " + SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_FIRE]);
		Time.timeScale = 1;
	}

	void Set_Mainmenu() {
		// Asks the game controller to switch to the title mode with the main-menu submode.
		mGameController.SendMessage("ChangeMode", new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
	}

	void Set_GameItem() {
		// Start button. It spends one paddle through SaveLoad.Use_Paddle. The loading panel opens
		// only when that call returns true; otherwise the controller shows the no-paddle notice.
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);

		if(SaveLoad.instance.Use_Paddle(1))
		{
			BaseGame.sound.Play_OneShot(CM_SOUND.SFX_STARTBUTTON);
			mGameController.SendMessage("ShowLoadingPannel");
		}
		else
		{
			mGameController.SendMessage("Show_NoPaddle");
		}
	}
	
	// Common 
	public void Init()
	{
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		// Points the exit button's target at this object so its message reaches this component.
		GameObject.Find("10_main_exit").GetComponent<tk2dButton>().targetObject = this.gameObject;
	}
	
	public void Show_GameItem()
	{
		// Redraws the skill boxes and item counts before the panel slides in, so the panel does
		// not show old levels.
		Init_GameItem();
		Init_MenuItem();
		
		Util.Move_Panel(this.gameObject.name, true);
		// A helper drawn earlier leaves helper_number nonzero. In that case the mystery box shows
		// that helper again and its button stays disabled.
		if ( BaseGame.helper_number != 0 )
		{
			Set_RandomBox();
		}
	}
	
	void Hide_GameItem()
	{
		Util.Move_Panel(this.gameObject.name, false);
	}
	
	void Show_Popup()
	{
		// The buy coroutines open this panel together with one of the two message panels and close
		// both after the delay.
		Util.Move_Panel("100_buyitem_panel", true);
	}
	
	void Hide_Popup()
	{
		Util.Move_Panel("100_buyitem_panel", false);
	}
	
	void Show_Popup_Buy()
	{
		// Showing either message panel hides the other, so at most one of the buy and level-up
		// messages is visible at a time.
		Util.Move_Panel("18_popup_buy", true);
		Util.Move_Panel("18_popup_levelup", false);
	}
	
	void Hide_Popup_Buy()
	{
		Util.Move_Panel("18_popup_buy", false);
	}
		
	void Show_Popup_LevelUp()
	{
		Util.Move_Panel("18_popup_levelup", true);
		Util.Move_Panel("18_popup_buy", false);
	}
	
	void Hide_Popup_LevelUp()
	{
		Util.Move_Panel("18_popup_levelup", false);
	}
	
	void Init_MenuItem()
	{
		// Registers four MENU_ITEM values with Util_Game. Show_GameItem calls this every time the
		// panel is shown.
		Util_Game.Add_MenuItemIdex(MENU_ITEM.MULTY);
		Util_Game.Add_MenuItemIdex(MENU_ITEM.FIRE);
		Util_Game.Add_MenuItemIdex(MENU_ITEM.GUNE);
		Util_Game.Add_MenuItemIdex(MENU_ITEM.MAGNETIC);
	}
	
	void Init_GameItem()
	{
		// A character change drops the selection, because the fourth skill box and its level
		// belong to the selected character.
		if ( prev_selectchar != BaseGame.select_chr )
		{
			m_selectSkill = MENU_SKILL.NULL;
			m_selectItem = SHOP_ITEM.ITEM_NULL;
		}
		
		// The four skill boxes are looked up by object name on every call, so the scene object
		// names must match these strings exactly.
		tk2dSprite skillbox1 = GameObject.Find("0_main_skillbox").GetComponent<tk2dSprite>();
		tk2dButton skillbtn1 = skillbox1.GetComponent<tk2dButton>();
		tk2dSprite skillbox2 = GameObject.Find("1_main_skillbox").GetComponent<tk2dSprite>();
		tk2dButton skillbtn2 = skillbox2.GetComponent<tk2dButton>();
		tk2dSprite skillbox3 = GameObject.Find("2_main_skillbox").GetComponent<tk2dSprite>();
		tk2dSprite skill3level = GameObject.Find("2_main_skill_level").GetComponent<tk2dSprite>();
		tk2dButton skillbtn3 = skillbox3.GetComponent<tk2dButton>();
		tk2dSprite skillbox4 = GameObject.Find("3_main_skillbox").GetComponent<tk2dSprite>();
		tk2dSprite skill4level = GameObject.Find("3_main_skill_level").GetComponent<tk2dSprite>();
		tk2dButton skillbtn4 = skillbox4.GetComponent<tk2dButton>();
		MeshRenderer skillbtnMesh = skill4level.GetComponent<MeshRenderer>();
		
		// With nothing selected, this defaults to STRENGTH and fills the detail panel.
		// m_selectSkill is set before Get_ShopSkillPrice is called because the price group is read
		// from it; STRENGTH gives group 0.
		if ( m_selectSkill == MENU_SKILL.NULL && m_selectItem == SHOP_ITEM.ITEM_NULL )
		{
			prev_selectchar = BaseGame.select_chr;
			tk2dSprite itemsprite = GameObject.Find("0_main_item").GetComponent<tk2dSprite>();
			tk2dTextMesh itemlevel = GameObject.Find("0_main_item_level").GetComponent<tk2dTextMesh>();
			tk2dTextMesh itemname = GameObject.Find("0_main_item_skill").GetComponent<tk2dTextMesh>();
			tk2dTextMesh itemexp = GameObject.Find("0_main_item_text").GetComponent<tk2dTextMesh>();
			tk2dTextMesh itemprice = GameObject.Find("0_main_item_price").GetComponent<tk2dTextMesh>();
			tk2dSprite itembuysprite = GameObject.Find("0_main_item_button").GetComponent<tk2dSprite>();
			
			int skilllevel = SaveLoad.instance.chr_skill1_level;
			
			m_selectSkill = MENU_SKILL.STRENGTH;
			itembuysprite.GetComponent<tk2dButton>().messageName = "Set_UpgradeSkill";
			
			// Strength caps at 20. Below the cap the panel previews the next level: level 4 shows
			// sprite "item_life_5", "LV.5" and the price for level 4. At 20 it shows level 20 and
			// the finished button art.
			if ( skilllevel < 20 )
			{
				itemsprite.spriteId = itemsprite.GetSpriteIdByName("item_life_" + (SaveLoad.instance.chr_skill1_level + 1));
				
				itemlevel.text = "LV." + (skilllevel+1) + "";
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				// The health text here is twice the current level, so level 4 reads "Increases
				// Health by 8."
				itemexp.text = "Increases Health by " + (2 * skilllevel) + ".";
				itemexp.Commit ();
				itemprice.Commit();
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade");
			}
			else {
				itemsprite.spriteId = itemsprite.GetSpriteIdByName("item_life_" + SaveLoad.instance.chr_skill1_level);
				itemlevel.text = "LV." + skilllevel + "";
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itemexp.text = "Upgrade Complete.";
				itemexp.Commit();
				itemprice.Commit();
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade_finish");
			}
			itemlevel.Commit();
			Debug.Log ("(int)MENU_SKILL.STRENGTH = " + (int)MENU_SKILL.STRENGTH);
			itemname.text = _skillname[(int)m_selectSkill-1];
			itemname.Commit();
		}
		
		// The boxes show the current level, not the next one (level 4 gives "item_life_4"). All
		// three button states use the same sprite, so the box looks the same when pressed.
		skillbox1.spriteId = skillbox1.GetSpriteIdByName("item_life_" + SaveLoad.instance.chr_skill1_level);
		skillbtn1.buttonDownSprite = "item_life_" + SaveLoad.instance.chr_skill1_level;
		skillbtn1.buttonUpSprite = "item_life_" + SaveLoad.instance.chr_skill1_level;
		skillbtn1.buttonPressedSprite = "item_life_" + SaveLoad.instance.chr_skill1_level;
		skillbtn1.UpdateSpriteIds();
		
		skillbox2.spriteId = skillbox2.GetSpriteIdByName("item_stamina_" + SaveLoad.instance.chr_skill2_level);
		skillbtn2.buttonDownSprite = "item_stamina_" + SaveLoad.instance.chr_skill2_level;
		skillbtn2.buttonUpSprite = "item_stamina_" + SaveLoad.instance.chr_skill2_level;
		skillbtn2.buttonPressedSprite = "item_stamina_" + SaveLoad.instance.chr_skill2_level;
		skillbtn2.UpdateSpriteIds();
		
		// The hunter box keeps one picture and shows its level through a separate "skill_level_N"
		// badge sprite.
		skillbox3.spriteId = skillbox3.GetSpriteIdByName("hunter");
		skill3level.spriteId = skill3level.GetSpriteIdByName("skill_level_" + SaveLoad.instance.chr_skill3_level);
		skillbtn3.buttonDownSprite = "hunter";
		skillbtn3.buttonUpSprite = "hunter";
		skillbtn3.buttonPressedSprite = "hunter";
		skillbtn3.UpdateSpriteIds();
		
		skillbtn4.enabled = true;
		skillbtnMesh.enabled = true;
		
		// The fourth box uses the hero number, select_chr + 1, so character 2 gives
		// "hero_skill_3_2". Its badge reads that character's entry in chr_skill4_level.
		skillbox4.spriteId = skillbox4.GetSpriteIdByName("hero_skill_" + (BaseGame.select_chr+1) + "_2");
		skill4level.spriteId = skill4level.GetSpriteIdByName("skill_level_" + SaveLoad.instance.chr_skill4_level[BaseGame.select_chr]);
		skillbtn4.buttonDownSprite = "hero_skill_" + (BaseGame.select_chr+1) + "_2";
		skillbtn4.buttonUpSprite = "hero_skill_" + (BaseGame.select_chr+1) + "_2";
		skillbtn4.buttonPressedSprite = "hero_skill_" + (BaseGame.select_chr+1) + "_2";
		skillbtn4.UpdateSpriteIds();
		
		// This only moves the icon. The detail panel is not redrawn here when a selection already
		// exists, which is why UpdateSkill calls Set_GameSkill first.
		Update_Select_Icon();
		
		// The loop stops before ITEM_MYSTERY, so the random box gets no count label.
		for ( SHOP_ITEM item = SHOP_ITEM.ITEM_HEART ; item < SHOP_ITEM.ITEM_MYSTERY ; item++ )
		{
			// 아이템 갯수를 표시한다.
			Update_MenuItem(item);
		}
	}
	// 우측 업그레이드 리스트
	void Shop_Skill1() {
		Set_GameSkill(MENU_SKILL.STRENGTH);
	}
	
	void Shop_Skill2() {
		Set_GameSkill(MENU_SKILL.STAMINA);
	}
	
	void Shop_Skill3() {
		Set_GameSkill(MENU_SKILL.HUNTER);
	}
	
	void Shop_Skill4() {
		// Maps character index 0 to 4 to that character's own fourth skill. Any other index leaves
		// the selection unchanged.
		switch ( BaseGame.select_chr )
		{
		case 0:
			Set_GameSkill(MENU_SKILL.LUCKY);
			break;
		case 1:
			Set_GameSkill(MENU_SKILL.EXP);
			break;
		case 2:
			Set_GameSkill(MENU_SKILL.MAGNETIC);
			break;
		case 3:
			Set_GameSkill(MENU_SKILL.COIN);
			break;
		case 4:
			Set_GameSkill(MENU_SKILL.REVIVAL);
			break;
		}
	}
	
	// 하단 아이템 리스트
	void Shop_Item1() {
		Set_SelectItem(SHOP_ITEM.ITEM_HEART);
	}
	
	void Shop_Item2() {
		Set_SelectItem(SHOP_ITEM.ITEM_GUNE);
	}
	
	void Shop_Item3() {
		Set_SelectItem(SHOP_ITEM.ITEM_INJECTION);
	}

	void Shop_Item4() {
		Set_SelectItem(SHOP_ITEM.ITEM_STAR);
	}
	
	void Shop_Item5() {
		Set_SelectItem(SHOP_ITEM.ITEM_REVIVAL);
	}

	void Shop_Item6() {
		Set_SelectItem(SHOP_ITEM.ITEM_MAGNETIC);
	}

	void Shop_Item7() {
		Set_SelectItem(SHOP_ITEM.ITEM_FIRE);
	}
	
	void Shop_Item8() {
		Set_SelectItem(SHOP_ITEM.ITEM_MYSTERY);
	}

	string Get_ShopSkillName(MENU_SKILL _skill) {
		int skill = (int)_skill;
		Debug.Log (skill+"---");
		string[] _spritename = new string[] {"item_life_", "item_stamina_", "hunter", "hero_skill_1_2","hero_skill_2_2","hero_skill_3_2","hero_skill_4_2","hero_skill_5_2" };
		// Indexed by the skill value minus one, like _skillname. For STRENGTH and STAMINA the
		// returned prefix is completed with a level number by the caller; the other entries are
		// full sprite names.
		return _spritename[skill-1];
	}
	
	int Get_ShopSkillPrice(int _level) {
		// The price group comes from the selected skill, not from an argument: 0 for STRENGTH,
		// STAMINA or no selection, 3 for HUNTER, and 4 for any character skill. Callers pass the
		// current level, so the result is the price of the next upgrade.
		int group = 0;
		
		if ( m_selectSkill == MENU_SKILL.HUNTER ) {
			group = 3;
		}
		else if ( m_selectSkill == MENU_SKILL.LUCKY 
			|| m_selectSkill == MENU_SKILL.EXP 
			|| m_selectSkill == MENU_SKILL.MAGNETIC
			|| m_selectSkill == MENU_SKILL.COIN 
			|| m_selectSkill == MENU_SKILL.REVIVAL 
		) {
			group = 4;
		}
		
		return DataManager.instance.Get_skillPrice( group, _level );
	}
	
	int Get_ShopItemPrice(SHOP_ITEM _item) {
		// Passes the enum's integer value as the DataManager item index.
		return DataManager.instance.Get_ItemPrice( (int)_item );
	}

	void Set_GameSkill(MENU_SKILL _skill) {
		string btnspritename = "btn_upgrade";
		// Selecting a skill clears the item selection, so Update_Select_Icon places the icon on a
		// skill box.
		m_selectSkill = _skill;
		m_selectItem = SHOP_ITEM.ITEM_NULL;
		
		tk2dSprite itemsprite = GameObject.Find("0_main_item").GetComponent<tk2dSprite>();
		// Two level displays exist: "0_main_skill_level" is a badge sprite and "0_main_item_level"
		// is text. Each branch below decides whether the badge shows.
		MeshRenderer itemlevelMesh = GameObject.Find("0_main_skill_level").GetComponent<MeshRenderer>();
		tk2dSprite itemlevel = itemlevelMesh.GetComponent<tk2dSprite>();
		MeshRenderer m_itemlevelMesh = GameObject.Find("0_main_item_level").GetComponent<MeshRenderer>();
		tk2dTextMesh m_itemlevel = GameObject.Find("0_main_item_level").GetComponent<tk2dTextMesh>();
		tk2dTextMesh skillname = GameObject.Find("0_main_item_skill").GetComponent<tk2dTextMesh>();
		tk2dTextMesh explain = GameObject.Find("0_main_item_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh itemprice = GameObject.Find("0_main_item_price").GetComponent<tk2dTextMesh>();
		tk2dSprite itembuysprite = GameObject.Find("0_main_item_button").GetComponent<tk2dSprite>();
		tk2dButton itembtn = itembuysprite.GetComponent<tk2dButton>();
		
		tk2dSprite coin = GameObject.Find("0_main_item_coin").GetComponent<tk2dSprite>();
		
		m_itemlevelMesh.enabled = true;
		int skilllevel = 0;
		// Reads the stored level for the chosen skill. Character skills read the entry for
		// BaseGame.select_chr.
		if ( _skill == MENU_SKILL.STRENGTH )
		{
			skilllevel = SaveLoad.instance.chr_skill1_level;
		}
		else if ( _skill == MENU_SKILL.STAMINA )
		{
			skilllevel = SaveLoad.instance.chr_skill2_level;
		}
		else if ( _skill == MENU_SKILL.HUNTER )
		{
			skilllevel = SaveLoad.instance.chr_skill3_level;
		}
		else if ( _skill == MENU_SKILL.LUCKY 
			|| _skill == MENU_SKILL.EXP 
			|| _skill == MENU_SKILL.MAGNETIC 
			|| _skill == MENU_SKILL.COIN 
			|| _skill == MENU_SKILL.REVIVAL 
		) {
			skilllevel = SaveLoad.instance.chr_skill4_level[BaseGame.select_chr];
		}
		
		// Strength and stamina cap at 20 and show the level in the picture itself, so the badge is
		// hidden. For example, stamina level 7 gives "item_stamina_8" and "LV.8".
		if ( m_selectSkill == MENU_SKILL.STRENGTH || m_selectSkill == MENU_SKILL.STAMINA )
		{
			if ( skilllevel < 20 ) 
			{
				itemsprite.spriteId = itemsprite.GetSpriteIdByName( Get_ShopSkillName( m_selectSkill ) + (skilllevel+1) );
				m_itemlevel.text = "LV." + (skilllevel+1) + "";
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itembtn.enabled = true;
				itembtn.messageName = "Set_UpgradeSkill";
			}
			else {
				itemsprite.spriteId = itemsprite.GetSpriteIdByName( Get_ShopSkillName( m_selectSkill ) + skilllevel);
				m_itemlevel.text = "LV." + skilllevel + ""; 
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				// At the cap the button gets the empty finished handler, so a press does nothing
				// even though the button is enabled again at the end of this method.
				itembtn.enabled = false;
				itembtn.messageName = "finished";
			}
			itemlevelMesh.enabled = false;
		}
		else if ( _skill == MENU_SKILL.HUNTER )
		{
			itemsprite.spriteId = itemsprite.GetSpriteIdByName("hunter");
			itemlevelMesh.enabled = true;
			// Hunter caps at 10, not 20. Below the cap the badge shows the next level (level 9
			// gives "skill_level_10"); at the cap it shows the current level.
			if ( skilllevel < 10 )
			{
				m_itemlevel.text = "LV." + (skilllevel+1) + "";
				itemlevel.spriteId = itemlevel.GetSpriteIdByName("skill_level_" + (skilllevel+1));
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itembtn.enabled = true;
				itembtn.messageName = "Set_UpgradeSkill";
			}
			else {
				m_itemlevel.text = "LV." + skilllevel + "";
				itemlevel.spriteId = itemlevel.GetSpriteIdByName("skill_level_" + skilllevel);
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itembtn.enabled = false;
				itembtn.messageName = "finished";
			}
		}
		else 
		{
			// Character skills use a fixed per-hero picture from Get_ShopSkillName and cap at 20,
			// like strength.
			itemsprite.spriteId = itemsprite.GetSpriteIdByName( Get_ShopSkillName( m_selectSkill ) );
			itemlevelMesh.enabled = true;
			if ( skilllevel < 20 )
			{
				m_itemlevel.text = "LV." + (skilllevel+1) + "";
				itemlevel.spriteId = itemlevel.GetSpriteIdByName("skill_level_" + (skilllevel+1));
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itembtn.enabled = true;
				itembtn.messageName = "Set_UpgradeSkill";
			}
			else {
				m_itemlevel.text = "LV." + skilllevel + "";
				itemlevel.spriteId = itemlevel.GetSpriteIdByName("skill_level_" + skilllevel);
				itemprice.text = Get_ShopSkillPrice( skilllevel ) + "";
				itembtn.enabled = false;
				itembtn.messageName = "finished";
			}
		}
		
		m_itemlevel.Commit();
		skillname.text = _skillname[(int)_skill-1];
		skillname.Commit();
		// Resets the button art to upgrade. The capped branches below replace it with the finished
		// art.
		itembtn.buttonDownSprite = btnspritename;
		itembtn.buttonUpSprite = btnspritename;
		itembtn.buttonPressedSprite = btnspritename;
		itembtn.UpdateSpriteIds();
		
		if ( _skill == MENU_SKILL.HUNTER )	// hunter
		{
			skillname.text = "Hunter";
			skillname.Commit();
			
			if ( skilllevel < 10 )		// hunter
			{
				coin.color = new Color(1.0f,1.0f,1.0f,1.0f);
				itemprice.color = new Color(1.0f,1.0f,1.0f,1.0f);
				// The brick count is the current hunter level plus one, so level 3 gives 4 bricks.
				explain.text = "When  "+ (SaveLoad.instance.chr_skill3_level+1) +"bricks remain the hunter automatically destroys the remaining bricks.";
				
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade");
				itembtn.buttonDownSprite = "btn_upgrade";
				itembtn.buttonUpSprite = "btn_upgrade";
				itembtn.buttonPressedSprite = "btn_upgrade";
				itembtn.UpdateSpriteIds();
			}
			else {
				// At the cap the coin icon and price are made fully transparent (alpha 0) instead
				// of disabled. They return to alpha 1 when a skill below its cap is selected.
				coin.color = new Color(1.0f,1.0f,1.0f,0.0f);
				itemprice.color = new Color(1.0f,1.0f,1.0f,0.0f);
				explain.text = "Upgrade Complete.";
				
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade_finish");
				itembtn.buttonDownSprite = "btn_upgrade_finish";
				itembtn.buttonUpSprite = "btn_upgrade_finish";
				itembtn.buttonPressedSprite = "btn_upgrade_finish";
				itembtn.UpdateSpriteIds();
			}
		}
		else
		{
			if ( skilllevel < 20 )
			{
				coin.color = new Color(1.0f,1.0f,1.0f,1.0f);
				itemprice.color = new Color(1.0f,1.0f,1.0f,1.0f);
				
				// Values come from DataManager at the current level. Character skills pass an
				// index 0 to 4 in the order LUCKY, EXP, MAGNETIC, COIN, REVIVAL. Every value
				// except the magnet duration is cast to int, which drops any fraction.
				if ( m_selectSkill == MENU_SKILL.STRENGTH )
				{
					explain.text = "Increases Health by " + DataManager.instance.get_SubSkill1_value(skilllevel) + ".";
				}
				else if ( m_selectSkill == MENU_SKILL.STAMINA )
				{
					explain.text = "The total damage occurred when the ball is dropped is decreased by " + DataManager.instance.get_SubSkill2_value(skilllevel) + ".";
				}
				else if ( _skill == MENU_SKILL.HUNTER )
				{
					explain.text = "When  "+ (SaveLoad.instance.chr_skill3_level+1) +" bricks remain the hunter automatically destroys the remaining bricks.";
				}
				else if ( m_selectSkill == MENU_SKILL.LUCKY )
				{
					explain.text = "Receive " + (int)DataManager.instance.get_SubSkill4_value(0, skilllevel) + "more coins upon score calculation.";
				}
				else if ( m_selectSkill == MENU_SKILL.EXP )
				{
					explain.text = "Experience is increased by " + (int)DataManager.instance.get_SubSkill4_value(1, skilllevel) + "%.";
				}
				else if ( m_selectSkill == MENU_SKILL.MAGNETIC )
				{
					explain.text = "The magnet item's duration is increased by " + DataManager.instance.get_SubSkill4_value(2, skilllevel) + "seconds.";
				}
				else if ( m_selectSkill == MENU_SKILL.COIN )
				{
					explain.text = "Coin acquisition is increased by " + (int)DataManager.instance.get_SubSkill4_value(3, skilllevel) + "%.";
				}
				else if ( m_selectSkill == MENU_SKILL.REVIVAL ) {
					explain.text = "Health increases by " + (int)DataManager.instance.get_SubSkill4_value(4, skilllevel) + " at the time of revival.";
				}
				
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade");
			}
			else {
				coin.color = new Color(1.0f,1.0f,1.0f,0.0f);
				itemprice.color = new Color(1.0f,1.0f,1.0f,0.0f);
				explain.text = "Upgrade Complete.";
				
				itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade_finish");
				itembtn.buttonDownSprite = "btn_upgrade_finish";
				itembtn.buttonUpSprite = "btn_upgrade_finish";
				itembtn.buttonPressedSprite = "btn_upgrade_finish";
				itembtn.UpdateSpriteIds();
			}
		}
		
		explain.Commit();
		itemprice.Commit();
		
		// The icon is moved first; then both the icon and the detail frame get a 0.2-second scale
		// punch as selection feedback.
		GameObject select_icon = Update_Select_Icon();
		iTween.PunchScale(select_icon, new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
		GameObject select = GameObject.Find("0_main_select");
		iTween.PunchScale(select, new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
		
		itembtn.enabled = true;
	}
	
	void finished() {
		
	}
	
	/// <summary>
	/// Runs from the detail button while its message is Set_UpgradeSkill. It reads the current
	/// level and stops without any message at the cap (10 for hunter, 20 otherwise). Otherwise it
	/// charges Get_ShopSkillPrice at the current level, so a skill at level 5 pays the level-5
	/// price and becomes level 6.
	/// </summary>
	IEnumerator Set_UpgradeSkill() {
		int _level = 0;
		_buyflag = true;
		if ( m_selectSkill == MENU_SKILL.STRENGTH )
		{
			_level = SaveLoad.instance.chr_skill1_level;
		}
		else if ( m_selectSkill == MENU_SKILL.STAMINA )
		{
			_level = SaveLoad.instance.chr_skill2_level;
		}
		else if ( m_selectSkill == MENU_SKILL.HUNTER )
		{
			_level = SaveLoad.instance.chr_skill3_level;
		}
		else if ( m_selectSkill == MENU_SKILL.LUCKY 
			|| m_selectSkill == MENU_SKILL.EXP 
			|| m_selectSkill == MENU_SKILL.MAGNETIC 
			|| m_selectSkill == MENU_SKILL.COIN 
			|| m_selectSkill == MENU_SKILL.REVIVAL 
		) {
			_level = SaveLoad.instance.chr_skill4_level[BaseGame.select_chr];
		}
		
		if ( m_selectSkill == MENU_SKILL.HUNTER )
		{
			if ( _level >= 10 )
			{
				_buyflag = false;
			}
		}
		else
		{
			if ( _level >= 20 )
			{
				_buyflag = false;
			}
		}
		
		if ( _buyflag ) {
			// Use_Gold's result decides the outcome. On false, no level changes and the empty-gold
			// popup is shown.
			if ( SaveLoad.instance.Use_Gold( Get_ShopSkillPrice(_level) ) ) {
				if ( m_selectSkill == MENU_SKILL.STRENGTH )
				{
					SaveLoad.instance.chr_skill1_level++;
				}
				else if ( m_selectSkill == MENU_SKILL.STAMINA )
				{
					SaveLoad.instance.chr_skill2_level++;
				}
				else if ( m_selectSkill == MENU_SKILL.HUNTER )
				{
					// The cap is checked again right before incrementing, so the stored hunter
					// level cannot pass 10, and a character skill cannot pass 20, on this path.
					if ( SaveLoad.instance.chr_skill3_level < 10 )
					{
						SaveLoad.instance.chr_skill3_level++;
					}
				}
				else if ( m_selectSkill == MENU_SKILL.LUCKY 
					|| m_selectSkill == MENU_SKILL.EXP 
					|| m_selectSkill == MENU_SKILL.MAGNETIC 
					|| m_selectSkill == MENU_SKILL.COIN 
					|| m_selectSkill == MENU_SKILL.REVIVAL 
				) {
					if ( SaveLoad.instance.chr_skill4_level[ BaseGame.select_chr ] < 20 ) 
					{
						SaveLoad.instance.chr_skill4_level[ BaseGame.select_chr ]++;
					}
				}
				
				// Saves before redrawing. UpdateSkill then redraws the detail panel and skill
				// boxes for the new level, and ITEM_TABLE is sent Init_SetTop after the gold was
				// spent.
				SaveLoad.instance.Save_Data();
				UpdateSkill();
				GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
				Show_Popup();
				Show_Popup_LevelUp();
				
				tk2dTextMesh _itemtext = GameObject.Find("18_popup_leveluptext").GetComponent<tk2dTextMesh>();
				_itemtext.text = "Upgrade Complete.";
				_itemtext.Commit();
				// The message stays up for 0.75 seconds of scaled time before both popups close
				// and the buy sound plays.
				yield return new WaitForSeconds(0.75f);
				Hide_Popup_LevelUp();
				Hide_Popup();
				BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
				_buyflag = true;
			}
			else {
				GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_GOLD);
			}
		}
	}
	
	void UpdateSkill() {
		// Order matters: Set_GameSkill redraws the detail panel for the skill that is still
		// selected, then Init_GameItem refreshes the boxes. Because a selection exists,
		// Init_GameItem leaves the detail panel alone.
		Set_GameSkill( m_selectSkill );
		Init_GameItem();
	}

	void Set_SelectItem(SHOP_ITEM _item) {
		
		string btnspritename = "btn_buy";
		m_selectItem = _item;
		// Selecting an item clears the skill selection, so Update_Select_Icon uses the item rows.
		m_selectSkill = MENU_SKILL.NULL;
		
		tk2dSprite itemsprite = GameObject.Find("0_main_item").GetComponent<tk2dSprite>();
		MeshRenderer itemlevelMesh = GameObject.Find("0_main_item_level").GetComponent<MeshRenderer>();
		tk2dTextMesh skillname = GameObject.Find("0_main_item_skill").GetComponent<tk2dTextMesh>();
		tk2dTextMesh explain = GameObject.Find("0_main_item_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh itemprice = GameObject.Find("0_main_item_price").GetComponent<tk2dTextMesh>();
		tk2dSprite itembuysprite = GameObject.Find("0_main_item_button").GetComponent<tk2dSprite>();
		tk2dButton itembtn = itembuysprite.GetComponent<tk2dButton>();
		
		// Item sprites are numbered from 1, so item value 0 gives "item_1".
		itemsprite.spriteId = itemsprite.GetSpriteIdByName("item_" + ( (int)_item + 1 ) );
		// Items have no level, so the level text is hidden.
		itemlevelMesh.enabled = false;
		skillname.text = _itemname[(int)_item];
		skillname.Commit();
		explain.text = _itemexp[(int)_item];
		explain.Commit();
		itemprice.text = Get_ShopItemPrice(_item) + "";
		itemprice.Commit();
		itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_buy");
		
		itembtn.buttonDownSprite = btnspritename;
		itembtn.buttonUpSprite = btnspritename;
		itembtn.buttonPressedSprite = btnspritename;
		
		// Routes the next press of the shared button to Set_BuyItem.
		itembtn.messageName = "Set_BuyItem";
		itembtn.UpdateSpriteIds();

		GameObject select_icon = Update_Select_Icon();
		iTween.PunchScale(select_icon, new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
		GameObject select = GameObject.Find("0_main_select");
		iTween.PunchScale(select, new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	
	void Set_RandomBox () {
		// Shows the drawn helper's picture on the mystery box. Disabling the box's button
		// afterwards keeps it from being pressed again.
		tk2dSprite itembox = GameObject.Find("08_main_itembuy").GetComponent<tk2dSprite>();
		tk2dButton itembtn = itembox.GetComponent<tk2dButton>();
		// helper_number 1 to 4 gives "helper_1" through "helper_4".
		string spritename = "helper_" + BaseGame.helper_number;
		itembox.spriteId = itembox.GetSpriteIdByName(spritename);
		itembtn.buttonDownSprite = spritename;
		itembtn.buttonUpSprite = spritename;
		itembtn.buttonPressedSprite = spritename;
		itembtn.UpdateSpriteIds();
		
		itembtn.enabled = false;
	}
	
	IEnumerator Set_BuyItem() {
		// The selected item's price is charged first, and nothing else changes unless Use_Gold
		// returns true.
		if ( SaveLoad.instance.Use_Gold( Get_ShopItemPrice(m_selectItem) ) ) {
			if ( m_selectItem == SHOP_ITEM.ITEM_MYSTERY )
			{
				// A helper is drawn only when none is held yet. Random.Range with int bounds
				// excludes the upper bound, so the result is 1 to 4 and stays in
				// BaseGame.helper_number.
				if ( BaseGame.helper_number == 0 )
				{
					// 랜덤으로 뽑힘.
					BaseGame.helper_number = UnityEngine.Random.Range(1,5);	// 1~4
					
					Set_RandomBox();
					
					GameObject buyitem_random = (GameObject)Instantiate((GameObject)Resources.Load("prefabs/00_buyitem_random"));
	                buyitem_random.gameObject.name = "buyitem_random";
	                // DontRequireReceiver keeps the send from raising an error if the new prefab
	                // has no init handler.
	                buyitem_random.SendMessage("init", BaseGame.helper_number, SendMessageOptions.DontRequireReceiver);
					
					// 아이템 설명문 번경
					string[] _itemexpRandom = new string[]{
						"Destroys bricks with dynamite once every 25 seconds.",
						"Throws fireballs once every 25 seconds.",
						"Destroys bricks vertically with laser once every 25 seconds.",
						"Destroys bricks horizontally by transforming into a phoenix once every 25 seconds. "
					};
					// Local names for the four helpers, so the _itemname field is not changed.
					string[] _helpername = new string[]{"Bomb Chick", "Fireball Mole", "Laser Bunny", "Attacking Firebird"};
					string spriteName = "helper_" + BaseGame.helper_number;
					
					tk2dSprite itemsprite = GameObject.Find("0_main_item").GetComponent<tk2dSprite>();
					itemsprite.spriteId = itemsprite.GetSpriteIdByName(spriteName);
					
					tk2dTextMesh itemexp = GameObject.Find("0_main_item_text").GetComponent<tk2dTextMesh>();
					// Both local tables are indexed by helper_number - 1, so helper 3 takes the
					// third entry.
					itemexp.text = _itemexpRandom[BaseGame.helper_number-1];
					itemexp.Commit();
					
					tk2dTextMesh itemname = GameObject.Find("0_main_item_skill").GetComponent<tk2dTextMesh>();
					itemname.text = _helpername[BaseGame.helper_number-1];
					itemname.Commit();
					
					tk2dSprite itembuysprite = GameObject.Find("0_main_item_button").GetComponent<tk2dSprite>();
					// After a draw the button shows the finished sprite and sends the empty finished
					// handler, so pressing it again takes no gold.
					itembuysprite.spriteId = itembuysprite.GetSpriteIdByName("btn_upgrade_finish");
					tk2dButton itembtn = itembuysprite.GetComponent<tk2dButton>();
					itembtn.messageName = "finished";
					
					itembtn.buttonDownSprite = "btn_upgrade_finish";
					itembtn.buttonUpSprite = "btn_upgrade_finish";
					itembtn.buttonPressedSprite = "btn_upgrade_finish";
					itembtn.UpdateSpriteIds();
					
					BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
					GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
				}
			}
			else {
				// Any other item adds one to its stored count, saves, and redraws that item's
				// count label.
				SaveLoad.instance.shopitem_buy[(int)m_selectItem]++;
				SaveLoad.instance.Save_Data();
				Update_MenuItem(m_selectItem);
				GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
				BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
				Show_Popup();
				Show_Popup_Buy();
				
				tk2dTextMesh _itemtext = GameObject.Find("18_popup_buytext").GetComponent<tk2dTextMesh>();
				_itemtext.text = "Item Purchase Complete.";
				_itemtext.Commit();
				yield return new WaitForSeconds(0.75f);
				Hide_Popup_Buy();
				Hide_Popup();
			}
		}
		else {
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_GOLD);
		}
 	}
	
	void Update_MenuItem(SHOP_ITEM _item) {
		// Label objects are named from the item value plus one with a leading "0", so value 2
		// gives "03_main_itembuy_text".
		MeshRenderer itemnumtextMesh = GameObject.Find("0" + ((int)_item+1) + "_main_itembuy_text").GetComponent<MeshRenderer>();
		tk2dTextMesh itemnumtext = itemnumtextMesh.GetComponent<tk2dTextMesh>();
		
		itemnumtext.text = SaveLoad.instance.shopitem_buy[(int)_item] + "";
		itemnumtext.Commit();
		
		// The count label is hidden at zero, so items not yet bought show no number.
		if ( SaveLoad.instance.shopitem_buy[(int)_item] > 0 ) {
			itemnumtextMesh.enabled = true;
		}
		else {
			itemnumtextMesh.enabled = false;
		}
	}
	
	GameObject Update_Select_Icon() {
		GameObject Select_Icon = GameObject.Find("20_main_select_icon");
		
		// Skill selections map to the first three positions, and every character skill shares the
		// fourth box's position.
		switch ( m_selectSkill )
		{
		case MENU_SKILL.STRENGTH:
			Select_Icon.transform.localPosition = _selectpos[0];
			break;
		case MENU_SKILL.STAMINA:
			Select_Icon.transform.localPosition = _selectpos[1];
			break;
		case MENU_SKILL.HUNTER:
			Select_Icon.transform.localPosition = _selectpos[2];
			break;
		case MENU_SKILL.LUCKY:
		case MENU_SKILL.EXP:
		case MENU_SKILL.MAGNETIC:
		case MENU_SKILL.COIN:
		case MENU_SKILL.REVIVAL:
			Select_Icon.transform.localPosition = _selectpos[3];
			break;
		}
		
		// An item selection overrides any skill position with slots from index 4 onward. With
		// nothing selected, the icon stays where it was. The icon is returned so callers can
		// animate it.
		if ( m_selectItem != SHOP_ITEM.ITEM_NULL )
		{
			Select_Icon.transform.localPosition = _selectpos[ (int)m_selectItem + 4];
		}
		return Select_Icon;
	}
	
}
