/*
 * Sells paddle bundles for rubies through a confirmation panel. A tier handler stores its index
 * and shows the panel with that tier's amount. Set_BuyPad_Yes then charges the matching ruby
 * price, and if the charge succeeds it grants paddles plus bonus treasure and refreshes the item
 * table. Init must run before Hide_Pad, which uses the controller it finds.
 */
using UnityEngine;

public class shop_pad : MonoBehaviour {
	GameObject mGameController;
	int m_selectpad;
	/// <summary>
	/// Read alongside _priceruby by the same index, so tier 2 grants 120 for 24 rubies.
	/// </summary>
	int[] _pricepad = {10,55,120,400,750};
	int[] _priceruby = { 5, 11, 24, 65, 150 };

	public void Init() {
		mGameController = GameObject.FindGameObjectWithTag( "GameController" );	
	}

	public void Show_Pad(){
		Util.Move_Panel (this.gameObject.name, true);
	}

	void Hide_Pad() {
		BaseGame.sound.Play_OneShot( CM_SOUND.SOUND_ITEMSELECT );
		mGameController.SendMessage( "ChangeMode", new ChangeModeOption( ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU ) );
	}

	void Set_BuPad1(){
		Set_BuyPad (0);
	}

	void Set_BuPad2(){
		Set_BuyPad (1);
	}

	void Set_BuPad3(){
		Set_BuyPad (2);
	}

	void Set_BuPad4(){
		Set_BuyPad (3);
	}

	void Set_BuPad5(){
		Set_BuyPad (4);
	}

	void Set_BuyPad(int _index){
		// Kept for Set_BuyPad_Yes, which uses it to pick prices and bonus.
		m_selectpad = _index;
		Util.Move_Panel ("100_buypad_panel", true);
		tk2dTextMesh mPopText = GameObject.Find ("07_popup_buytext").GetComponent<tk2dTextMesh>();
		mPopText.text = "Buy "+_pricepad[_index].ToString("#,#")+" Bricks?";
		mPopText.Commit ();
		BaseGame.sound.Play_OneShot( CM_SOUND.SOUND_ITEMSELECT );
	}

	void Set_BuyPad_Yes(){
		Util.Move_Panel ("100_buypad_panel", false);
		// Rewards are granted only when Use_Ruby returns true; otherwise the empty-ruby popup
		// shows.
		if (SaveLoad.instance.Use_Ruby (_priceruby[m_selectpad])) {
			int _bonustreasure =0;
			// Bonus treasure per tier, for example index 3 adds 165.
			if(m_selectpad==0){
				_bonustreasure =17;
			}else if(m_selectpad==1){
				_bonustreasure = 33;
			}else if(m_selectpad==2){
				_bonustreasure =66;
			}else if(m_selectpad==3){
				_bonustreasure =165;
			}else if(m_selectpad==4){
				_bonustreasure =330;
			}
			SaveLoad.instance.Plus_Treasure(_bonustreasure);
			SaveLoad.instance.Plus_Paddle(_pricepad[m_selectpad],true);
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup",POPUP_TYPE.SUCCESS_PAD);
			BaseGame.sound.Play_OneShot( CM_SOUND.SOUND_ITEMBUY );
		} else {
			GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup",POPUP_TYPE.EMPTY_RUBY);
		}
	}

	void Set_BuyPad_No(){
		Util.Move_Panel ("100_buypad_panel", false);
		BaseGame.sound.Play_OneShot( CM_SOUND.SOUND_ITEMSELECT );
	}

	void Goto_ShopRuby(){
		GameObject.Find ("005_Ruby_Panel").SendMessage("Show_Ruby");
	}

}
