/*
 * Runs the ruby shop panel. Five button handlers pick an index into _price, Set_BuyRuby shows a
 * confirm popup, and the yes handler either sends the index to nativeManager on Android or grants
 * at once on other platforms. BuyRuby_Complete grants treasure and rubies through SaveLoad and
 * refreshes the UI. It then reports the purchase through EventObj, connecting first if needed, and
 * the connection is closed when the buy result comes back. m_selectruby carries the choice from
 * the button press through to the grant and the server report.
 */
using UnityEngine;

public class shop_ruby : MonoBehaviour {
	private GameObject mGameController;
	public GameObject confirmWindow;
	
	int m_selectruby=0;
	/// <summary>
	/// Indexed by m_selectruby (0 to 4). Each value is both the count shown in the popup and the
	/// number of rubies granted.
	/// </summary>
	int [] _price={20,55,120,400,750};
	// Use this for initialization
	void Start () 
	{
	}

	public void Init()
	{
		mGameController = GameObject.FindGameObjectWithTag("GameController");
		
		GameObject _ruby_Tween = GameObject.Find("loading_bar");
		// Spins the loading bar 360 degrees each second and keeps looping.
		iTween.RotateAdd(_ruby_Tween, iTween.Hash("z", 360, "time", 1,"easeType","linear","looptype","loop"));
	}

	// 루비 메뉴 닫기 버튼
	public void SetTarget(GameObject target)
	{		
		GameObject ruby_close_btn = GameObject.Find("03_ruby_close");		
		// tk2dButton sends messageName to targetObject when clicked, so the close button calls
		// Set_MainMenu on the given object.
		ruby_close_btn.GetComponent<tk2dButton>().targetObject = target;
		ruby_close_btn.GetComponent<tk2dButton>().messageName = "Set_MainMenu";
	}
	
	// 루비 보유 메뉴 show Ruby
	void Show_Ruby()
	{
		Debug.Log("show");
		
		Util.Move_Panel( "005_Ruby_Panel", true);
	}
	// 루비 보유 메뉴 hide Ruby
	void Hide_Ruby()
	{
		Debug.Log("Hide");
		Util.Move_Panel( "005_Ruby_Panel", false);
	}
	// 루비 버튼 
	void Set_BuyRuby1()
	{
		Set_BuyRuby(0);
	}
	// 루비 버튼 
	void Set_BuyRuby2()
	{
		Set_BuyRuby(1);
	}
	
	// 루비 버튼 
	void Set_BuyRuby3()
	{
		Set_BuyRuby(2);
	}
	
	// 루비 버튼 
	void Set_BuyRuby4()
	{
		Set_BuyRuby(3);
	}
	
	// 루비 버튼 
	void Set_BuyRuby5()
	{
		Set_BuyRuby(4);
	}
	
	void Set_BuyRuby(int _index)
	{
		m_selectruby = _index;
		
		Util.Move_Panel( "100_buyruby_panel", true );
		
		tk2dTextMesh  _text_obj = ( GameObject.Find("05_popup_buytext") ).GetComponent<tk2dTextMesh>();
		// The #,# format adds group separators; index 3, for example, reads "Buy 400 Rubies?".
		_text_obj.text = "Buy "+_price[_index].ToString("#,#")+" Rubies?";
		_text_obj.Commit();
		
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	
	// 루비 구매 예 팝업 메뉴 
	void Set_BuyRuby_Yes()
	{
		Debug.Log("Set_BuyRuby_Yes");
		
		// Android 플랫폼인 경우 인앱 결제 API 확인 후 
		if(Application.platform == RuntimePlatform.Android)
		{
			// On Android nothing is granted here. The window stays hidden until BuyRuby_Complete,
			// BuyRuby_Failed or BuyRuby_Cancel runs, and each of them reactivates it.
			confirmWindow.SetActive(false);
			GameObject.Find("nativeManager").SendMessage("buyItem", m_selectruby, SendMessageOptions.DontRequireReceiver);
		}
		else 
		{
			BuyRuby_Complete();
		}
	}

	public void BuyRuby_Complete()
	{		
		int _getted_treature = 0;
		
		// The treasure bonus for indexes 0 to 4 is 10, 50, 100, 300 and 500; any other index gives
		// 0. Index 2, for example, grants 100 treasure and 120 rubies.
		if( m_selectruby == 0 ) {
			_getted_treature = 10;
		} else if( m_selectruby == 1 ) {
			_getted_treature = 50;
		} else if( m_selectruby == 2 ) {
			_getted_treature = 100;
		} else if( m_selectruby == 3 ) {
			_getted_treature = 300;
		} else if( m_selectruby == 4 ) {
			_getted_treature = 500;
		}
		SaveLoad.instance.Plus_Treasure( _getted_treature );
		
		Util.Move_Panel( "100_buyruby_panel", false);
		confirmWindow.SetActive(true);

		SaveLoad.instance.Plus_Ruby( _price[m_selectruby] );
		GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
		GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup",POPUP_TYPE.SUCCESS_RUBY );
		
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
		
		// Assigning onConnect replaces any handler another caller has set on the shared EventObj.
		if( !EventObj.Instance.IsConnected() ) {
			EventObj.Instance.onConnect = onConnect;
			EventObj.Instance.Connect();
		} else {
			onConnect();
		}	
	}
	
	void onConnect()
	{
		EventObj.Instance.onBuyItem = onBuyItem;
		// The server receives the pack index offset by 1000, so index 2 is sent as 1002.
		EventObj.Instance.mSocket.SendBuyItem( m_selectruby + 1000 );
	}
	
	void onBuyItem(int ret)
	{
		// The returned value is not checked; the reply only closes the connection.
		EventObj.Instance.Close();
	}
	
	// 루비 구매 실패 팝업 메뉴 
	public void BuyRuby_Failed()
	{
		Util.Move_Panel( "100_buyruby_panel", false);
		confirmWindow.SetActive(true);
		GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
		GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.FAILED_RUBY);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}
	// 루비 구매 취소 팝업 메뉴 
	public void BuyRuby_Cancel()
	{
		Util.Move_Panel( "100_buyruby_panel", false);
		confirmWindow.SetActive(true);
		GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
		
		GameObject.FindGameObjectWithTag("POPUP_INFO").SendMessage("Show_Popup", POPUP_TYPE.CANCEL_RUBY);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);
	}
	
	// 루비 버튼 
	void Set_BuyRuby_No()
	{
		Util.Move_Panel( "100_buyruby_panel", false);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
	}
	
	void Set_RalratiaCpi()
	{
	}
}
