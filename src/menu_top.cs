/*
 * Fills the top bar with gold, ruby, level and level progress from SaveLoad, and routes its two
 * currency buttons to a target. levelup opens the event connection if needed, sends the current
 * level, and closes the connection when the send callback arrives.
 */
using UnityEngine;

public class menu_top : MonoBehaviour {

	void Show_Top()
	{
		Util.Move_Panel( gameObject.name ,true);	
		Init_SetTop();
		
	}
	void levelup() {
		if (!EventObj.Instance.IsConnected())
		{
			// The callback is set before Connect so that onConnect runs once the connection is
			// made.
			EventObj.Instance.onConnect = new EventObj.delegateConnect(onConnect);
			EventObj.Instance.Connect();
		} else {
			onConnect();
		}
	}

	void onConnect()
	{
		Debug.Log("id:"+SaveLoad.instance.userId + "  level:" + (SaveLoad.instance.level+1));
		EventObj.Instance.onSendLevelUp = new EventObj.delegateSendLevelUp(onSendLevelUp);
		EventObj.Instance.mSocket.SendLevelUP( SaveLoad.instance.level );
	}
	void onSendLevelUp(int ret) {
		EventObj.Instance.Close();
	}
	public void onLevelUp(int yn) {
	}
	public void SetTarget(GameObject target) {
		GameObject tObj =  GameObject.Find("00_top_ruby_button");
		tObj.GetComponent<tk2dButton>().targetObject = target;
		tObj.GetComponent<tk2dButton>().messageName = "Set_Ruby";
		
		tObj =  GameObject.Find("01_top_gold_button");
		tObj.GetComponent<tk2dButton>().targetObject = target;
		tObj.GetComponent<tk2dButton>().messageName = "Set_Gold";
		
	}
	public void Init_SetTop(){
		tk2dTextMesh goldText  = GameObject.Find("01_top_gold_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh rubyText  = GameObject.Find("01_top_ruby_text").GetComponent<tk2dTextMesh>();
		// The "#,#" format turns 0 into an empty string, hence the "0" fallback below.
		goldText.text = SaveLoad.instance.Load_Gold().ToString("#,#") + "";
		
		if(SaveLoad.instance.Load_Gold() == 0) goldText.text = "0";
		
		goldText.Commit();
		
		rubyText.text = SaveLoad.instance.Load_Ruby().ToString("#,#") + "";
		
		if(SaveLoad.instance.Load_Ruby() == 0) rubyText.text = "0";
		
		rubyText.Commit();
		
		//레벨 % 계산
		int percent = 0;
		
		// The guard skips the division when no progress is stored. Integer math truncates, so 30
		// out of 120 gives 25, and the gauge reads 0.25 with the label "25%".
		if( SaveLoad.instance.level_value > 0 )
			percent = (SaveLoad.instance.level_value * 100)/ Util.Check_MaxStetLv( SaveLoad.instance.level );
		
		UISlider gauge = GameObject.Find("02_top_gauge").GetComponent<UISlider>();
		gauge.sliderValue = percent / 100f;
		
		tk2dTextMesh oText  = GameObject.Find("01_top_level_text").GetComponent<tk2dTextMesh>();
		oText.text = SaveLoad.instance.level + "";
		oText.Commit();
		
		oText  = GameObject.Find("01_top_level_value").GetComponent<tk2dTextMesh>();
		oText.text = percent + "%";
		oText.Commit();

		// Snaps the bar to x and y of 0 while keeping its depth.
		this.gameObject.transform.localPosition = new Vector3(0,0,this.gameObject.transform.localPosition.z);
	
	}

	private void Hide_Top(){
		Util.Move_Panel( gameObject.name , false);
	}
}
