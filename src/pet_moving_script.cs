/*
 * Makes a pet trail "mover_bar": each frame it eases sideways toward a point 60 units right of the
 * bar, bobs 0.3 units up or down, and stays one unit nearer than the bar in z.
 */
using UnityEngine;

public class pet_moving_script : MonoBehaviour
{
	public GameObject hero;
	bool down;
	float posY;
	float depth;
	
	void Start ()
	{
		posY = gameObject.transform.localPosition.y;		
		down = true;
	}
	void Awake()
	{
		BaseGame.petMove = this.GetComponent< pet_moving_script >();
		hero = GameObject.Find("mover_bar");
	}	
	
	void Update ()
	{
		if (down) {		
			posY -= 0.3f;
		} 
		else {		
			posY += 0.3f;				
		}

		depth = hero.transform.localPosition.z;
			
		// Covers 15% of the remaining gap each frame; with the bar at x=0 and the pet at 40, the
		// target is 60 and the step is 3.
		float stepX = ( 0.15f * ( ( hero.transform.localPosition.x+60) - gameObject.transform.localPosition.x ) );			
		
		
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + stepX, posY, depth - 1.0f );
				
		if (gameObject.transform.localPosition.y < -378) {
			down = false;
		} 
		else if (gameObject.transform.localPosition.y > -358) {	
			down = true;
		}
	}
}
