/*
 * Drives one ball from launch to loss. While linked, the ball rides beside the paddle. Start_Ball
 * releases it either with the random start_vector from ResetBall, applied as a relative force, or
 * with the velocity stored by Add_Ball. Each physics step then keeps its speed between min and max
 * bounds that grow with the layer and the board's ball speed, and pushes a near-zero x or y
 * component away from zero. Hitting the object named wall_bottom resets and hides the ball and
 * tells the board it was lost.
 */
using UnityEngine;

public  class ball_script : MonoBehaviour
{	
	private Vector3 start_vector;
	public  float  curSpeed;
	
	private Transform balltransform;
	private int	   mylayer;
	private	BALL_STATE	state; 

	private tk2dSprite	ballsprite;

	public	GameObject particle;
	private Vector3 start_velocity = Vector3.zero;

	private float	baseSpeed = 430.0f;
	public	float	minSpeed = 430.0f;
	public	float	maxSpeed = 430.0f;	

	private bool 	isActive = true;
	private	bool	islinkball = true;
	
	void	Awake()
	{
		balltransform = transform;
		ballsprite = GetComponent<tk2dSprite>();
	}
	
	public void	Add_Ball(Vector3 _pos, Vector3 _velocity)
	{
		balltransform.position = new Vector3 (_pos.x, _pos.y, balltransform.position.z);
		// The copy's x is mirrored and its y forced upward plus a random 0 to 79, so a velocity of
		// (100, -50) becomes (-100, 50 to 129).
		_velocity.x = -_velocity.x;
		_velocity.y = Mathf.Abs(_velocity.y) + Random.Range(0 , 80);
		
		start_velocity = _velocity;
		
		Set_Active(true);
		Start_Ball();
	}
	
	public void	Start_Ball()
	{
		tk2dButton item_button = GameObject.Find("20_item_button").GetComponent<tk2dButton>();
		item_button.enabled = true;
		
		islinkball = false;	
		rigidbody.velocity = Vector3.zero;
		
		// start_velocity stays zero unless Add_Ball set it, and deactivation clears it again, so a
		// normal launch uses start_vector.
		if (start_velocity == Vector3.zero)
			rigidbody.AddRelativeForce (start_vector);
		else
			rigidbody.velocity = start_velocity;
	}
	
	public void Init_Ball(int _layer, bool _isactive)
	{
		mylayer = _layer;
		
		Init_Speed(_layer);
		ResetBall(_layer);
		Set_State(BALL_STATE.NORMAL);
		Set_Active(_isactive);
	}
	
