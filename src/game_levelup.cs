/*
 * Shows and hides the level-up panel. Showing it fills in the level and the Util.Get_LevelBonus
 * percentage, starts the panel animation and looping rotate and scale tweens on the effect object,
 * and plays the sound. It then grants 1500 gold and 1 ruby and saves. Hiding stops the effect
 * tweens and the animation and moves the panel away.
 */
using UnityEngine;

public class game_levelup : MonoBehaviour {

	void Show_LevelUp() {
		Util.Move_Panel (GameObject.FindGameObjectWithTag("GAME_LEVELUP_PANEL").name, true);
		Init_SetLevelup ();
		BaseGame.sound.Play_MultySound (CM_SOUND.SOUND_LEVELUP);
		// Gold and ruby are added to the loaded totals and Save_Data persists them, so each call
		// to Show_LevelUp grants the reward again.
		SaveLoad.instance.Save_Gold (SaveLoad.instance.Load_Gold () + 1500);
		SaveLoad.instance.Save_Ruby (SaveLoad.instance.Load_Ruby () + 1);
		SaveLoad.instance.Save_Data ();
	}
	void Hide_LevelUp() {
		Set_LevelEffect (false);
		Util.Move_Panel (GameObject.FindGameObjectWithTag("GAME_LEVELUP_PANEL").name, false);

		tk2dAnimatedSprite _animation = GameObject.Find ("02_levelup_animation").GetComponent<tk2dAnimatedSprite> ();
		_animation.Stop ();
	}

	public void Init_SetLevelup() {
		Set_LevelEffect (true);

		tk2dAnimatedSprite _animation;
		tk2dTextMesh _valuetext = GameObject.Find ("01_levelup_value").GetComponent<tk2dTextMesh> ();
		_valuetext.text = "" + SaveLoad.instance.level;
		_valuetext.Commit ();
		
		_valuetext = GameObject.Find ("06_levelup_giftvalue").GetComponent<tk2dTextMesh> ();
		_valuetext.text = "+" + Util.Get_LevelBonus(SaveLoad.instance.level) + "%";
		_valuetext.Commit ();
		
		_animation = GameObject.Find ("02_levelup_animation").GetComponent<tk2dAnimatedSprite> ();
		_animation.Play ();
		SaveLoad.instance.Set_Paddle(BaseGame.paddle_Max, false);
	}

	private void Set_LevelEffect(bool _isView) {
		GameObject _go = GameObject.Find ("05_levelup_effect");
		
		if(_isView) { 
			iTween.RotateTo(_go, iTween.Hash ("z", 180, "time", 2, "easeType", "linear", "looptype", "pingPong"));
			iTweenExtensions.ScaleTo(_go, new Vector3(0.7f, 0.7f, 1), 0.6f, 0, EaseType.linear, LoopType.pingPong);
		} else {
			for(int i = 0; i < 2; i++) {
				iTween.Stop(_go);
			}
		}
	}
}
