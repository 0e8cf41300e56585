/*
 * Offers five ruby packs: a pack button stores its index and opens a confirmation popup showing
 * the amount, and the yes answer adds that amount with Plus_Ruby, refreshes the top panel and
 * shows the success popup.
 */
using UnityEngine;

public class shop_gift : MonoBehaviour {

	private int m_selectruby;

	/// <summary>
	/// Ruby amount per pack, indexed 0 to 4 by the Set_BuyRubyN handlers.
	/// </summary>
	private int[] _price = new int[] {
		10
		, 55
		, 120
		, 400
		, 750
	};

	private void Show_Ruby () 
	{
		Util.Move_Panel("003_Gift_Panel", true);
	}

	private void Hide_Ruby () 
	{
		Util.Move_Panel("003_Gift_Panel", false);
	}

	private void Set_BuyRuby1 () 
	{
		Set_BuyRuby(0);
	}

	private void Set_BuyRuby2 () 
	{
		Set_BuyRuby(1);
	}

	private void Set_BuyRuby3 () 
	{
		Set_BuyRuby(2);
	}

	private void Set_BuyRuby4 () 
	{
		Set_BuyRuby(3);
	}

	private void Set_BuyRuby5 () 
	{
		Set_BuyRuby(4);
	}

	private void Set_BuyRuby (int _index) 
	{
		m_selectruby = _index;
		
		Util.Move_Panel("100_buygift_panel", true);
		
		tk2dTextMesh _buytext = GameObject.Find("03_popup_buytext").GetComponent<tk2dTextMesh>();
		// "#,#" adds group separators, so a value of 1000 would show as 1,000.
		_buytext.text = _price[_index].ToString("#,#") + " 루비를 구매하시겠습니까?";
		_buytext.Commit();

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}

	private void Set_BuyRuby_Yes () 
	{
		Util.Move_Panel("100_buygift_panel", false);
		
		// Uses the index stored by Set_BuyRuby when the popup opened.
		SaveLoad.instance.Plus_Ruby(_price[m_selectruby]);

		GameObject.Find("100_Top_Panel").SendMessage("Init_SetTop");

		GameObject.Find("011_Popup_Panel").SendMessage("Show_Popup", POPUP_TYPE.SUCCESS_RUBY);

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}

	private void Set_BuyRuby_No () 
	{
		Util.Move_Panel("100_buygift_panel", false);

		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
}
