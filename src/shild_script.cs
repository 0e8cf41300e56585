/*
 * Runs the shield worm. While idle, the worm walks back and forth. A shield starts when initShild
 * makes the worm jump to y = -325 and then play the shield clip. When that clip ends, shild_init
 * enables this object's collider, sets BaseGame.inShildTime and starts a 10-second timer. Update
 * counts the timer down, alternates the worm between red and white in the last 2.7 seconds and, on
 * expiry, turns the collider off and returns the worm to walking. resetShild ends a shield at
 * once.
 */
using UnityEngine;

public class shild_script : MonoBehaviour {

	private tk2dAnimatedSprite worm;
	private float timer;
	public GameObject back;
	private int direction = 1;

	void Start () {
		worm = GameObject.Find ("worm_ani").GetComponent<tk2dAnimatedSprite>();
		gameObject.transform.collider.enabled = false;
		back.SetActive(false);
		// The worm starts fully transparent and becomes visible only when init, shild_init or the
		// timer's expiry restores alpha 1.
		worm.color = new Color(1.0f,1.0f,1.0f,0);
	}

	void Update () {
		if(timer > 0) {
			timer = timer - Time.deltaTime;
			if(timer <= 0) {
				gameObject.transform.collider.enabled = false;
				back.SetActive(false);
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
				init();
			} else if( timer < 0.3f ) {
				worm.color = new Color(1.0f,0.5f,0.5f,1.0f);
			} else if( timer < 0.6f ) {
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
			} else if( timer < 0.9f ) {
				worm.color = new Color(1.0f,0.5f,0.5f,1.0f);
			} else if( timer < 1.2f ) {
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
			} else if( timer < 1.5f ) {
				worm.color = new Color(1.0f,0.5f,0.5f,1.0f);
			} else if( timer < 1.8f ) {
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
			} else if( timer < 2.1f ) {
				worm.color = new Color(1.0f,0.5f,0.5f,1.0f);
			} else if( timer < 2.4f ) {
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
			} else if( timer < 2.7f ) {
				worm.color = new Color(1.0f,0.5f,0.5f,1.0f);
			} else {
				worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
			}
		}
	}

	void init() {
		Debug.Log("shild init");
		BaseGame.inShildTime = false;
		worm.transform.localPosition = new Vector3 (0, -1.771769f, 0);
		worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
		worm.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(wormAni_CompleteDelegate);
		worm.Play("worm_move");
	}
	void initShild() {
		float hieht = 0;
		// All three screen-size branches give -325.
		if(BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9) {
			hieht = -325;
		} else if(BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9) {
			hieht = -325;
		} else {
			hieht = -325;
		}
		worm.Play ("worm_jump");
		iTween.MoveTo (GameObject.Find("worm_ani"),iTween.Hash("position",new Vector3(0f,hieht,0),"time",0.3f,"oncomplete","Complete_WormMove","oncompletetarget",gameObject));
	}
	void resetShild() {
		// Setting timer to 0 keeps Update from reaching its expiry branch, so back is left as it
		// is.
		timer = 0;
		gameObject.transform.collider.enabled = false;
		init ();
	}
	void Complete_WormMove() {
		worm.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(shild_init);
		worm.Play ("worm_shild");
	}
	void initAni() {
	}

	/// <summary>
	/// Each walk clip moves the worm 0.062 units; direction 1 steps left, -1 steps right.
	/// </summary>
	void wormAni_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		if(direction == 1) {
			worm.transform.localPosition = new Vector3 (worm.transform.localPosition.x - 62f/1000, worm.transform.localPosition.y, worm.transform.localPosition.z);
		} else {
			worm.transform.localPosition = new Vector3 (worm.transform.localPosition.x + 62f/1000, worm.transform.localPosition.y, worm.transform.localPosition.z);
		}
		worm.Play("worm_move");
		worm.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(wormAni_CompleteDelegate);
		// The edges at -0.28 and 0.35 turn the worm around and mirror it through its x scale;
		// since the check runs after a 0.062 step, the worm can pass an edge by up to one step.
		if(worm.transform.localPosition.x < -0.28) {
			direction = -1;
			worm.transform.localScale = new Vector3(-1,1,1);
		}
		if(worm.transform.localPosition.x > 0.35) {
			direction = 1;
			worm.transform.localScale = new Vector3(1,1,1);
		}
	}
	void shild_init(tk2dAnimatedSprite sprite, int clipId) {
		BaseGame.inShildTime = true;
		timer = 10f;
		gameObject.transform.collider.enabled = true;
		worm.color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
}
