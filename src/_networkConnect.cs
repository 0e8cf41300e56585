/*
 * Shows a connect overlay with a spinning loading icon and waits up to 30 seconds; on time-out it
 * turns the overlay into a "Connect Failed!!" prompt with Yes and No buttons. Panels are shown or
 * hidden by moving them to x = 0 or x = 1000, not by deactivating them. The state given to
 * viewConnect is kept so that Yes can retry the same step.
 */
using UnityEngine;

public class _networkConnect : MonoBehaviour {
	
	int state;
	public GameObject connectObj;
	public GameObject connectObjBg;
	public GameObject loading;
	
	public GameObject btnNo;
	public GameObject btnYes;
	
	float connTime;
	
	// Use this for initialization
	void Start () {
		// Adds a full 360-degree turn about z every second, looping, so the icon keeps spinning
		// while hidden, since hiding only moves it.
		iTween.RotateAdd(loading, iTween.Hash("z", 360, "time", 1, "easeType", "linear", "looptype", "loop"));
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down only while connTime is positive. At 60 frames a second, the 30 seconds set
		// by viewConnect run out after about 1800 frames, and clamping to 0 makes connTimeOver run
		// only once.
		if(connTime > 0) {
			connTime -= Time.deltaTime;
			if(connTime <= 0) {
				connTime = 0;
				connTimeOver();
			}
		}
	}
	//================================================================================
	void viewConnect(int stateNum) {
		state = stateNum;
		
		tk2dTextMesh label1 = GameObject.Find("connect_text").GetComponent<tk2dTextMesh>();	
    	label1.text = "Connect to Server...";
    	label1.Commit();
    	
    	tk2dTextMesh label2 = GameObject.Find("connect_text2").GetComponent<tk2dTextMesh>();	
    	label2.text = "";
    	label2.Commit();
    	
    	btnNo.SetActive(false);
    	btnYes.SetActive(false);
    	
		connTime = 30;
		
		connectObj.transform.localPosition = new Vector3(0,0, -1.0f);
		connectObjBg.transform.localPosition = new Vector3(0,0, 0f);
		loading.transform.localPosition = new Vector3(0,-30, -1.1f);
	}
	
	/// <summary>
	/// Zeroing connTime stops the countdown, so a hidden overlay never turns into a retry prompt.
	/// </summary>
	void hideConnect() {
		connTime = 0;
		connectObj.transform.localPosition = new Vector3(1000,0, 1.0f);
		connectObjBg.transform.localPosition = new Vector3(1000,0, 0f);
		loading.transform.localPosition = new Vector3(1000,-30, -1.1f);
	}
	//================================================================================
	
	void connTimeOver() {
		viewReConnect();
	}
	
	void viewReConnect() {
		tk2dTextMesh label1 = GameObject.Find("connect_text").GetComponent<tk2dTextMesh>();	
    	label1.text = "Connect Failed!!";
    	label1.Commit();
    	
    	tk2dTextMesh label2 = GameObject.Find("connect_text2").GetComponent<tk2dTextMesh>();	
    	label2.text = "Try again?";
    	label2.Commit();
    	
    	btnNo.SetActive(true);
    	btnYes.SetActive(true);
    	
		connectObj.transform.localPosition = new Vector3(0,0, -1.0f);
		connectObjBg.transform.localPosition = new Vector3(0,0, 0f);
		loading.transform.localPosition = new Vector3(1000,-30, -1.1f);
	}	
	
	void btnClickNo() {
		connectObj.transform.localPosition = new Vector3(1000,0, 1.0f);
		connectObjBg.transform.localPosition = new Vector3(1000,0, 0f);
		loading.transform.localPosition = new Vector3(1000,-30, -1.1f);
		
		btnNo.SetActive(false);
    	btnYes.SetActive(false);    	
	}
	/// <summary>
	/// Restarts the overlay and its 30-second timer with the saved state; only state 1 also sends
	/// Set_InputId to the ID input panel.
	/// </summary>
	void btnClickYes() {
		hideConnect();
		viewConnect(state);

		if(state == 1) {			
			GameObject.FindWithTag("ID_INPUT_PANEL").SendMessage("Set_InputId");
		}
	}
	
	
}
