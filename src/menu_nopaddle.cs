/*
 * Shows a panel when the player is out of lives and updates its recovery timer text each frame
 * while it is active. On confirmation it hides itself and switches the game to the title mode's
 * pad panel. Init must run first so the controller is known.
 */
using UnityEngine;

public class menu_nopaddle : MonoBehaviour
{
	GameObject mGameController;
	bool m_isActive;
	tk2dTextMesh         m_timetext;
	
	// Use this for initialization
	public void Init() {
		mGameController = GameObject.FindGameObjectWithTag("GameController");
	}
	void Show_NoPaddle() {
		m_isActive  = true;
		Util.Move_Panel( gameObject.name ,true);
		if (m_timetext == null) {
			m_timetext = GameObject.Find("03_nopaddle_time").GetComponent<tk2dTextMesh>();
		}
		Set_NoPaddle();
		
	}
	void Hide_NoPaddle() {
		m_isActive  = false;
		Util.Move_Panel( gameObject.name ,false);
		if( m_timetext != null ){
			// Dropping the reference makes the next Show_NoPaddle look up the text again.
			m_timetext = null;
		}
	}
	void Update () {
		if ( m_isActive ){
			m_timetext.text = Util.Update_Paddle();
			m_timetext.Commit();
		}
	}
	
	void Set_NoPaddle(){
		string iconName = "bar_icon_" + ( BaseGame.select_chr + 1 ) + "_on";
		
		tk2dSprite img  = GameObject.Find("01_nopaddle_img").GetComponent<tk2dSprite>();
		img.spriteId = img.GetSpriteIdByName (iconName);
	}
	
	void Set_NoPaddle_Ok(){
		Hide_NoPaddle();
		mGameController.SendMessage("ChangeMode",new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_PAD_PANNEL));
	}
}
