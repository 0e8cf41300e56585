/*
 * Sells coins for rubies in five packs. A pack button stores its index in m_selectgold and opens a
 * confirmation popup. The yes answer spends the matching ruby price and, on success, adds treasure
 * points and the coins, then refreshes the top panel. Init must run before a purchase because the
 * yes answer messages the game controller it finds.
 */
using UnityEngine;

public class shop_gold : MonoBehaviour {
	private GameObject mGameController;
	private int m_selectgold;

	/// <summary>
	/// Coin amount and ruby price share an index: pack 2 gives 120,000 coins for 120 rubies.
	/// </summary>
	private int[] _pricegold = new int[] {
		10000
		, 55000
		, 120000
		, 400000
		, 750000
	};

	private int[] _priceruby = new int[] {
		10
		, 55
		, 120
		, 400
		, 750
	};

	// Use this for initialization
	void Start () 
	{
	}
	
	public void Init () 
	{
		mGameController = GameObject.FindGameObjectWithTag("GameController");
	}

	/// <summary>
	/// Routes the close button's Set_MainMenu message to the given object.
	/// </summary>
	public void SetTarget (GameObject target) 
	{
		GameObject.Find("03_gold_close").GetComponent<tk2dButton>().targetObject = target;
		GameObject.Find("03_gold_close").GetComponent<tk2dButton>().messageName = "Set_MainMenu";
	}
	
	private void Show_Gold () 
	{
		Util.Move_Panel("006_Gold_Panel", true);
	}

	private void Hide_Gold () 
	{
		Util.Move_Panel("006_Gold_Panel", false);
	}

	private void Set_BuGold1 () 
	{
		Set_BuyGold(0);
	}

	private void Set_BuGold2 () 
	{
		Set_BuyGold(1);
	}

	private void Set_BuGold3 () 
	{
		Set_BuyGold(2);
	}

	private void Set_BuGold4 () 
	{
		Set_BuyGold(3);
	}

	private void Set_BuGold5 () 
	{
		Set_BuyGold(4);
	}

	private void Set_BuyGold (int _index) 
	{
		m_selectgold = _index;

		Util.Move_Panel("100_buygold_panel", true);

		tk2dTextMesh _buytext = GameObject.Find("06_popup_buytext").GetComponent<tk2dTextMesh>();
		// "#,#" groups digits, so 10000 shows as 10,000 with the current culture's separator.
		_buytext.text = "Buy " + _pricegold[_index].ToString("#,#") + " Coins?";
		_buytext.Commit();

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	
	private void Set_BuyGold_Yes () 
	{
		Util.Move_Panel("100_buygold_panel", false);

		// The popup closes before payment, so a failed payment leaves only the empty-ruby popup on
		// screen.
		if (SaveLoad.instance.Use_Ruby(_priceruby[m_selectgold]))
		{
			SaveLoad.instance.Plus_Treasure(10);
			mGameController.SendMessage("Update_TreasurePoint");
			SaveLoad.instance.Plus_Gold(_pricegold[m_selectgold]);
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.SUCCESS_GOLD);

			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
		}
		else 
		{
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.EMPTY_RUBY);
		}
	}

	private void Set_BuyGold_No () 
	{
		Util.Move_Panel("100_buygold_panel", false);

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
}