	public void Init_Speed(int _layer)
	{
		// With an injection item, layer 1 gets 370 to 380 and one item is spent and saved;
		// otherwise layer 2 gets 490 to 510 from the default 430. Once set here, baseSpeed keeps
		// 330 on this instance, so later calls use it as well.
		if (SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_INJECTION]>0) 
		{
			baseSpeed = 330.0f;
			minSpeed = baseSpeed+ _layer*40;				
			maxSpeed = minSpeed + 10.0f;
			SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_INJECTION]--;
			SaveLoad.instance.Save_Data();
		}
		else
		{
			minSpeed = baseSpeed+ _layer*30;				
			maxSpeed = minSpeed + 20.0f;
		}
	}
	
	public	Vector3	Get_Velocity()
	{
		return	rigidbody.velocity;
	}
	
	public	void	Stop_Ball()
	{
		rigidbody.velocity = Vector3.zero; 
	}
	
	float Get_PlayMaxSpeed()
	{
		// Each unit of the board's m_ballSpeed raises both play bounds by 2.5.
		return maxSpeed + BaseGame.boardcontrol.m_ballSpeed*2.5f;
	}
	
	float Get_PlayMinSpeed()
	{
		return minSpeed + BaseGame.boardcontrol.m_ballSpeed*2.5f;
	}

	void	FixedUpdate()
	{
		if (BaseGame.game_state != GAME_STATE.GAME ||	!isActive ) 
			return;

		if (islinkball)
		{
            if(start_vector.x > 0)
    			balltransform.position = new Vector3 (bar_script.obj_player.position.x + 25.0f, balltransform.position.y, balltransform.position.z);
            else
                balltransform.position = new Vector3 (bar_script.obj_player.position.x - 25.0f, balltransform.position.y, balltransform.position.z);
			return; 
		} 
		
		curSpeed = Vector3.Magnitude(rigidbody.velocity);

		if (curSpeed > Get_PlayMaxSpeed())
		{
			// Dividing by the ratio keeps the direction and sets the length to the bound: speed
			// 600 with a max of 500 divides by 1.2.
			rigidbody.velocity /= (curSpeed /Get_PlayMaxSpeed());
		} 
		else if (curSpeed < Get_PlayMinSpeed() && curSpeed > 0.00001f)
		{
			rigidbody.velocity /= (curSpeed / Get_PlayMinSpeed());
		}
		else if (curSpeed == 0.0f)
		{
			// A stopped ball gets speed 1 upward, which the minimum check scales up to full speed
			// on the next step.
			rigidbody.velocity = Vector3.up;
		}
		//vector.y check
		if (rigidbody.velocity != Vector3.zero) {
			// A vertical component strictly between -70 and 70 is multiplied by 5, or set to a
			// random value in -4 to 4 when exactly zero, so the ball does not keep moving almost
			// flat; any extra speed is clamped on the next step.
			if (rigidbody.velocity.y < 70) {
				if (rigidbody.velocity.y > -70)  {
					if (rigidbody.velocity.y == 0)
						rigidbody.velocity = new Vector3 (rigidbody.velocity.x, Random.Range (-4.0f, 4.0f), rigidbody.velocity.z);
					else
						rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y *5, rigidbody.velocity.z);

				} 
			} 
		}

		if (rigidbody.velocity != Vector3.zero) {
			// The same rule keeps the horizontal component outside -45 to 45.
			if (rigidbody.velocity.x < 45) {
				if (rigidbody.velocity.x > -45)  {
					if (rigidbody.velocity.x == 0)
						rigidbody.velocity = new Vector3 (Random.Range (-4.0f, 4.0f), rigidbody.velocity.y, rigidbody.velocity.z);
					else
						rigidbody.velocity = new Vector3 (rigidbody.velocity.x * 5, rigidbody.velocity.y, rigidbody.velocity.z);
				} 
			} 
		}

	}
	
	public	void	Set_State(	BALL_STATE _state	)
	{
		state	=	_state;

		switch(state)
		{
		case	BALL_STATE.NORMAL:
			ballsprite.spriteId = ballsprite.GetSpriteIdByName("ball1");
			ParticleEmitter pemit_normal = particle.GetComponent<ParticleEmitter>();
			pemit_normal.minSize = 25.0f;
			pemit_normal.maxSize = 30.0f;						
			pemit_normal.minEmission = 5.0f;
			pemit_normal.maxEmission	= 25.0f;	
			Texture2D normalTexture	= Resources.Load("Star02") as Texture2D;
			particle.renderer.material.mainTexture	=	normalTexture;
			break;

		case	BALL_STATE.FIRE:
			ballsprite.spriteId = ballsprite.GetSpriteIdByName("ball2");
			ParticleEmitter pemit_fire = particle.GetComponent<ParticleEmitter>();
			pemit_fire.minSize = 25.0f;
			pemit_fire.maxSize = 35.0f;						
			pemit_fire.minEmission = 5.0f;
			pemit_fire.maxEmission	= 500.0f;	
			Texture2D fireTexture	= Resources.Load("fire4") as Texture2D;
			particle.renderer.material.mainTexture	=	fireTexture;
			break;
		}
	}
	
	public	bool	Get_ActiveLink()
	{
		return	isActive	&&	islinkball;
	}
	
	public	bool	Get_Active()
	{
		return	isActive;	
	}
	
	public	void	Set_Link()
	{
		ResetBall(mylayer);
		islinkball = true;
	}
	
	public	void	hideParticle()
	{
		particle.SetActive(false);
	}
	
	public	void	showParticle()
	{
		particle.SetActive(true);
	}
	
	/// <summary>
	/// Activating also links the ball to the paddle until Start_Ball releases it; deactivating
	/// clears start_velocity so the next launch falls back to start_vector.
	/// </summary>
	void Set_Active(bool _isactive)
	{	
		isActive = _isactive;
		islinkball = isActive;
		
		if (isActive) {
			ballsprite.renderer.enabled = isActive;
			ballsprite.transform.collider.enabled = true;
			particle.SetActive(true);
		} 
		else {
			start_velocity = Vector3.zero;
			ballsprite.renderer.enabled = isActive;
			ballsprite.transform.collider.enabled = false;
			particle.SetActive(false);
		}
	}
	
	public	void	MissedBall()
	{
		ResetBall(mylayer);
		Set_Active(false);
		BaseGame.boardcontrol.Lost_MyBall();
	}
	
	void	ResetBall(int	_layer)
	{
		if (bar_script.obj_player != null) {
			// The ball sits 38 above the paddle, with z shifted by 34 minus 22 per layer: layer 1
			// gives 12.
			balltransform.position = new Vector3	(
				bar_script.obj_player.position.x, 
				bar_script.obj_player.position.y + 38.0f,
				bar_script.obj_player.position.z + 34- (_layer* 22));
		}
		float[] startVectorX = { -0.8f,0.8f };

		start_vector = Vector3.zero;
		// Random.Range with ints excludes 2, so the launch goes left or right with equal odds.
		start_vector.x = startVectorX[Random.Range(0,2)];
		start_vector.y = 1.5f;
		rigidbody.velocity = Vector3.zero;
	}
	
	void OnCollisionEnter(Collision other)
	{	
		if (other.gameObject.name == "wall_bottom")
		{
			MissedBall();
			Util.Play_Vibrate();
		}
	}
	
}
