/*
 * Handles first-run nickname entry and user registration. Each frame, the label's length and the
 * network alert's position decide whether the confirm button calls Set_InputId. That call stores
 * the nickname and a random 15-digit udid in SaveLoad, then connects through EventObj, or uses the
 * open connection, and sends the registration. onRegistUser stores the returned id, closes the
 * socket, saves and destroys this object. setCountryCode packs a two-letter code into an int for
 * SaveLoad.
 */
using UnityEngine;

public class gameIdInput : MonoBehaviour {
	private UILabel inputid;
	private int leng;
	private tk2dSprite btnSprite;
	private tk2dButton btn;
	private string savedStr = string.Empty;
	private GameObject connectBox;

	void Start () {
		inputid = GameObject.Find("LABEL_TEST").GetComponent<UILabel>();
		btnSprite = GameObject.Find("input_confirm").GetComponent<tk2dSprite>();
		btn = GameObject.Find("input_confirm").GetComponent<tk2dButton>();
		// checkId reads connectBox's local x every frame, so all four lookups in Start must
		// succeed before the first Update.
		connectBox = GameObject.Find("network_alert").GetComponent<_networkConnect>().connectObj;
		GameObject.Find("nativeManager").SendMessage("getUDID");
	}
	
	void Update () {
		leng = inputid.text.Length;
		checkId();
		checkString();
	}
	void onSubmit(string str)
	{
		inputid.text = str;
	}

	void checkString()
	{
	}
	void checkId() {
		// Confirm is enabled only for 3 to 9 characters and while the network alert is not shown
		// (it shows at x = 0); otherwise the button sends to an empty handler.
		if(leng >2 && leng <= 9 && connectBox.transform.localPosition.x != 0) {
			btnSprite.color = new Color(1,1,1);
			btn.messageName = "Set_InputId";
		} else {
			btnSprite.color = new Color(0.5f,0.5f,0.5f);
			btn.messageName = "nameToshort";
		}
	}

	void nameToshort()
	{
	}

	void Set_InputId() {
		// Disabling the button at once prevents a second registration while the first is pending;
		// checkId keeps it disabled while the network alert shows, and retries go through the alert.
		btnSprite.color = new Color(0.5f,0.5f,0.5f);
		btn.messageName = "nameToshort";

		SaveLoad.instance.nickname = inputid.text;
		Debug.Log("set input = " + inputid.text);
		string udid = string.Empty;
		// Random.Range with int arguments excludes its upper bound, so each of the 15 passes
		// appends one digit from 0 to 9.
		for (int i=0; i<15; i++) {
			udid += Random.Range(0,10);
		}
		setUDID2(udid);

	}

	void setUDID(string id)
	{
	}

	void setUDID2(string id)
	{
		SaveLoad.instance.udid = id;		
		Debug.Log("UDID : " + id);
		checkValues();
	}
	
	void setCountryCode(string countryCode)
	{
		Debug.Log("countryCode = " + countryCode);
		// Shorter codes are replaced by "aa", so the conversion below always receives at least two
		// characters.
		if(countryCode.Length < 2) {
			countryCode = "aa";
		}
		
		int cCode = get2StringTo10Int(countryCode);
		Debug.Log("int code = " + cCode);
		
		string code = get10IntTo2String(cCode);
		Debug.Log("str code = " + code);
		
		SaveLoad.instance.countryCode = cCode;
	}
	

	void checkValues() {
		int checkNum = 0;
		// checkNum only feeds the log; sendLoginData runs whatever its value.
		if (SaveLoad.instance.udid != "000") {
			checkNum ++;
		}
		if(SaveLoad.instance.countryCode != 0) {
			checkNum ++;
		}
		
		Debug.Log("checkNum == "+checkNum);
		
		
		// 서버 데이터 보내기
		sendLoginData();
	}
	
	
	void sendLoginData()
	{
		GameObject.Find("network_alert").SendMessage("viewConnect",1, SendMessageOptions.DontRequireReceiver);
		if(!EventObj.Instance.IsConnected())
		{
			// The callback is set before Connect so EventObj can call onConnect after connecting;
			// an already open connection calls it directly.
			EventObj.Instance.onConnect = onConnect;
			EventObj.Instance.Connect();
		}
		else
		{
			onConnect();
		}
	}

	void onConnect() {
		EventObj.Instance.onRegistUser = onRegistUser;
		
		EventObj.Instance.mSocket.SendRegistUser(SaveLoad.instance.countryCode, SaveLoad.instance.udid, SaveLoad.instance.nickname);
	}
	
	void onRegistUser(EventObj.tagRegistUser user) {
		GameObject.Find("network_alert").SendMessage("hideConnect",null, SendMessageOptions.DontRequireReceiver);
		long id = System.Convert.ToInt64(user.id);
		
		SaveLoad.instance.userId = user.id;
		
		// The socket is closed and the data saved before Destroy removes this input object.
		EventObj.Instance.mSocket.Close();
		
		SaveLoad.instance.Save_Data();
		
		Debug.Log("userId = " + user.id);
		Destroy(gameObject);
	}
	
	int get2StringTo10Int(string str)
	{
		
		// UTF-16 gives two bytes per character, so "aa" yields the bytes 61 00 61 00 in hex, and
		// the 32 concatenated bits read as 1627414784.
		byte[] bytes=System.Text.Encoding.Unicode.GetBytes(str);
		string strBinary="";
		foreach(byte b in bytes)
		{
			string strByte=System.Convert.ToString(b,2);
			strBinary+=strByte.PadLeft(8,'0');
		}
		int value=System.Convert.ToInt32(strBinary,2);
		string strDecimal=System.Convert.ToString(value,10);
		
		return System.Convert.ToInt32(strDecimal,10);
	}
	
	string get10IntTo2String(int num)
	{
		
		string strBinary= System.Convert.ToString(num,2).PadLeft(8,'0');
		// A 31-bit string, such as the one for 1627414784, gets a leading 0 to reach 32 bits,
		// which split into four bytes and decode back to "aa".
		if(strBinary.Length%2==1)
		{
			
			strBinary="0"+strBinary;
		}
		
		int count=strBinary.Length/8;
		byte[] btResult=new byte[count]; 
		for(int j=0;j<count;j++)
		{
			
			string strByte=strBinary.Substring(j*8,8);
			btResult[j]=(byte)System.Convert.ToInt32(strByte,2);
		}
		
		return System.Text.Encoding.Unicode.GetString(btResult);
	}
}
