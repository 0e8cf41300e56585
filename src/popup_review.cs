/*
 * A review prompt. Yes opens the store page only on Android, yet grants 5 rubies on every
 * platform, sets review to 1, saves, refreshes the top bar and closes. No just closes.
 */
using UnityEngine;

public class popup_review : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

	private void btn_yes()
	{
        if (Application.platform == RuntimePlatform.Android)
            Application.OpenURL("market://details?id=com.lormelin.brickfree");

        SaveLoad.instance.Save_Ruby(SaveLoad.instance.Load_Ruby() + 5);

        SaveLoad.instance.review = 1;
        SaveLoad.instance.Save_Data();
        GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
        Destroy(this.gameObject);
	}

	private void btn_no()
	{
        Destroy(this.gameObject);
	}
}
