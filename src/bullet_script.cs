/*
 * Drives a reusable projectile. Set_Create caches the transform and parks the projectile;
 * Set_Active either places it beside the player or parks it. Update then lifts it each unpaused
 * frame until a block-tagged trigger deactivates it.
 */
using UnityEngine;

public class bullet_script : MonoBehaviour 
{
	bool isMove;
	bool isActive;

	Transform myTransform;
	Vector3 myPosition;
	private float bullet_speed = 18;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( !BaseGame.isPause )
		{
			if( isMove )
			{
				// Adds 18 units per frame with no deltaTime scaling, so travel speed follows the
				// frame rate.
				myPosition.y += bullet_speed;
				myTransform.position = myPosition;
			}
		}
	}

	public void Set_Create()
	{
		myTransform = transform;
		Set_Active(false, false);
	}
	public void Set_Active( bool _isset, bool _isleft )
	{
		isActive = _isset;
		isMove = _isset;
		if( _isset )
		{
			myTransform.position = new Vector3(bar_script.obj_player.position.x + ((_isleft)?(-18):(18)), bar_script.obj_player.position.y + 12, bar_script.obj_player.position.z + 2);
		}
		else
		{
			myTransform.position = new Vector3(0, 40, 100);
		}
		// Resynced here because Update builds each new position from myPosition, not from the
		// transform.
		myPosition = myTransform.position;
	}
	public bool Get_Active()
	{
		return isActive;
	}

	void OnTriggerEnter(Collider other)
	{
		if( other.gameObject.tag == "up_block" ||
			other.gameObject.tag == "block_obj" )
		{
			Set_Active(false, false);
		}
	}
}
