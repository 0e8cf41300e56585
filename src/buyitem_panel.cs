/*
 * Shows the panel by moving it to x = 0, then hides it again by moving it to x = 1000 once 0.75
 * seconds of game time have passed; Start hides it.
 */
using UnityEngine;

public class buyitem_panel : MonoBehaviour {
	float showTime;
	bool bShow = false;

	void Start () {
		Hide();
	}
	
	// Update is called once per frame
	void Update () {
		if(bShow && Time.time - showTime >= 0.75f) {
			Hide();
		}
	}

	public void Hide() {
		Vector3 pos = gameObject.transform.position;
		bShow = false;
		pos.x = 1000;
		gameObject.transform.position = pos;
	}
	
	public void Show() {
		Vector3 pos = gameObject.transform.position;
		bShow = true;
		showTime = Time.time;
		pos.x = 0;
		gameObject.transform.position = pos;
	}
}
