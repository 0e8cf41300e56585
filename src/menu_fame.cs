using UnityEngine;

/// <summary>
/// Menu panel with an event sub-panel that starts hidden.
/// </summary>
public class menu_fame : MonoBehaviour
{
	public GameObject eventPanel;
	// Use this for initialization
	void Start ()
	{
		eventPanel.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void btn_event(){
		eventPanel.SetActive(true);
	}
	void btn_closeEvent(){
		eventPanel.SetActive(false);
	}
	void btn_close(){
		// Closing destroys the whole menu object instead of hiding it.
		Destroy(this.gameObject);
	}
}
