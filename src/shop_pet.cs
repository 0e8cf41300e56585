/*
 * Runs the pet shop screen of a Unity game. It builds one row for each pet unlocked in the
 * SaveLoad arrays, and lets the player buy, select and level up pets or pay rubies to hatch an
 * egg. Rows and panel buttons reach this script by method name, so the Set_SelPetN,
 * Set_SelPetN_LevelUp and Set_LevelUp names are part of the wiring. A hatch runs from Set_PetHatch
 * into Set_PetHatchResult, then through a chain of iTween callbacks that shake the egg, then
 * Show_Egg_Break and a delayed Show_Hatch_Item, which pays out and rebuilds the list. Fields such
 * as _levelup_index, nHatch_index and bIsUpgrade carry the current choice between these calls, and
 * Init_SetShopPet must run once first so the egg used by the shake has been found.
 */
using System.Collections;
using UnityEngine;

public class shop_pet : MonoBehaviour
{
	/// <summary>
	/// Number of pets; every per-pet array below is indexed by pet index 0 to 14.
	/// </summary>
	private const int MAX_PET = 15;
			
	// pet
	private GameObject[] petObj = new GameObject[MAX_PET];
	/// <summary>
	/// Parallel to petObj, packed from row 0 to _pet_count-1: entry r holds the pet index that row
	/// r shows, so row 2 shows pet 9 when only pets 0, 4 and 9 are listed.
	/// </summary>
	private int[] petObj_index = new int[MAX_PET];
	/// <summary>
	/// Grade per pet index, 0 to 3; sprite names add 1, so pet 7 (grade 2) uses "grade_sm_3" and
	/// "grade_big_3".
	/// </summary>
	private int[] _petgrade = new int[] { 0, 0, 0, 0, 1, 1, 1, 2, 1, 2, 2, 2, 3, 3, 3 };
	private string[] _petname = new string[MAX_PET] { "Emergency Empty Bottle", "Mongie Beachball", "Wild Undies", "Angry Firewood", "Baby Hamster", "Greedy Nyangie", "Handy Hardy Shovel", 
		"Cutie Lion", "Wilson", "Organic Potato", "Aborigine Mask", "Bomb Fruit", "Spicy Cup Ramen", "Dryad", "Star of Revival" };
	/// <summary>
	/// Effect label per pet index, shown on the row and on the level-up panel.
	/// </summary>
	private string[] _skillexp = new string[] { "Combo Score", "Round Award Score", "Round Award Coin", "Magnet Duration", "Increase Score", "Increase Coin", "Increase Experience", 
		"Increase Bullet Discharge", "Create Multiball", "Health Increase", "Round Health Increase", "Deploy Bomb", "Shoot Laser", "Summon Phoenix", "Health 1UP"};
	/// <summary>
	/// Width here and height on the next line for each pet image; Set_Pet applies both to the
	/// sprite scale and to its click collider, so the clickable area matches the picture.
	/// </summary>
	private int[] _petsize_x = new int[MAX_PET] { 96, 121, 138, 142, 132, 88, 115, 140, 121, 113, 157, 148, 146, 140, 184 };
	private int[] _petsize_y = new int[MAX_PET] { 143, 128, 132, 167, 148, 169, 166, 153, 121, 119, 150, 139, 139, 144, 160 };
	/// <summary>
	/// Count of live rows; ClearPet resets it to 0 and Init_SetShopPet counts it back up while
	/// building.
	/// </summary>
	private int _pet_count = 0;
	/// <summary>
	/// Row index (not pet index) of the saved selection, found while the list is built.
	/// </summary>
	private int select_index = -1;
	/// <summary>
	/// Pet index that was selected before the last owned-pet tap; Set_SelectPet(GameObject) uses it
	/// to turn that row back to the select button.
	/// </summary>
	private int _previndex = -1;
	/// <summary>
	/// Pet index waiting for an answer in the buy popup, or -1.
	/// </summary>
	private int _buyindex = -1;
	/// <summary>
	/// Pet index whose level-up panel is open; Set_LevelUp and Update_ShopPet act on it, and
	/// Hide_LevelUp clears it.
	/// </summary>
	private int _levelup_index = -1;
	/// <summary>
	/// The egg that the shake tweens rotate; found again on each Init_SetShopPet.
	/// </summary>
	private GameObject _egg;
	/// <summary>
	/// Outcome of the last hatch: a pet index, or -1 for a coin reward; the next field holds its
	/// range.
	/// </summary>
	private int nHatch_index = -1;
	private int nHatch_range = -1;
	/// <summary>
	/// Set when a hatch yields an owned pet below level 10; the level is raised only when the
	/// result closes (Set_HatchEffect(false)), and Hide_LevelUp clears the flag.
	/// </summary>
	private bool bIsUpgrade = false;
	/// <summary>
	/// True while the hatch panel is open; it makes the back button close that panel instead of
	/// leaving the shop.
	/// </summary>
	private bool isShowHatch = false;

	// 부모 오브젝트
	private GameObject mGameController = null;
	
	/// <summary>
	/// Prefab for one row; it must hold the child objects that Set_Pet finds by name.
	/// </summary>
	public GameObject pet_prefabs = null;
	
	/// <summary>
	/// Egg type of the current hatch; later steps of the hatch chain read this field to pick
	/// sprites and coin amounts.
	/// </summary>
	public HATCH_TYPE HatchType;

