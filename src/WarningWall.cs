/*
 * Flashes a sprite that registers itself on BaseGame: setting Show true moves it to x 0 and starts
 * a one-second fade, after which Update hides it by moving it to x 1000.
 */
using UnityEngine;

public class WarningWall : MonoBehaviour {

	tk2dSprite mSpr;

	bool mbShow;
	float mTime;

	void Start () {
		BaseGame.warningwall = this;

		mSpr=GetComponent<tk2dSprite>();
		mbShow=false;
	}

	public bool Show{
		get{return mbShow;}
		set{
			mbShow=value;

			if(mbShow){
				Vector3 v=transform.position;
				v.x=0;
				transform.position=v;

				Color c=mSpr.color;
				c.a=0;
				gameObject.renderer.material.color=c;

				c.a=100f/255;
				mSpr.color=c;

				mTime=Time.time;
				
			}else{
				Vector3 v=transform.position;
                v.x = 1000;
				transform.position=v;
			}
		}
	}
		
	void Update () {
	
		if(mbShow){
			float t=Time.time;
			if(t-mTime<1f){
				Color c=mSpr.color;
				// Alpha falls 80/255 per second from 100/255, so at 0.5 s it is 60/255 and just
				// under 20/255 before hiding.
				c.a=(100-(t-mTime)*1f*80)/255;
				mSpr.color=c;

			}else{
				Show=false;
			}
		}

	}
}
