/*
 * Shows a popup panel for store results. The empty gold and empty ruby types show a picture sub
 * panel that stays up until Set_Popup_Ok. Purchase results show a text sub panel and, running as a
 * coroutine, hide the popup after 0.75 seconds.
 */
using UnityEngine;
using System.Collections;

public class menu_popup : MonoBehaviour {

	
	private IEnumerator Show_Popup(POPUP_TYPE _type){
		Util.Move_Panel(gameObject.name ,true);
		// Only the two empty types go to Set_Popup; every other type uses the text branch.
		if( _type == POPUP_TYPE.EMPTY_GOLD || _type == POPUP_TYPE.EMPTY_RUBY ){
			Set_Popup( _type );
		}else{
			Util.Move_Panel( "03_popup_success" , true );
			Util.Move_Panel( "02_popup_empty" , false );
			
			tk2dTextMesh	_successtext = GameObject.Find("03_popup_success_text").GetComponent<tk2dTextMesh>();
			
			if( _type == POPUP_TYPE.SUCCESS_GOLD ){
				_successtext.text = "Coin Purchase Complete.";
			} else if ( _type == POPUP_TYPE.FAILED_GOLD){
				_successtext.text = "Coin Purchase Failed.";
			} else if ( _type == POPUP_TYPE.SUCCESS_PAD){
				_successtext.text = "Paddle Purchase Complete.";
			} else if ( _type == POPUP_TYPE.FAILED_PAD){
				_successtext.text = "Paddle Purchase Failed.";
			} else if ( _type == POPUP_TYPE.SUCCESS_CHAR){
				_successtext.text = "Character Purchase Complete.";
			} else if ( _type == POPUP_TYPE.FAILED_CHAR){
				_successtext.text = "Character Purchase Failed.";
			} else if ( _type == POPUP_TYPE.SUCCESS_RUBY){
				_successtext.text = "Ruby Purchase Complete.";
			} else if ( _type == POPUP_TYPE.FAILED_RUBY){
				_successtext.text = "Ruby Purchase Failed.";
			} else if ( _type == POPUP_TYPE.CANCEL_RUBY){
				_successtext.text = "Ruby Purchase Cancelled.";
			}
			
			// A type that matches none of the branches keeps whatever text was last set.
			_successtext.Commit();
			// WaitForSeconds uses scaled time, so the popup stays up while the time scale is zero.
			yield return new WaitForSeconds(0.75f);
			Set_Popup_Ok();
		}
		
	}
	
	private void Hide_Popup(){
		Util.Move_Panel(gameObject.name , false );
	}
	
	private void Set_Popup(POPUP_TYPE _type){
		if( _type == POPUP_TYPE.EMPTY_GOLD || _type == POPUP_TYPE.EMPTY_RUBY){
			Util.Move_Panel( "02_popup_empty" , true);
			Util.Move_Panel( "03_popup_success" , false );
			
			tk2dSprite		_txt = GameObject.Find("02_popup_emptytext").GetComponent<tk2dSprite>();
			
			if( _type == POPUP_TYPE.EMPTY_GOLD){
				_txt.spriteId = _txt.GetSpriteIdByName("popup_3");
			} else {
				_txt.spriteId = _txt.GetSpriteIdByName("popup_2");
			}
			
		}
	}
	
	private void Set_Popup_Ok(){
		Hide_Popup();
	}
}