	/// <summary>
	/// Back button: with the hatch panel open it only closes that panel, otherwise it asks the game
	/// controller to switch to the title main menu. mGameController comes from Init.
	/// </summary>
	void Set_Mainmenu()
	{
		if(isShowHatch == false)
		{
			mGameController.SendMessage("ChangeMode", new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
		}
		else 
		{
			Hide_PetHatch();
		}
	}

	/// <summary>
	/// Finds the controller used by Set_Mainmenu and points both close buttons' targetObject at
	/// this object, so their messages reach this script; it must run before either is pressed.
	/// </summary>
	public void Init() {
		
		// 부모의 오브젝트 얻기.
		mGameController = GameObject.FindGameObjectWithTag("GameController");

		GameObject.Find("04_pet_close").GetComponent<tk2dButton>().targetObject = gameObject;
		GameObject.Find ("03_pet_book_close").GetComponent<tk2dButton> ().targetObject = gameObject;
	}

	/// <summary>
	/// Slides the shop panels in and then rebuilds the list, so each opening shows current save
	/// data.
	/// </summary>
	public void Show_ShopPet()
	{
		// 패널
		Util.Move_Panel(this.gameObject.name, true);
		Util.Move_Panel("05_pet_hatch_btn", true);
		Util.Move_Panel("10_pet_item", true);

		// Pet List
		Init_SetShopPet();
	}
	
	void Hide_ShopPet()
	{
		// 패널
		Util.Move_Panel(this.gameObject.name, false);
		Util.Move_Panel("05_pet_hatch_btn", false);
		Util.Move_Panel("10_pet_item", false);
		
		// The hatch panel is closed as well, so it does not stay out once the shop is hidden.
		Util.Move_Panel("20_pet_hatch", false);
	}

	/// <summary>
	/// Swaps the hatch button and item panels for the hatch panel; the flag changes what
	/// Set_Mainmenu does.
	/// </summary>
	void Show_PetHatch()
	{
		isShowHatch = true;
		Util.Move_Panel("05_pet_hatch_btn", false);
		Util.Move_Panel("10_pet_item", false);
		
		Util.Move_Panel("20_pet_hatch", true);
		
	}

	void Hide_PetHatch()
	{
		isShowHatch = false;
		Util.Move_Panel("05_pet_hatch_btn", true);
		Util.Move_Panel("10_pet_item", true);
		Util.Move_Panel("20_pet_hatch", false);
	}

	/// <summary>
	/// Hides the shop and opens the book panel found by tag; Hide_PetHatch resets the hatch state,
	/// so returning through Hide_PetBook shows the list view.
	/// </summary>
	void Show_PetBook()
	{
		Util.Move_Panel(this.gameObject.name, false);

		Util.Move_Panel(GameObject.FindGameObjectWithTag ("PET_BOOK").name, true);
		Util.Move_Panel("10_pet_book_list", true);
		
		Hide_PetHatch();
	}

	void Hide_PetBook()
	{
		Util.Move_Panel(GameObject.FindGameObjectWithTag ("PET_BOOK").name, false);
		Util.Move_Panel("10_pet_book_list", false);

		// Returning goes through Show_ShopPet, which rebuilds the pet list.
		Show_ShopPet();
	}
	
	void Show_PetHatchResult()
	{
		// Resets the egg stage before the panel slides in, so a previous result is not shown.
		Init_PetHatch ();
		
		Util.Move_Panel("30_pet_hatch_result", true);

		// 사운드
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}
	
	void Hide_PetHatchResult()
	{
		Util.Move_Panel("30_pet_hatch_result", false);
		// Closing also runs the hatch-effect teardown, which applies a pending upgrade level.
		Set_HatchEffect (false);
	}

	void Hide_PetHatchResult_Use()
	{
		Util.Move_Panel("30_pet_hatch_result", false);
		Set_HatchEffect (false);
		// A coin reward (-1) hatched no pet to use.
		if(nHatch_index != -1) Set_SelectPet (nHatch_index);
	}

	void Show_LevelUp()
	{
		Util.Move_Panel ("40_pet_levelup", true);
	}

	/// <summary>
	/// The list is rebuilt only after a hatch upgrade, because that level was raised in
	/// Set_HatchEffect and not through Update_ShopPet, so the row still shows the old level.
	/// </summary>
	void Hide_LevelUp()
	{
		_levelup_index = -1;
		
		if(bIsUpgrade)
		{
			Init_SetShopPet();
			bIsUpgrade = false;
		}

		Util.Move_Panel ("40_pet_levelup", false);
	}

	void Show_Popup(PET_TYPE type, int _index)
	{
		Util.Move_Panel ("50_pet_popup_panel", true);
		// The panel is moved in first, then Set_Popup picks which sub-panel it shows.
		Set_Popup (type, _index);
	}
	
	void Hide_Popup()
	{
		Util.Move_Panel ("50_pet_popup_panel", false);
	}

	// 펫 목록 그리기
	private void Init_SetShopPet() {
		// Rebuilds the list: only pets with a nonzero pet_shop entry get a row, and each row sits
		// 174 units below the one before, so the third row (count 2) is at y = -348.
		_egg = GameObject.Find ("10_pet_egg");
		
		// Old rows go first; ClearPet sets _pet_count back to 0, and the loop uses it as the next
		// free row.
		ClearPet();

		for(int i=0; i<MAX_PET; i++)
		{
			if(SaveLoad.instance.pet_shop[i] != 0)
			{
				petObj[_pet_count] = Instantiate(pet_prefabs) as GameObject;
				petObj[_pet_count].transform.parent = GameObject.Find("10_Pet_Grid").transform;
				petObj[_pet_count].transform.localPosition = new Vector3(0, -_pet_count * 174, -0.1f);

				Set_Pet(petObj[_pet_count], i);
				petObj_index[_pet_count] = i;
				if(i == SaveLoad.instance.selectpet)
				{
					select_index = _pet_count;
				}

				_pet_count++;
			}
		}

		// Runs after the loop so select_index points at the saved pet's row. With no pet selected
		// (-1) no row is marked.
		Set_SelectPet (select_index != -1 ? petObj [select_index] : null);
	}

	/// <summary>
	/// Puts the hatch panel in its egg stage: egg and particle visible, result texts and both
	/// confirm buttons hidden. The egg sprite follows HatchType, and any type other than NR, RS or
	/// SSP gets egg_4.
	/// </summary>
	private void Init_PetHatch()
	{
		tk2dSprite		_hatch_sprite = GameObject.Find("10_pet_egg").GetComponent<tk2dSprite>();
		MeshRenderer	_hatch_render = _hatch_sprite.GetComponent<MeshRenderer>();

		tk2dSprite		_particle_sprite = GameObject.Find("10_pet_egg_particle").GetComponent<tk2dSprite>();
		MeshRenderer	_particle_render = _particle_sprite.GetComponent<MeshRenderer>();

		MeshRenderer	_result1_render = GameObject.Find("01_pet_hatch_congraturation").GetComponent<MeshRenderer>();
		MeshRenderer	_result2_render = GameObject.Find("02_pet_hatch_grade").GetComponent<MeshRenderer>();
		MeshRenderer	_result3_render = GameObject.Find("03_pet_hatch_name").GetComponent<MeshRenderer>();
		MeshRenderer	_result4_render = GameObject.Find("04_pet_hatch_item").GetComponent<MeshRenderer>();
		MeshRenderer	_result5_render = GameObject.Find("07_pet_hatch_confirm").GetComponent<MeshRenderer>();
		MeshRenderer	_result6_render = GameObject.Find("07_pet_hatch_use_confirm").GetComponent<MeshRenderer>();
		
		_hatch_render.enabled = true;
		_particle_render.enabled = true;
		
		_result1_render.enabled = false;
		_result2_render.enabled = false;
		_result3_render.enabled = false;
		_result4_render.enabled = false;
		_result5_render.enabled = false;
		_result6_render.enabled = false;
		
		if(HatchType == HATCH_TYPE.PET_NR)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_2");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_2_1");
		}
		else if(HatchType == HATCH_TYPE.PET_RS)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_1");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_1_1");
		}
		else if(HatchType == HATCH_TYPE.PET_SSP)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_3");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_3_1");
		}
		else
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_4");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_4_1");
		}
	}

	// 펫 정보 셋팅
	private void Set_Pet(GameObject _obj, int _index)
	{
		// Fills one row from save data for a pet index; it is used both for new rows and by
		// Update_ShopPet after a level-up. Every child name looked up here must exist in
		// pet_prefabs.
		UISprite			_pet_img = _obj.transform.Find("pet_img").GetComponentInChildren<UISprite>();
		UIButtonMessage		_img_btn = _obj.transform.Find("pet_img").GetComponent<UIButtonMessage>();
		BoxCollider			_img_col = _img_btn.GetComponent<BoxCollider>();
		tk2dTextMesh		_pet_name = _obj.transform.Find("pet_name").GetComponent<tk2dTextMesh>();
		tk2dTextMesh		_pet_level = _obj.transform.Find ("pet_level").GetComponentInChildren<tk2dTextMesh> ();
		tk2dClippedSprite	_pet_progress = _obj.transform.Find ("pet_level").Find("pet_level_progress").FindChild ("pet_level_foreground").GetComponent<tk2dClippedSprite>();
		UIButtonMessage		_pet_levelup = _obj.transform.Find("pet_levelup").GetComponent<UIButtonMessage>();
		tk2dSprite			_pet_grade = _obj.transform.Find("pet_glade").GetComponent<tk2dSprite>();
		UISprite			_pet_state = _obj.transform.Find("pet_state").GetComponentInChildren<UISprite>();
		UIButtonMessage		_state_btn = _obj.transform.Find("pet_state").GetComponent<UIButtonMessage>();
		tk2dTextMesh		_skill_exp = _obj.transform.Find ("pet_text1").FindChild("pet_skill_exp1").GetComponent<tk2dTextMesh>();
		tk2dTextMesh		_skill_value1 = _obj.transform.Find ("pet_text1").FindChild("pet_skill_value1").GetComponent<tk2dTextMesh>();
		tk2dTextMesh		_skill_value2 = _obj.transform.Find ("pet_text2").FindChild("pet_skill_value2").GetComponent<tk2dTextMesh>();
		MeshRenderer		_item_ruby = _obj.transform.Find("pet_state").FindChild("pet_item_ruby").GetComponent<MeshRenderer>();
		MeshRenderer		_item_box = _obj.transform.Find("pet_state").FindChild("pet_item_price").GetComponent<MeshRenderer>();
		tk2dTextMesh		_item_text = _item_box.GetComponent<tk2dTextMesh>();
		UISprite			_buy_box = _obj.transform.Find("pet_buy_box").GetComponent<UISprite>();
		
		int _pet_state_value = SaveLoad.instance.pet_buy[_index];
		int _pet_level_value = SaveLoad.instance.pet_level[_index];
		
		_pet_name.text = _petname[_index] + string.Empty;
		_pet_name.Commit();
		
		_pet_level.text = _pet_level_value + string.Empty;
		_pet_level.Commit();
		
		// From level 10 up there is no next value, so the second value line is hidden by scaling
		// it to zero.
		if(_pet_level_value > 9){
			_obj.transform.Find ("pet_text2").localScale = new Vector3(0,0,0);
		}

		// The bar fill is a tenth per level: level 4 clips to width 0.4, and level 10 fills it.
		_pet_progress.ClipRect = new Rect(0f, 0f, 0.1f * _pet_level_value, 1f);
		
		_pet_grade.spriteId = _pet_grade.GetSpriteIdByName("grade_sm_" + (_petgrade[_index]+1));
		
		_skill_exp.text = _skillexp[_index];
		
		// Stat at the current level and at the next, shown side by side.
		float _value_1 = DataManager.instance.Get_PetStat(_index, _pet_level_value);
		float _value_2 = DataManager.instance.Get_PetStat(_index, _pet_level_value+1);
		
		// Pets 0, 4, 5 and 6 show percentages ("+5%" for a value of 5), pets 8, 11, 12 and 13 show
		// the number with a suffix and no plus sign, and the rest show a plain plus value.
		if(_index == 0 || _index == 4 || _index == 5 || _index == 6)
		{
			_skill_value1.text = "+" +_value_1 + "%";
			_skill_value2.text = "+" +_value_2 + "%";
		}
		else if(_index == 8 || _index == 11 || _index == 12 || _index == 13)
		{
			_skill_value1.text = string.Empty + _value_1 + "초";
			_skill_value2.text = string.Empty + _value_2 + "초";
		}
		else
		{	
			_skill_value1.text = "+"+_value_1;
			_skill_value2.text = "+"+_value_2;
		}
		
		_skill_exp.Commit ();
		_skill_value1.Commit ();
		_skill_value2.Commit ();
		
		//상태
		switch(_pet_state_value)
		{
		// Ownership state from pet_buy: 0 shows the buy box, the empty button and the ruby price;
		// 1 shows the owned box. Other values leave the prefab look.
		case 0:
			_buy_box.spriteName = "window_text box_3";
			_pet_state.spriteName= "but_empty";
			
			// The price text is written only for pets listed in the shop; 10 matches every entry
			// of Set_BuyPet's price table.
			if(SaveLoad.instance.pet_buy[_index] == 0 && SaveLoad.instance.pet_shop[_index] == 1)
			{
				_item_text.text = "10";
				_item_text.Commit ();
			}
			
			_item_ruby.enabled = true;
			_item_box.enabled = true;
			break;
		case 1:
			_buy_box.spriteName = "window_text box_4";
			
			// The selected pet's button is left for Set_SelectPet to mark as "but_use".
			if(BaseGame.select_pet != _index)
				_pet_state.spriteName = "but_select";

			_item_ruby.enabled = false;
			_item_box.enabled = false;
			break;
		}
		
		// Sprite names are 1-based: pet index 0 uses "pet_1".
		_pet_img.spriteName = "pet_"+(_index+1);
		_pet_img.transform.localScale = new Vector3(_petsize_x[_index], _petsize_y[_index], 1f);
		
		_img_col.size = new Vector3(_petsize_x[_index], _petsize_y[_index], 0f);
		_img_btn.target = gameObject;
		// Tapping the image opens the level-up panel by method name: pet index 0 calls
		// "Set_SelPet1_LevelUp".
		_img_btn.functionName = "Set_SelPet" + (_index+1) + "_LevelUp";
		
		// Below level 10 the level-up button is enabled and wired like the image. At max level it
		// is only greyed, and no target or function is assigned here.
		if(_pet_level_value < 10)
		{
			_pet_levelup.GetComponent<UIButton>().enabled = true;
			_pet_levelup.GetComponentInChildren<UISprite>().color = new Color(1,1,1);
			_pet_levelup.target = this.gameObject;
			_pet_levelup.functionName = "Set_SelPet" + (_index+1) + "_LevelUp";
		}
		else
		{
			_pet_levelup.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f);
		}

		_state_btn.target = gameObject;
		// The state button routes to Set_SelPetN and then to Set_SelectPet(int), which buys or
		// selects.
		_state_btn.functionName = "Set_SelPet" + (_index+1);
	}
	
	/// <summary>
	/// Marks the given row "but_use" when the saved selection is among the listed rows, then sets
	/// the previously selected pet's row back to "but_select".
	/// </summary>
	private void Set_SelectPet(GameObject _obj) {
		if(_obj == null) return;

		int _select = SaveLoad.instance.selectpet;
		UISprite _select_state = _obj.transform.Find("pet_state").GetComponentInChildren<UISprite>();
		for(int i=0; i<_pet_count; i++)
		{
			if(petObj_index[i] == _select)
			{
				_select_state.spriteName = "but_use";
			}
		}

		// Skipped when there was no previous pet or the same pet was chosen again, so the row just
		// marked keeps "but_use".
		if(_previndex != -1 && _previndex != _select)
		{
			// The scan covers every slot of petObj_index, not only the first _pet_count, and a
			// matching slot whose row is null ends the method.
			for(int i=0; i<MAX_PET; i++)
			{
				if(_previndex == petObj_index[i])
				{
					if(petObj[i] == null) return;
					
					UISprite _prev_state = petObj[i].transform.Find("pet_state").GetComponentInChildren<UISprite>();
					_prev_state.spriteName = "but_select";
				}
			}
		}
	}
	
	/// <summary>
	/// Each Set_PetHatchN sets HatchType before calling Set_PetHatch, because the switch there and
	/// the later animation steps read the field, not the argument. 1 is SSP, 2 RS, 3 NR, 4 random.
	/// </summary>
	void Set_PetHatch1()
	{
		HatchType = HATCH_TYPE.PET_SSP;
		
		Set_PetHatch(HatchType);
	}
	
	void Set_PetHatch2()
	{
		HatchType = HATCH_TYPE.PET_RS;
		
		Set_PetHatch(HatchType);
	}
	
	void Set_PetHatch3()
	{
		HatchType = HATCH_TYPE.PET_NR;
		
		Set_PetHatch(HatchType);
	}

	void Set_PetHatch4()
	{
		HatchType = HATCH_TYPE.PET_RANDOM;
		
		Set_PetHatch(HatchType);
	}

	void Set_PetHatch(HATCH_TYPE type)
	{
		// 랜덤값 가져오기
		int _hatch = -1;
		// Pays the ruby price for the egg type, then rolls the outcome. New pets are unlocked and
		// saved at once, owned pets under level 10 set bIsUpgrade, and owned pets at level 10 turn
		// into a coin result.
		int _range = -1;
		
		// Band bounds from DataManager: two for the fixed eggs and four for the random egg.
		int[] _rate = DataManager.instance.Get_PetRange();
		int[] _pet_range = DataManager.instance.Get_PetRandomRange();

		// One roll from 0 to 99 picks the band. It is drawn before payment, and a failed payment
		// discards it.
		int i = UnityEngine.Random.Range(0, 100);
		Debug.Log("i = " + i);

		// The egg type, cast to int, indexes the price; if Use_Ruby refuses, only the empty-ruby
		// popup appears.
		if(SaveLoad.instance.Use_Ruby(DataManager.instance.Get_PetPrice((int)type)))
		{
			// Refreshes the top bar after the rubies are spent.
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
			
			switch(HatchType)
			{
			case HATCH_TYPE.PET_NR:
				// A roll inside [_rate[0], _rate[1]) gives the lower tier with range 1, any other
				// roll the upper tier with range 2. For this egg that is pets 0 to 3 or 4 to 6.
				if(i >= _rate[0] && i < _rate[1])
				{
					_range = 1;
					_hatch = UnityEngine.Random.Range(0, 4);
				}
				else
				{
					_range = 2;
					_hatch = UnityEngine.Random.Range(4, 7);
				}
				break;
			case HATCH_TYPE.PET_RS:
				if(i >= _rate[0] && i < _rate[1]){
					_range = 1;
					_hatch = UnityEngine.Random.Range(4, 7);
				}
				else
				{
					_range = 2;
					// Range(8, 11) gives 8, 9 or 10, and 8 becomes 7, so the pet is 7, 9 or 10.
					_hatch = UnityEngine.Random.Range(8, 11);
					if(_hatch == 8) _hatch = 7;
				}
				break;
			case HATCH_TYPE.PET_SSP:
				if(i >= _rate[0] && i < _rate[1])
				{
					_range = 1;
					_hatch = UnityEngine.Random.Range(8, 11);
					if(_hatch == 8) _hatch = 7;
				}
				else
				{
					_range = 2;
					// Range(14, MAX_PET) is Range(14, 15), which can only return 14.
					_hatch = UnityEngine.Random.Range(14, MAX_PET);
				}
				
				break;
			case HATCH_TYPE.PET_RANDOM:
				// The random egg splits the roll into four bands by _pet_range, using the same pet
				// tiers as above with ranges 1, 3, 5 and 6.
				if(i >= _pet_range[0] && i < _pet_range[1])
				{
					_hatch = UnityEngine.Random.Range(0, 4);
					_range = 1;
				}
				else if(i >= _pet_range[1] && i < _pet_range[2])
				{
					_hatch = UnityEngine.Random.Range(4, 7);
					_range = 3;
				}
				else if(i >= _pet_range[2] && i < _pet_range[3])
				{
					_hatch = UnityEngine.Random.Range(8, 11);
					if(_hatch == 8) _hatch = 7;
					_range = 5;
				}
				else
				{
					_hatch = UnityEngine.Random.Range(14, MAX_PET);
					_range = 6;
				}
				break;
			}

			// _hatch stays -1 only when HatchType is outside the four cases.
			if(_hatch == -1)
			{
				Set_PetHatchResult(_hatch, _range);
				return;
			}
			else
			{
				// 신규 펫일 경우
				if(SaveLoad.instance.pet_buy[_hatch] == 0)
				{
					// A new pet is marked owned and listed and saved here, before the animation
					// plays.
					SaveLoad.instance.pet_buy[_hatch] = 1;
					SaveLoad.instance.pet_shop[_hatch] = 1;
					SaveLoad.instance.Save_Data();
	
					Set_PetHatchResult(_hatch, _range);
				}
				else if(SaveLoad.instance.pet_buy[_hatch] == 1)
				{
					// A hatched duplicate that is already at max level gives coins instead. Index
					// -1 marks this coin outcome for Show_Hatch_Item, and _coin_range is passed as its
					// range.
					if(SaveLoad.instance.pet_level[_hatch] >= 10)
					{
						// The coin amount is chosen later by Show_Hatch_Item from HatchType alone;
						// _coin_range is only stored in nHatch_range.
						int _coin_index = 0;
						int _coin_range = 0;
						if(HatchType == HATCH_TYPE.PET_NR || HatchType == HATCH_TYPE.PET_RS || HatchType == HATCH_TYPE.PET_SSP)
						{
							_coin_index = -1;
							_coin_range = 0;
						}
						else if(HatchType == HATCH_TYPE.PET_RANDOM)
						{
							_coin_index = -1;
							int[] _upgrade_range = new int[3] {0, 2, 4};
							// int Range excludes the upper bound, so _coin_range is 0 to 3.
							_coin_range = UnityEngine.Random.Range(_upgrade_range[0], _upgrade_range[2]);
						}

						Set_PetHatchResult(_coin_index, _coin_range);
						return;
					}
					else
					{
						// The result shows this pet, and bIsUpgrade switches the result text and
						// makes closing raise the level. Setting it after the call is early
						// enough, because Show_Hatch_Item runs about 2.5 s later, at the end of
						// the animation chain.
						Set_PetHatchResult(_hatch, _range);
						bIsUpgrade = true;
					}
				}
			}
		}
		else
		{
			// 루비가 부족합니다
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_RUBY);
		}
	}
	
	/// <summary>
	/// Stores the outcome for Show_Hatch_Item and Hide_PetHatchResult_Use, opens the result panel
	/// and starts the shake.
	/// </summary>
	void Set_PetHatchResult(int _index, int _range)
	{
		nHatch_index = _index;
		nHatch_range = _range;
		

		Show_PetHatchResult();
		Egg_Shake_Start();
		
		Debug.Log("_index = " + _index);
	}
	
	/// <summary>
	/// The shake is five 0.3 s RotateTo steps on _egg, to -10, 10, -10, 10 and back to 0 degrees,
	/// each naming the next method in oncomplete on this object; together they last 1.5 s.
	/// </summary>
	void Egg_Shake_Start()
	{
		iTween.RotateTo (_egg, iTween.Hash(
			"z",-10,
			"time", 0.3f,
			"delay",0,
			"easetype",iTween.EaseType.easeInOutBounce,
			"loopType", "none",
			"oncomplete", "Egg_Shake1",
			"oncompletetarget", this.gameObject
			));
	}
	void Egg_Shake1()
	{
		iTween.RotateTo (_egg, iTween.Hash(
			"z", 10,
			"time", 0.3f,
			"delay",0,
			"easetype",iTween.EaseType.easeInOutBounce,
			"loopType", "none",
			"oncomplete", "Egg_Shake2",
			"oncompletetarget", this.gameObject
			));
	}
	void Egg_Shake2()
	{
		iTween.RotateTo (_egg, iTween.Hash(
			"z",-10,
			"time", 0.3f,
			"delay",0,
			"easetype",iTween.EaseType.easeInOutBounce,
			"loopType", "none",
			"oncomplete", "Egg_Shake3",
			"oncompletetarget", this.gameObject
			));
	}
	void Egg_Shake3()
	{
		iTween.RotateTo (_egg, iTween.Hash(
			"z", 10,
			"time", 0.3f,
			"delay",0,
			"easetype",iTween.EaseType.easeInOutBounce,
			"loopType", "none",
			"oncomplete", "Egg_Shake_End",
			"oncompletetarget", this.gameObject
			));
	}
	
	void Egg_Shake_End()
	{
		iTween.RotateTo (_egg, iTween.Hash(
			"z", 0,
			"time", 0.3f,
			"delay",0,
			"easetype",iTween.EaseType.easeInOutBounce,
			"loopType", "none",
			"oncomplete", "Show_Egg_Break",
			"oncompletetarget", this.gameObject
			));
	}
	
	/// <summary>
	/// Swaps in the breaking particle sprite for the egg type, then reveals the result one second
	/// later.
	/// </summary>
	void Show_Egg_Break(){
		tk2dSprite		_hatch_sprite = GameObject.Find("10_pet_egg").GetComponent<tk2dSprite>();
		tk2dSprite		_particle_sprite = GameObject.Find("10_pet_egg_particle").GetComponent<tk2dSprite>();
		
		if(HatchType == HATCH_TYPE.PET_NR)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_2");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_2_2");
		}
		else if(HatchType == HATCH_TYPE.PET_RS)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_1");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_1_2");
		}
		else if(HatchType == HATCH_TYPE.PET_SSP)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_3");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_3_2");
		}
		else if(HatchType == HATCH_TYPE.PET_RANDOM)
		{
			_hatch_sprite.spriteId = _hatch_sprite.GetSpriteIdByName("egg_4");
			_particle_sprite.spriteId = _particle_sprite.GetSpriteIdByName("egg_4_2");
		}
		
		Invoke ("Show_Hatch_Item", 1.0f);
	}
	
	/// <summary>
	/// Hides the egg and shows the outcome: a hatched pet gets its big grade sprite and picture,
	/// and a coin result (-1) pays 1000, 2000 or 3000 gold by egg type, 2000 for the random egg,
	/// then saves.
	/// </summary>
	void Show_Hatch_Item(){
		string _explain = null;

		tk2dSprite		_hatch_sprite = GameObject.Find("10_pet_egg").GetComponent<tk2dSprite>();
		MeshRenderer	_hatch_render = _hatch_sprite.GetComponent<MeshRenderer>();
		
		tk2dSprite		_particle_sprite = GameObject.Find("10_pet_egg_particle").GetComponent<tk2dSprite>();
		MeshRenderer	_particle_render = _particle_sprite.GetComponent<MeshRenderer>();

		MeshRenderer	_result1_render = GameObject.Find("01_pet_hatch_congraturation").GetComponent<MeshRenderer>();
		tk2dSprite	_result4_sprite = GameObject.Find("04_pet_hatch_item").GetComponent<tk2dSprite>();
		
		tk2dSprite		_result2_sprite = GameObject.Find("02_pet_hatch_grade").GetComponent<tk2dSprite>();
		MeshRenderer	_result2_render = _result2_sprite.GetComponent<MeshRenderer>();
		tk2dTextMesh	_pet_explan = GameObject.Find ("06_pet_hatch_explain").GetComponent<tk2dTextMesh>();
		
		_hatch_render.enabled = false;
		_particle_render.enabled = false;
		_result1_render.enabled = true;
		
		if(nHatch_index != -1)
		{
			_result2_render.enabled = true;
			_result2_sprite.spriteId = _result2_sprite.GetSpriteIdByName("grade_big_" + (_petgrade[nHatch_index]+1));
			_result4_sprite.renderer.enabled = true;
			_result4_sprite.spriteId = _result4_sprite.GetSpriteIdByName("pet_" + (nHatch_index+1));
			
			// The text reads bIsUpgrade, which Set_PetHatch sets for an owned pet below level 10.
			if(bIsUpgrade == false)
			{
				_explain = _petname[nHatch_index] + " Pet is hatched.";
			}
			else
			{
				_explain = "Your pet hatched and is leveled up.";
			}
			
			_pet_explan.text = _explain;
			_pet_explan.Commit ();
		}
		else
		{
			_result4_sprite.renderer.enabled = true;
			_result2_render.enabled = false;
			
			if(HatchType == HATCH_TYPE.PET_NR)
			{
				SaveLoad.instance.Plus_Gold(1000);
				_result4_sprite.spriteId = _result4_sprite.GetSpriteIdByName("reward_1");
				_explain = "Received 1000 coins.";
			}
			else if(HatchType == HATCH_TYPE.PET_RS)
			{
				SaveLoad.instance.Plus_Gold(2000);
				_result4_sprite.spriteId = _result4_sprite.GetSpriteIdByName("reward_2");
				_explain = "Received 2000 coins.";
			}
			else if(HatchType == HATCH_TYPE.PET_SSP)				
			{
				SaveLoad.instance.Plus_Gold(3000);
				_result4_sprite.spriteId = _result4_sprite.GetSpriteIdByName("reward_3");
				_explain = "Received 3000 coins.";
			}
			else if(HatchType == HATCH_TYPE.PET_RANDOM)
			{
				SaveLoad.instance.Plus_Gold(2000);
				_result4_sprite.spriteId = _result4_sprite.GetSpriteIdByName("reward_1");
				_explain = "Received 2000 coins.";
			}
			
			SaveLoad.instance.Save_Data();
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
			
			_pet_explan.text = _explain;
			_pet_explan.Commit ();
		}
		
		// Shows the spinning effect and confirm buttons, then rebuilds the list so a new pet or a
		// coin result appears in the rows.
		Set_HatchEffect(true);
		Init_SetShopPet();
	}
	
	/// <summary>
	/// A pet that is not owned opens the buy popup and remembers _buyindex for Set_BuyPet_Yes. An
	/// owned pet becomes the selection in BaseGame and the save, and _previndex keeps the old
	/// selection first so its row can be reverted.
	/// </summary>
	void Set_SelectPet(int _index) {
		int _select = -1;

		_select = _index;
		if(SaveLoad.instance.pet_buy[_select] == 0) 
		{
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
			Show_Popup(PET_TYPE.PET_BUY, _select);
			_buyindex = _select;
		}
		else 
		{
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
			_previndex = SaveLoad.instance.selectpet;

			BaseGame.select_pet = _select;
			SaveLoad.instance.selectpet = _select;
			SaveLoad.instance.Save_Data();

			for(int i=0; i<_pet_count; i++)
			{
				if(petObj_index[i] == BaseGame.select_pet)
				{
					Set_SelectPet(petObj[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Every pet costs 10 rubies here. On success the pet is owned and is auto-selected when
	/// nothing was selected (-1); the data is saved, the list rebuilt and the level-up panel filled
	/// for it.
	/// </summary>
	void Set_BuyPet(int _index){
		int[] _pet_price = new int[MAX_PET] { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };

		if(SaveLoad.instance.Use_Ruby(_pet_price[_index]))
		{
			SaveLoad.instance.pet_buy[_index] = 1;
			if(SaveLoad.instance.selectpet == -1)
			{
				SaveLoad.instance.selectpet = _index;
			}	
			SaveLoad.instance.Save_Data();
			Init_SetShopPet();

			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
			Init_Levelup(_index);
			// 사운드
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
		}
		else
		{
			// 루비가 부족합니다.
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_RUBY);
		}
	}

	private void Set_Popup(PET_TYPE type, int _index)
	{
		// PET_BUY shows the buy sub-panel with a question naming the pet; any other type shows the
		// level-up sub-panel.
		if(type == PET_TYPE.PET_BUY)
		{
			Util.Move_Panel("02_popup_pet_levelup", false);
			Util.Move_Panel("02_popup_pet_buy", true);

			tk2dTextMesh _buy_text = GameObject.Find("02_popup_pet_buytext").GetComponent<tk2dTextMesh>();
			if(_index == 0 || _index == 1 || _index == 3 || _index == 6 || _index == 8 || _index == 10 || _index == 12 || _index == 14)
			{
				_buy_text.text = "Buy " + _petname[_index] + "?";
			}
			else
			{
				_buy_text.text = "Buy " + _petname[_index] + "?";
			}
			_buy_text.Commit ();
		}
		else
		{
			Util.Move_Panel("02_popup_pet_buy", false);
			Util.Move_Panel("02_popup_pet_levelup", true);
		}
	}

	void Set_BuyPet_Yes()
	{
		// _buyindex comes from Set_SelectPet(int) and is cleared once used.
		Set_BuyPet(_buyindex);
		_buyindex = -1;
		Hide_Popup();

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}
	void Set_BuyPet_No()
	{
		_buyindex = -1;
		Hide_Popup();
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
	}

	/// <summary>
	/// Set_SelPetN calls Set_SelectPet(N-1); rows and the level-up panel's buy button call these by
	/// name.
	/// </summary>
	void Set_SelPet1() {
		Set_SelectPet(0);
	}

	void Set_SelPet2() {
		Set_SelectPet(1);
	}

	void Set_SelPet3() {
		Set_SelectPet(2);
	}

	void Set_SelPet4() {
		Set_SelectPet(3);
	}

	void Set_SelPet5() {
		Set_SelectPet(4);
	}

	void Set_SelPet6() {
		Set_SelectPet(5);
	}

	void Set_SelPet7() {
		Set_SelectPet(6);
	}

	void Set_SelPet8() {
		Set_SelectPet(7);
	}

	void Set_SelPet9() {
		Set_SelectPet(8);
	}

	void Set_SelPet10() {
		Set_SelectPet(9);
	}

	void Set_SelPet11() {
		Set_SelectPet(10);
	}
	
	void Set_SelPet12() {
		Set_SelectPet(11);
	}

	void Set_SelPet13() {
		Set_SelectPet(12);
	}

	void Set_SelPet14() {
		Set_SelectPet(13);
	}

	void Set_SelPet15() {
		Set_SelectPet(14);
	}

	// 레벨업 버튼
	void Init_Levelup(int _index)
	{
		// Fills the level-up panel for one pet index. The panel is shared by all pets, so each
		// call sets every element again, scales included.
		string _sprite_name = string.Empty;
		
		tk2dSprite _pet_sprite = GameObject.Find("02_pet_levelup_character").GetComponent<tk2dSprite>();
		tk2dTextMesh _pet_level = GameObject.Find ("0_pet_levelup_value").GetComponent<tk2dTextMesh>();
		tk2dSprite _pet_grade = GameObject.Find ("03_pet_levelup_grade").GetComponent<tk2dSprite>();
		tk2dTextMesh _pet_name = GameObject.Find ("04_pet_levelup_name").GetComponent<tk2dTextMesh>();
		tk2dClippedSprite	_pet_progress = GameObject.Find ("pet_levelup_foreground").GetComponent<tk2dClippedSprite>();
		tk2dTextMesh _effect1 = GameObject.Find ("05_pet_levelup_effect_old").GetComponent<tk2dTextMesh>();
		tk2dTextMesh _skill_old = GameObject.Find ("07_pet_levelup_skill_old").GetComponent<tk2dTextMesh>();
		tk2dTextMesh _skill_new = GameObject.Find ("08_pet_levelup_skill_new").GetComponent<tk2dTextMesh>();
		tk2dSprite _button_sprite = GameObject.Find ("11_pet_levelup_button").GetComponent<tk2dSprite>();
		tk2dButton _button_btn = _button_sprite.GetComponent<tk2dButton>();
		
		_button_sprite.renderer.enabled = true;
		_button_btn.enabled = true;

		MeshRenderer _button_render = GameObject.Find ("11_pet_levelup_price").GetComponent<MeshRenderer>();
		tk2dTextMesh _button_price = GameObject.Find ("11_pet_levelup_price").GetComponent<tk2dTextMesh>();
		_button_render.enabled = true;
		
		_pet_sprite.spriteId = _pet_sprite.GetSpriteIdByName("pet_" + (_index+1));
		_pet_grade.spriteId = _pet_grade.GetSpriteIdByName("grade_sm_" + (_petgrade[_index]+1));
		
		int _buy = SaveLoad.instance.pet_buy[_index];
		int _level = SaveLoad.instance.pet_level[_index];
		
		_pet_name.text = _petname[_index] + string.Empty;
		_pet_name.Commit ();

		_pet_level.text = _level + string.Empty;
		_pet_level.Commit ();

		_pet_progress.ClipRect = new Rect(0f, 0f, 0.1f * _level, 1f);

		_effect1.text = _skillexp[_index];
		
		float _value_1 = DataManager.instance.Get_PetStat(_index, _level);
		float _value_2 = DataManager.instance.Get_PetStat(_index, _level+1);

		if(_index == 0 || _index == 4 || _index == 5 || _index == 6)
		{
			_skill_old.text = "+" +_value_1 + "%";
			_skill_new.text = "+" +_value_2 + "%";
		}
		else if(_index == 8 || _index == 11 || _index == 12 || _index == 13)
		{
			_skill_old.text = string.Empty + _value_1 + "초";
			_skill_new.text = string.Empty + _value_2 + "초";
		}
		else
		{	
			_skill_old.text = "+"+_value_1;
			_skill_new.text = "+"+_value_2;
		}
		
		_effect1.Commit ();
		_skill_old.Commit ();
		_skill_new.Commit ();
		
		// The price column is level-1: a level 1 pet uses column 0, the cost of going to level 2.
		int _levelup_price = DataManager.instance.Get_Pet_Up_Price(_index, _level-1);
		
		switch(_buy)
		{
		// Not owned: the button shows a ruby price of 10 and sends "Set_SelPetN", which leads to
		// Set_SelectPet and the buy popup.
		case 0:
			_sprite_name =  "but_buy_ruby"; 
			_button_sprite.spriteId = _button_sprite.GetSpriteIdByName(_sprite_name);
			_button_price.text = 10 + string.Empty;
			_button_price.Commit();
			_button_btn.messageName = "Set_SelPet" + (_index+1);
			break;
		// Owned: the button sends Set_LevelUp; at level 10 it shows the finished sprite and hides
		// the price.
		case 1:
			_sprite_name = "but_levelup"; 
			if(_level >= 10)
			{
				_sprite_name = "but_upgrade_finish";
				_button_render.enabled = false;
			}
			_button_sprite.spriteId = _button_sprite.GetSpriteIdByName(_sprite_name);
			_button_price.text = _levelup_price + string.Empty;
			_button_price.Commit();
			_button_btn.messageName = "Set_LevelUp";
			break;
		}
		
		// Up, down and pressed states all use the one sprite; UpdateSpriteIds applies the names.
		_button_btn.buttonDownSprite = _sprite_name;
		_button_btn.buttonUpSprite = _sprite_name;
		_button_btn.buttonPressedSprite = _sprite_name;
		_button_btn.UpdateSpriteIds();
		
		Debug.Log("_level = " + _level);
		// The next-level texts are hidden at level 10 and shown again below it, since an earlier
		// pet may have hidden them.
		if(_level > 9)
		{
			GameObject.Find ("08_pet_levelup_skill_new").transform.localScale  = new Vector3(0,0,0);
			GameObject.Find ("06_pet_levelup_effect_new").transform.localScale  = new Vector3(0,0,0);

			GameObject.Find ("01_pet_levelup_text2").transform.localScale  = new Vector3(0,0,0);
		}
		else
		{
			GameObject.Find ("08_pet_levelup_skill_new").transform.localScale  = new Vector3(1,1,1);
			GameObject.Find ("06_pet_levelup_effect_new").transform.localScale  = new Vector3(1,1,1);

			GameObject.Find ("01_pet_levelup_text2").transform.localScale  = new Vector3(1,1,1);
		}

		tk2dTextMesh _label = GameObject.Find("txt_1").GetComponent<tk2dTextMesh>();
		tk2dTextMesh _lebel2 = GameObject.Find("txt_2").GetComponent<tk2dTextMesh>();
		tk2dTextMesh _label3 = GameObject.Find("txt_3").GetComponent<tk2dTextMesh>();

		tk2dSprite _text = GameObject.Find("02_pet_levelup_text").GetComponent<tk2dSprite>();
		_text.spriteId = _text.GetSpriteIdByName("pet_text_" + (_index+1));
	}
	
	/// <summary>
	/// _levelup_index is stored before the guard, so Set_LevelUp acts on this pet. A level above 10
	/// opens nothing.
	/// </summary>
	private void Set_SelectLevelUp(int _index)
	{
		_levelup_index = _index;

		if(SaveLoad.instance.pet_level[_index] > 10) return;

		Init_Levelup(_index);
		Show_LevelUp();
	}
	
	/// <summary>
	/// Set_SelPetN_LevelUp opens the panel for pet N-1; row image and level-up buttons call these
	/// by name.
	/// </summary>
	private void Set_SelPet1_LevelUp() {
		Set_SelectLevelUp(0);
	}
	private void Set_SelPet2_LevelUp() {
		Set_SelectLevelUp(1);
	}
	private void Set_SelPet3_LevelUp() {
		Set_SelectLevelUp(2);
	}
	private void Set_SelPet4_LevelUp() {
		Set_SelectLevelUp(3);
	}
	private void Set_SelPet5_LevelUp() {
		Set_SelectLevelUp(4);
	}
	private void Set_SelPet6_LevelUp() {
		Set_SelectLevelUp(5);
	}
	private void Set_SelPet7_LevelUp() {
		Set_SelectLevelUp(6);
	}
	private void Set_SelPet8_LevelUp() {
		Set_SelectLevelUp(7);
	}
	private void Set_SelPet9_LevelUp() {
		Set_SelectLevelUp(8);
	}
	private void Set_SelPet10_LevelUp() {
		Set_SelectLevelUp(9);
	}
	private void Set_SelPet11_LevelUp() {
		Set_SelectLevelUp(10);
	}
	private void Set_SelPet12_LevelUp() {
		Set_SelectLevelUp(11);
	}
	private void Set_SelPet13_LevelUp() {
		Set_SelectLevelUp(12);
	}
	private void Set_SelPet14_LevelUp() {
		Set_SelectLevelUp(13);
	}
	private void Set_SelPet15_LevelUp() {
		Set_SelectLevelUp(14);
	}
	
	/// <summary>
	/// Coroutine that pays gold for the pet in _levelup_index, using the same level-1 price column
	/// as Init_Levelup. At level 10 or above nothing happens.
	/// </summary>
	IEnumerator Set_LevelUp()
	{
		int _level = SaveLoad.instance.pet_level[_levelup_index];
		int petLevelUpPrice = DataManager.instance.Get_Pet_Up_Price(_levelup_index, _level-1);
		
		Debug.Log("pet_cost = " + petLevelUpPrice);
		
		if(_level < 10)
		{			
			// Gold exactly equal to the price is enough.
			if(SaveLoad.instance.Load_Gold() >= petLevelUpPrice)
			{
				// A pet not yet owned is bought with the gold price and becomes the selection.
				if(SaveLoad.instance.pet_buy[_levelup_index] == 0)
				{
					SaveLoad.instance.Save_Gold(SaveLoad.instance.Load_Gold() - petLevelUpPrice);
					SaveLoad.instance.pet_buy[_levelup_index] = 1;
					
					// 펫 자동 선택
					BaseGame.select_pet = _levelup_index;
					SaveLoad.instance.selectpet = _levelup_index;
				}
				else
				{
					// An owned pet pays, gains one level and is saved; the row and panel are then
					// redrawn, and the popup stays for 0.75 s before it closes.
					SaveLoad.instance.Save_Gold(SaveLoad.instance.Load_Gold() - petLevelUpPrice);
					SaveLoad.instance.pet_level[_levelup_index] = _level + 1;
					SaveLoad.instance.Save_Data();
					GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");

					// 레벨업
					Update_ShopPet();
					Show_Popup(PET_TYPE.PET_LEVELUP, _levelup_index);
					yield return new WaitForSeconds(0.75f);
					Hide_Popup();

					BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_LEVELUP);
				}
			}
			else
			{
				// Not Enough Coins
				GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_GOLD);
			}
		}
	}

	// 펫 상점 업데이트
	private void Update_ShopPet()
	{
		// Redraws only the row showing _levelup_index instead of rebuilding the list, then
		// refreshes the panel with the new level.
		for(int i=0; i<_pet_count; i++)
		{
			if(petObj_index[i] == _levelup_index)
			{
				Set_Pet(petObj[i], _levelup_index);
			}
		}
		Init_Levelup(_levelup_index);
	}

	// 펫 리스트 초기화
	private void ClearPet()
	{
		// DestroyImmediate removes the rows at once, not at the end of the frame, so they are gone
		// before the new rows are added under the same grid.
		for(int i=0; i<_pet_count; i++)
		{
			if(petObj[i] != null)
			{
				DestroyImmediate(petObj[i]);
			}
		}
		_pet_count = 0;
	}

	/// <summary>
	/// True shows the effect, text and both confirm buttons and spins the effect 180 degrees every
	/// 2 s in a loop. False hides them, stops the tween and resets the rotation.
	/// </summary>
	private void Set_HatchEffect(bool _isView)
	{
		GameObject _effect_go = GameObject.Find("05_pet_hatch_effect");
		MeshRenderer _effect = _effect_go.GetComponent<MeshRenderer>();
		MeshRenderer _explain = GameObject.Find("06_pet_hatch_explain").GetComponent<MeshRenderer>();
		MeshRenderer _button1 = GameObject.Find("07_pet_hatch_confirm").GetComponent<MeshRenderer>();
		MeshRenderer _button2 = GameObject.Find("07_pet_hatch_use_confirm").GetComponent<MeshRenderer>();

		tk2dButton _mybutton1 = _button1.GetComponent<tk2dButton>();
		tk2dButton _mybutton2 = _button2.GetComponent<tk2dButton>();
		
		if(_isView)
		{
			_effect.enabled = true;
			_explain.enabled = true;
			_button1.enabled = true;
			_mybutton1.enabled = true;
			_button2.enabled = true;
			_mybutton2.enabled = true;

			iTween.RotateTo(_effect_go, iTween.Hash("z", 180, "time", 2, "easeType", "linear", "looptype", "loop"));
		}
		else
		{
			_explain.enabled = false;
			_effect.enabled = false;
			_button1.enabled = false;
			_mybutton1.enabled = false;
			_button2.enabled = false;
			_mybutton2.enabled = false;

			iTween.Stop(_effect_go);
			_effect_go.transform.localRotation = Quaternion.Euler(0, 0, 0);

			// A pending upgrade is applied on close: the hatched pet gains a level, is saved and
			// gets its level-up panel. bIsUpgrade stays set until Hide_LevelUp rebuilds the list.
			if(bIsUpgrade)
			{
				SaveLoad.instance.pet_level[nHatch_index]++;
				SaveLoad.instance.Save_Data();					

				Show_LevelUp();
				Set_SelectLevelUp(nHatch_index);

			}			
		}
	}
}
