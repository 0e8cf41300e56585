/*
 * Shows a random tip image on the game tip panel, never the same one twice in a row. When the tip
 * is hidden, it asks the result panel to return to the main menu.
 */
using System;
using UnityEngine;

public class menu_tip : MonoBehaviour {
	private int save_index = 1 ;
	// Use this for initialization
	void Start () {
		BaseGame.tipscript = gameObject.GetComponent<menu_tip>();
	}

	public void Show_Tip(){
		int index = UnityEngine.Random.Range(1,5);

		// Range(1,5) gives 1 to 4, and a repeat is bumped to the next index, wrapping from 4 to 1.
		if(save_index == index)
		{
			index++;
			if(index > 4) 
			index = 1;
		}
			
		save_index = index;
		tk2dSprite tipImg      = GameObject.Find("01_Tip_img").GetComponent<tk2dSprite>();
		tipImg.spriteId = tipImg.GetSpriteIdByName ("game over_shop_" + index);

		Util.Move_Panel( GameObject.FindGameObjectWithTag("GAME_TIP_PANEL").name , true);
		
		
	}
	
	private void Hide_Tip(){
		Util.Move_Panel( GameObject.FindGameObjectWithTag("GAME_TIP_PANEL").name , false);
		
		GameObject.FindGameObjectWithTag("GAME_RESULT_PANEL").SendMessage("Set_MainMenu");
	}
}
