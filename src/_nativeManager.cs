/*
 * Bridges the game and Android. getUDID and buyItem call methods by name on the current Unity
 * activity, and only when running on Android. setCountryCode and the purchase callbacks take a
 * string and pass the event on by SendMessage to panels found by tag. FindWithTag finds only
 * active objects, so the ID input panel or ruby panel must be active when a callback arrives.
 */
using UnityEngine;

public class _nativeManager : MonoBehaviour {
	private AndroidJavaClass android;
	
	private void debugLog(string txt){
		Debug.Log("native get Method : " + txt);
	}
	
	// Use this for initialization
	void Start () {
		android = new AndroidJavaClass("com.lormelin.brickfree.MainActivity");
	}
		
	private void getUDID() {
		Debug.Log("AndroidJavaObject.call 1");
		
		if(Application.platform==RuntimePlatform.Android ) {
			Debug.Log("AndroidJavaObject.call : getUdid  1");
			// The using blocks dispose the JNI references as soon as the call returns.
			using(AndroidJavaClass _unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using(AndroidJavaObject _activity = _unity.GetStatic<AndroidJavaObject>("currentActivity")){
 					_activity.Call("getUdid");
				}
			}
		}
	}
	
	private void buyItem(int num) {
		Debug.Log("buy item : " + num);
		if(Application.platform==RuntimePlatform.Android ) {
			using(AndroidJavaClass _unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using(AndroidJavaObject _activity = _unity.GetStatic<AndroidJavaObject>("currentActivity")){
 					// The item number is passed as the Java method's single argument.
 					_activity.Call("buyItem", num);
				}
			}
		}
	}
	
	
    void setUdid(string id) {
	}
	
	void setCountryCode(string code) {
		GameObject.FindWithTag("ID_INPUT_PANEL").SendMessage("setCountryCode",code, SendMessageOptions.DontRequireReceiver);
	}
	
	public void onPuchasesError(string str) {
    	Debug.Log("onPuchasesError");
		GameObject.FindWithTag("RUBY_PANEL").SendMessage("BuyRuby_Failed");
    }
    public void onPuchasesCancel(string str) {
    	Debug.Log("onPuchasesCancel");
    	GameObject.FindWithTag("RUBY_PANEL").SendMessage("BuyRuby_Cancel");
    }
    public void onPuchasesComplete(string str) {
    	Debug.Log("onPuchasesComplete");
    	GameObject.FindWithTag("RUBY_PANEL").SendMessage("BuyRuby_Complete");
    }
	
		

}
