/*
 * Drives a companion pet sprite through a state machine and fires its weapon. Set_PetCreate loads
 * the pet's art and animation library for its kind and calls Set_Active, which places the pet near
 * the player. Set_StateAction then plays a clip for each state and may start an iTween move.
 * Progress comes back by three routes: iTween completion (Complete_PetMove), tk2d clip completion
 * and frame events, and per-frame timers in Update that force an attack or end idling while the
 * board's tiles are stopped. A "fire" frame event launches weapon sprites; when they land,
 * colliders are enabled, and they are switched off again two frames later.
 */
using UnityEngine;

public class pet_script : MonoBehaviour
{
	bool		isActive;
	/// <summary>
	/// Many callbacks branch on the current state, so Set_StateAction records it before it plays
	/// any clip or starts any tween.
	/// </summary>
	PET_STATE	pet_state;
	PET_KIND	pet_type;
	tk2dSprite	pet_uisprite;
	tk2dSprite	pet_waponsprite;
	tk2dSprite	pet_waponsprite1;
	tk2dSprite	pet_waponsprite2;
	SphereCollider pet_bombCollider;
	SphereCollider pet_bombCollider1;
	SphereCollider pet_bombCollider2;
	/// <summary>
	/// The three bomb colliders and the line collider are all disabled when the weapon fires. The
	/// rabbit's line collider is enabled at fire time, and bomb colliders are enabled only in
	/// Complete_WapoinMove. Set_PetCreate sets their radii, and a bonus event forces the bomb radii
	/// to 50.
	/// </summary>
	SphereCollider pet_lineCollider;
	tk2dAnimatedSprite	pet_animSprite;
	tk2dSprite	pet4_effect;
	tk2dSprite	pet_afterimage;

	Vector3		myPosition;
	
	/// <summary>
	/// Gates the banner slide in Set_StateAction; Set_Active clears it and Complete_UIspriteMove
	/// sets it.
	/// </summary>
	bool		isuisprite;
	bool		isinvoke;
	/// <summary>
	/// Seconds accumulated by Update_invoke while the pet idles or moves; Init_InvokeValue zeroes
	/// it.
	/// </summary>
	float		pet_invoke_Count;
	float		pet_invoke_Maxcount;
	
	/// <summary>
	/// Seconds spent in IDLE while the tiles are stopped, compared with pet_idle_MaxTime (2.5 s,
	/// set in Start). Every Set_StateAction call resets it.
	/// </summary>
	float		pet_idle_Time;
	float		pet_idle_MaxTime;

	/// <summary>
	/// Update_invoke sets this once readiness passes the threshold. For the rabbit it sends ACTION1
	/// through a MOVE to a board line first, and Set_EndState sends a flagged rabbit straight back
	/// to ACTION1.
	/// </summary>
	bool		mbAttack;

	/// <summary>
	/// Counts Update frames after a weapon lands. Starting at 2 keeps Update_DestroyWapen inactive
	/// until Set_DestroyWapen resets it to 0.
	/// </summary>
	private int m_delayTime = 2;

	public bool Get_Active ()
	{
		return isActive;
	}
	
	public Vector3 Get_Position ()
	{
		return gameObject.transform.position;
	}

	void Start ()
	{
		// Registers this component in a static so other game code can reach the pet.
		BaseGame.petscript = GetComponent<pet_script>();
		mbAttack = false;

		pet_idle_MaxTime = 2.5f;

		attatTime = 0;
		
		// A negative select_pet skips this block and leaves pet_invoke_Maxcount at zero.
		if ( BaseGame.select_pet >= 0 )
		{
			pet_invoke_Maxcount = DataManager.instance.Get_PetStat (BaseGame.select_pet, SaveLoad.instance.pet_level [BaseGame.select_pet]);
			// The value ends as 25 seconds, the threshold that both Updata_attatTime and
			// Update_invoke compare against.
			pet_invoke_Maxcount = 25;
		}
	}

	void Update ()
	{
		// Each frame runs the idle timer, the readiness counter, the weapon cleanup countdown and
		// then the forced-attack timer. All of them except the weapon countdown return early
		// outside GAME_STATE.GAME.
		Update_Idletime();
		Update_invoke();

		Update_DestroyWapen();

		Updata_attatTime ();
	}

	string Get_CollectionName(PET_KIND _type)
	{
		// Indexes by the enum's integer value, so the four kinds must map to indexes 0 to 3. Index
		// 0 yields "pet_resources/pet_1_sprite Data/pet_1_sprite".
		string[] collection_name = { "pet_1_sprite", "pet_2_sprite", "pet_3_sprite", "pet_4_sprite" };
		return "pet_resources/"+collection_name[ (int)_type ] + " Data/" + collection_name[ (int)_type ];
	}
	
	string Get_CollectionSpriteName(PET_KIND _type)
	{
		string[] collection_spritename = { "pet1_big", "pet2_big", "pet3_big", "pet4_big" };
		return collection_spritename[ (int)_type ];
	}
	
	string Get_AniLibName(PET_KIND _type)
	{
		string[] ani_name = { "pet_1_animation", "pet_2_animation", "pet_3_animation", "pet_4_animation" };
		return "pet_resources/"+ani_name[ (int)_type ];
	}

	string Get_AniName(PET_KIND _type, PET_STATE _state)
	{
		// Builds clip names such as "pet_2_move" from the kind index and the state index. The
		// state array order must match PET_STATE's integer values, and a state index past 7
		// throws.
		string[] str_Number = { "1", "2", "3", "4" };
		string[] str_State = { "ready1", "ready2", "idle", "move", "action1", "action2", "action3", "action4"};
		
		return "pet_" + str_Number[ (int)_type ] + "_" + str_State[ (int)_state ];
	}

	string Get_EffectName(PET_STATE _state)
	{
		// Maps a state index to an effect sprite name; the first three entries are single spaces,
		// and indexes past 5 throw.
		string[] effect_name = { " ", " ", " ", "pet4_eff_1", "pet4_eff_2", "pet4_eff_3" };
		
		return effect_name[ (int)_state ];
	}

	public void Set_PetCreate(PET_KIND _type)
	{
		// Delegate hookup and scene lookups happen only on the first call, keyed on the animated
		// sprite being unset. Later calls reuse the cached references.
		if( pet_animSprite == null)
		{
			pet_animSprite = GetComponent<tk2dAnimatedSprite> ();
			pet_animSprite.animationCompleteDelegate = CompleteDelegate_Animation;
			pet_animSprite.animationEventDelegate = Delegate_petAniEvent;
			
			// GameObject.Find requires objects with these exact names to exist and be active in
			// the scene.
			pet_uisprite = GameObject.Find ("pet_uisprite").GetComponent <tk2dSprite>();
			pet_waponsprite = GameObject.Find ("pet_waponsprite").GetComponent <tk2dSprite>();
			pet_waponsprite1 = GameObject.Find ("pet_waponsprite1").GetComponent <tk2dSprite>();
			pet_waponsprite2 = GameObject.Find ("pet_waponsprite2").GetComponent <tk2dSprite>();
			pet_bombCollider = GameObject.Find ("pet_bombcollider").GetComponent<SphereCollider> ();
			pet_bombCollider1 = GameObject.Find ("pet_bombcollider1").GetComponent<SphereCollider> ();
			pet_bombCollider2 = GameObject.Find ("pet_bombcollider2").GetComponent<SphereCollider> ();
			pet_lineCollider = GameObject.Find ("pet_linecollider").GetComponent<SphereCollider> ();
			pet4_effect = GameObject.Find("pet4_effect").GetComponent<tk2dSprite> ();
			pet_afterimage = GameObject.Find("pet_afterimage").GetComponent<tk2dSprite> ();

			pet_afterimage.renderer.enabled = false;
		}

		pet_type = _type;
		// Alpha zero hides all three weapon sprites until Set_WaponState shows them.
		pet_waponsprite.color = new Color (1, 1, 1, 0);
		pet_waponsprite1.color = new Color (1, 1, 1, 0);
		pet_waponsprite2.color = new Color (1, 1, 1, 0);

		// For NULL, Set_StateAction(INIT) only records the state and resets the idle timer,
		// because its switch handles no NULL kind and no move time is set.
		if ( _type == PET_KIND.NULL )
		{
			Set_Active (false);
			Set_StateAction (PET_STATE.INIT);
		}
		else
		{
			// UI
			tk2dSpriteCollectionData SpriteCollectionData = (tk2dSpriteCollectionData)Resources.Load(Get_CollectionName (_type), typeof(tk2dSpriteCollectionData));
			
			int spriteId = SpriteCollectionData.GetSpriteIdByName(Get_CollectionSpriteName(_type));
			pet_uisprite.SwitchCollectionAndSprite(SpriteCollectionData, spriteId);
									
			// The drink item enlarges every blast: bomb radius 50 instead of 35, and line radius
			// 20 instead of 10.
			if ( BaseGame.isitem_drink == true)
			{
				pet_bombCollider.radius = 50;
				pet_bombCollider1.radius = 50;
				pet_bombCollider2.radius = 50;
				pet_lineCollider.radius = 20;
			}
			else
			{
				pet_bombCollider.radius = 35;
				pet_bombCollider1.radius = 35;
				pet_bombCollider2.radius = 35;
				pet_lineCollider.radius = 10;
			}

			// ANI
			pet_animSprite.anim = (tk2dSpriteAnimation)Resources.Load (Get_AniLibName(_type), typeof(tk2dSpriteAnimation));

			// Set_Active applies the scale, clears the banner flag and zeroes the readiness count
			// before READY1 starts the entrance.
			Set_Active (true);

			Set_StateAction(PET_STATE.READY1);

			// Only the chick's weapon renderer is switched on here. The rabbit's is switched off,
			// and other kinds leave it as it was.
			if ( _type == PET_KIND.RABBIT )
			{
				pet_waponsprite.transform.renderer.enabled = false;
			}
			else if ( _type == PET_KIND.CHICK )
			{
				pet_waponsprite.transform.renderer.enabled = true;
			}
		}
	}

	public void Set_Active ( bool _isActive )
	{
		isActive	= _isActive;
		isuisprite	= false;
		Init_InvokeValue(false);
		// The scale is reapplied on both activation and deactivation.
		gameObject.transform.localScale = BoardControl.generalScale;

		if ( _isActive == false )
		{
			// Deactivation parks the pet at BoardControl.endPosition and halts its clip. Only a
			// MOVE tween is stopped here.
			gameObject.transform.position = BoardControl.endPosition;
			pet_animSprite.Stop();

			if ( pet_state == PET_STATE.MOVE )
			{
				iTween.Stop(gameObject);
			}
		}
		else
		{
			// Uses the IDLE placement, so a bird gets a random height above the player rather than
			// one of its ACTION2 or ACTION3 spots.
			myPosition = Get_PetPosition(PET_STATE.IDLE);
			gameObject.transform.position = myPosition;
			
		}

		pet_afterimage.renderer.enabled = false;
		pet4_effect.renderer.enabled = false;
	}

	Vector3 Get_PetPosition( PET_STATE _state )
	{
		// Positions are relative to the player's bar object. Rabbit and chick sit 150 below it
		// with z minus 2, and the mole sits 110 below it with z plus 2, all at a random x in
		// [-200, 200]. A kind not listed returns the zero vector.
		Vector3 _position;

		_position = new Vector3();

		switch( pet_type )
		{
			case PET_KIND.RABBIT:
			{
				_position.x = Random.Range(-200f, 200f);
				_position.y = bar_script.obj_player.position.y - 150;
				_position.z = bar_script.obj_player.position.z - 2 ;

				break;
			}

			case PET_KIND.CHICK:
			{
				_position.x = Random.Range(-200f, 200f);
				_position.y = bar_script.obj_player.position.y - 150;
				_position.z = bar_script.obj_player.position.z - 2 ;

				break;
			}

			case PET_KIND.MOLE:
			{
				_position.x =  Random.Range(-200f, 200f);
				_position.y = bar_script.obj_player.position.y - 110;
				_position.z = bar_script.obj_player.position.z + 2 ;

				break;
			}

			case PET_KIND.BIRD:
			{
				// The bird's ACTION2 and ACTION3 targets are x -450 and x 450, at the y that
				// Util_Game.Check_LowPos_TilePos returns.
				if ( _state == PET_STATE.ACTION2 )
				{
					_position.x = -450;
					_position.y = Util_Game.Check_LowPos_TilePos().y;
					_position.z = bar_script.obj_player.position.z + 2;
				}
				else if ( _state == PET_STATE.ACTION3 )
				{
					_position.x = 450;
					_position.y = Util_Game.Check_LowPos_TilePos().y;
					_position.z = bar_script.obj_player.position.z + 2;
				}
				else
				{					
					_position.x =  Random.Range(-200f, 200f);
					_position.y = bar_script.obj_player.position.y + Random.Range(20f, 90f);
					_position.z = bar_script.obj_player.position.z + 2 ;
				}

				break;
			}
		}

		return _position;
	}
	
	public void Set_StateAction(PET_STATE _state )
	{
		// Stays zero unless a state sets it. Only values above 0.01 start the move tween at the
		// end, so a state that leaves it at zero just plays a clip in place.
		float	_movetime = 0;	// move
		float	_distance = 0;	// move
		// Every branch below that sets a move time also sets _destpos, so these defaults are never
		// the tween target.
		Vector3 _readypos = Vector3.one;
		Vector3 _destpos = Vector3.one;

		pet_state = _state;
		// Every state change restarts the idle timer.
		Init_IdelValue();
		
		switch( pet_type )
		{
			case PET_KIND.RABBIT:
			case PET_KIND.MOLE:
			case PET_KIND.CHICK:
			case PET_KIND.BIRD:
			{
				switch( pet_state )
				{
					case PET_STATE.READY1:
					{
						// These are two separate Get_PetPosition calls. For rabbit, chick and mole
						// only x is random, so the start and target share y and z.
						_readypos = Get_PetPosition(_state);
						_destpos = Get_PetPosition(_state);

						if ( pet_type == PET_KIND.BIRD )
						{
							_readypos = new Vector3( -400, 0, 0 );
							gameObject.transform.position = _readypos;
							// The bird enters from (-400, 0, 0), flipped on Y, and reaches its
							// spot in 0.5 s.
							gameObject.transform.localRotation = Quaternion.Euler( 0 ,180 ,0);
							_movetime = 0.5f;
						}
						else if ( pet_type == PET_KIND.RABBIT )
						{
							_readypos.x = -235;
							_readypos.y = -480;
							_readypos.z = -100;
							
							gameObject.transform.position = _readypos;
							_movetime = 0.5f;
						}
						else
						{
							if ( pet_type == PET_KIND.MOLE )
							{
								// The mole's afterimage marks the destination during the entrance;
								// READY2 hides it.
								pet_afterimage.renderer.enabled = true;
								pet_afterimage.transform.position = _destpos;
							}
							_readypos.x = -400;
							gameObject.transform.position = _readypos;
							
							_distance = Vector3.Distance(gameObject.transform.position, _destpos);
							// Chick and mole travel at a fixed speed. From x -400 to a target at x
							// 200, with equal y and z, the distance is 600, giving 1.8 s.
							_movetime = _distance * 0.003f;
						}

						pet_animSprite.Play(Get_AniName(pet_type, _state));
						break;
					}
						
					case PET_STATE.READY2:
					{
						if ( pet_type == PET_KIND.MOLE )
						{
							pet_afterimage.renderer.enabled = false;
						}

						pet_animSprite.Play(Get_AniName(pet_type, _state));
						break;
					}
						
					case PET_STATE.IDLE:
					{						
						pet_animSprite.Play(Get_AniName(pet_type, _state));
						if ( pet_type == PET_KIND.BIRD )
						{
							pet_animSprite.renderer.enabled = true;
							pet4_effect.renderer.enabled = false;
						}
						break;
					}
						
					case PET_STATE.MOVE:
					{
						bool bRotation = false;

						_destpos = Get_PetPosition(_state);
						// Five seconds is the default travel time; the mole keeps it and does not
						// turn to face its direction.
						_movetime = 5;

						// A rabbit about to attack heads to a board line's x at its usual height
						// instead of a random spot.
						if ( pet_type == PET_KIND.RABBIT && mbAttack == true)
						{
							_destpos = new Vector3(0, bar_script.obj_player.position.y - 150 , bar_script.obj_player.position.z - 2);
							_destpos.x = BaseGame.boardcontrol.GetRandomLineX();
						}

						_distance = Vector3.Distance(gameObject.transform.position, _destpos);
								
						// A target less than one unit away counts as reached, and the pet goes
						// straight to IDLE.
						if ( _distance < 1 )
						{
							Set_StateAction(PET_STATE.IDLE);
						}
						else
						{									
							if( pet_type == PET_KIND.BIRD )
							{
								_movetime = 0.1f;
								bRotation = true;
							}
							else if ( pet_type == PET_KIND.RABBIT || pet_type == PET_KIND.CHICK)
							{
								// Rabbit and chick move at 100 units per second, so 300 units
								// takes 3 s; the bird snaps there in 0.1 s.
								_movetime = _distance * 0.01f;
								bRotation = true;
							}
							
							// rotation
							if ( bRotation == true )
							{
								// Y rotation is 180 when heading toward larger x and 0 otherwise.
								if ( gameObject.transform.position.x < _destpos.x  )
								{
									gameObject.transform.localRotation = Quaternion.Euler( 0 ,180 ,0);
								}
								else
								{
									gameObject.transform.localRotation = Quaternion.Euler( 0 ,0 ,0);
								}
							}
							
							pet_animSprite.Play(Get_AniName(pet_type, _state));
							break;
						}
						break;
					}
						
					case PET_STATE.ACTION1:
					{
						// A rabbit attack takes two passes. The first ACTION1 sets mbAttack and
						// moves to a line; when that move ends, Set_EndState sees mbAttack and
						// re-enters ACTION1, which now clears the flag and plays the clip.
						if ( pet_type == PET_KIND.RABBIT && mbAttack == false)
						{
							mbAttack = true;
							Set_StateAction(PET_STATE.MOVE);
						}
						else
						{
							mbAttack = false;

							if ( pet_type == PET_KIND.BIRD )
							{
								gameObject.transform.localRotation = Quaternion.Euler( 0 ,0 ,0);
							}

							pet_animSprite.Play(Get_AniName(pet_type, _state));
							break;
						}
						break;
					}
						
					case PET_STATE.ACTION2:
					{
						if ( pet_type == PET_KIND.BIRD )
						{
							// The bird attack runs in sequence: ACTION1's clip ends, ACTION2 flies
							// to x -450 in 0.4 s, ACTION3 sweeps to x 450 in 1.5 s with the effect
							// and a sound, and ACTION4 returns to a random perch in 1.5 s before
							// Set_EndState.
							_movetime = 0.4f;
							_destpos = Get_PetPosition(_state);
						}

						pet_animSprite.Play(Get_AniName(pet_type, _state));
						break;
					}
						
					case PET_STATE.ACTION3:
					{
						if ( pet_type == PET_KIND.BIRD )
						{
							_movetime = 1.5f;
							_destpos = Get_PetPosition(_state);
							BaseGame.sound.Play_MultySound (CM_SOUND.SFX_PET4_EFFECT);

							pet4_effect.renderer.enabled = true;
							pet_animSprite.Play(Get_AniName(pet_type, _state));
						}
						
						break;
					}
						
					case PET_STATE.ACTION4:
					{
						if ( pet_type == PET_KIND.BIRD )
						{
							_movetime = 1.5f;
							_destpos = Get_PetPosition(_state);

							pet4_effect.renderer.enabled = false;
							pet_animSprite.Play(Get_AniName(pet_type, _state));
						}
						
						break;
					}			
				}

				break;
			}
		}
			

		// The tween's completion calls Complete_PetMove on this object, which advances the state
		// machine.
		if ( _movetime > 0.01f)
		{
			iTween.MoveTo(gameObject, 
				iTween.Hash(
					"position"	, _destpos,
					"time"			, _movetime,
					"easeType"		, "linear",
					"oncomplete"	, "Complete_PetMove", "oncompletetarget", gameObject));
		}
		
		// The banner slides in to x -320 over 0.5 s, then after a 1.5 s delay slides out to -560.
		// Its completion re-runs the current state.
		if ( pet_state == PET_STATE.ACTION1 || pet_state == PET_STATE.ACTION2 )
		{	// UISPRITE
			if ( isuisprite ==  true)
			{
				iTween.MoveTo(pet_uisprite.gameObject, 
					iTween.Hash(
						"x"		, -320,
						"time"			, 0.5f,
						"easeType"		, "easeInExpo" ));

				// move
				iTween.MoveTo(pet_uisprite.gameObject, 
					iTween.Hash(
						"x"			, -560,
						"time"			, 0.5f,
						"delay"			, 1.5f,
						"easeType"		, "easeOutExpo",
						"oncomplete"	, "Complete_UIspriteMove", "oncompletetarget", gameObject));

				// The sound id is offset by the kind's integer value, so pet sounds must be
				// consecutive in CM_SOUND starting at SFX_PET1.
				BaseGame.sound.Play_MultySound(CM_SOUND.SFX_PET1 + (int)pet_type);
			}
		}
	}
	
	void Init_InvokeValue(bool _isset )
	{
		isinvoke			= _isset;
		pet_invoke_Count	= 0;
	}
	
	void Set_EndState()
	{
		// A rabbit flagged to attack skips the normal choice and returns to ACTION1.
		if ( pet_type == PET_KIND.RABBIT && mbAttack == true)
		{
			Set_StateAction(PET_STATE.ACTION1);
			Init_InvokeValue(false);
			return;
		}
		
		if ( isinvoke ==  true)
		{
			switch( pet_type )
			{
				case PET_KIND.RABBIT:
				case PET_KIND.MOLE:
				case PET_KIND.CHICK:
				case PET_KIND.BIRD:
				{
					Set_StateAction(PET_STATE.ACTION1);
					Init_InvokeValue(false);
					break;
				}
			}
		}
		else
		{
			PET_STATE	_state;
			
			// After the bird's ACTION2 the pet goes to IDLE, and from IDLE it goes to MOVE. From
			// any other state, Random.Range(0, 2) yields 0 or 1, giving IDLE or the PET_STATE
			// value right after it.
			if ( pet_type == PET_KIND.BIRD && pet_state == PET_STATE.ACTION2)
			{
				_state = PET_STATE.IDLE;
			}
			else if ( pet_state == PET_STATE.IDLE )
			{
				_state = PET_STATE.MOVE;
			}
			else
			{
				_state = PET_STATE.IDLE + Random.Range(0, 2);
			}
			Set_StateAction(_state);
		}
	}
	
	/// <summary>
	/// Seconds the tiles have stayed stopped; reaching pet_invoke_Maxcount forces an attack
	/// whatever mbAttack holds.
	/// </summary>
	float		attatTime;

	void Updata_attatTime ()
	{
		if( BaseGame.game_state != GAME_STATE.GAME )
		{
			return;
		}

		if ( BaseGame.boardcontrol.tile_movestate == TILE_SPEED_STATE.STOP )
		{
			// During a bonus event the timer is zeroed every frame before deltaTime is added, so
			// it never passes one frame's time and no forced attack happens.
			if ( BaseGame.boardcontrol.bisBonusEvent == true )
			{
				attatTime = 0;	
			}
			
			attatTime += Time.deltaTime;
			
			if ( attatTime > pet_invoke_Maxcount )
			{
				// A mole in shield time returns without resetting the timer, so the check repeats
				// each frame and fires once the shield ends.
				if ( BaseGame.inShildTime == true && pet_type == PET_KIND.MOLE )
				{
					return;
				}
				attatTime = 0;
				// Clearing mbAttack makes a rabbit take the move-to-line route in ACTION1, and
				// stopping the clip lets ACTION1 start fresh.
				mbAttack = false;

				pet_animSprite.Stop();
				Set_StateAction(PET_STATE.ACTION1);
				Init_InvokeValue(false);
				Init_IdelValue();
			}	
		}
	}
	
	void Update_invoke ()
	{
		if( BaseGame.game_state != GAME_STATE.GAME )
		{
			return;
		}
		
		// Readiness builds only after playblockbreak reaches 2, and only while the pet idles or
		// moves.
		if ( BaseGame.playblockbreak >= 2 )
		{
			if ( pet_state == PET_STATE.IDLE || pet_state == PET_STATE.MOVE )
			{
				pet_invoke_Count += Time.deltaTime;
				
				// Passing the threshold only sets the flag. For a rabbit the attack begins at the
				// next Set_EndState, and the count keeps growing until Init_InvokeValue resets it.
				if ( pet_invoke_Count >  pet_invoke_Maxcount )
				{
					mbAttack = true;
				}
			}
		}
	}
	
	void Init_IdelValue()
	{
		pet_idle_Time	= 0;
	}
	
	void Update_Idletime()
	{		
		if ( BaseGame.game_state != GAME_STATE.GAME )
		{
			return;
		}
		
		// Idle time counts only while the tiles are stopped; after 2.5 s the pet picks its next
		// state through Set_EndState.
		if ( pet_state == PET_STATE.IDLE && BaseGame.boardcontrol.tile_movestate == TILE_SPEED_STATE.STOP )
		{
			pet_idle_Time += Time.deltaTime;
			
			if ( pet_idle_Time > pet_idle_MaxTime )
			{
				Init_IdelValue();
				Set_EndState();
			}
		}
	}
	
	/// <summary>
	/// iTween calls this when a pet move ends, and CompleteDelegate_Animation calls it directly for
	/// rabbit and chick action clips.
	/// </summary>
	void Complete_PetMove()
	{
		switch( pet_state )
		{
			case PET_STATE.READY1:
			{
				// The end of READY1's entrance move starts READY2, and READY2's clip completion
				// leads to IDLE.
				Set_StateAction(PET_STATE.READY2);
				break;
			}
				
			case PET_STATE.IDLE:
			case PET_STATE.MOVE:
			{				
				Set_EndState();
				break;
			}
				
			case PET_STATE.ACTION2:
			{
				// Set_EndState runs first and sets IDLE for the bird, which ACTION3 then replaces.
				Init_InvokeValue(false);
				Set_EndState();

				if ( pet_type == PET_KIND.BIRD)
				{
					Set_StateAction(PET_STATE.ACTION3);
				}
				break;
			}
				
			case PET_STATE.ACTION3:
			{
				Set_StateAction(PET_STATE.ACTION4);
				break;
			}
				
			case PET_STATE.ACTION4:
			{
				Set_EndState();
				break;
			}

			case PET_STATE.ACTION1:
			{
				// Rabbit and chick chain the end of ACTION1's clip into ACTION2.
				if ( pet_type == PET_KIND.RABBIT || pet_type == PET_KIND.CHICK )
				{
					if ( pet_state != PET_STATE.ACTION2 )
					{
						Set_StateAction ( PET_STATE.ACTION2 );
					}
				}
				break;
			}
		}
	}
	
	void Complete_UIspriteMove()
	{
		// Marks the banner as shown and re-applies the current state.
		isuisprite = true;
		Set_StateAction(pet_state);
	}
	
	private void Delegate_petAniEvent( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// These are frame events in the clips: "drop_ball" adds a ball to the board tagged as
		// coming from the pet, and "fire" launches the weapon.
		if ( frame.eventInfo == "drop_ball" )
		{
			BaseGame.boardcontrol.Add_MyBall(ADDBALL_TYPE.PET);
		}
		else if ( frame.eventInfo == "fire" )
		{
			Set_WaponState(true);

			if ( pet_type == PET_KIND.RABBIT )
			{
				BaseGame.effectsprite.Set_LaserEffect(gameObject.transform.position);
				BaseGame.sound.Play_MultySound (CM_SOUND.SFX_PET1_EFFECT);
			}
		}
	}
	
	void CompleteDelegate_Animation(tk2dAnimatedSprite sprite, int clipId)
	{
		// The end of READY2's clip moves the pet to IDLE. Rabbit and chick action clips hand off
		// to Complete_PetMove, and the end of the bird's ACTION1 clip starts its ACTION2 flight.
		if ( pet_state == PET_STATE.READY2 )
		{
			Set_StateAction(PET_STATE.IDLE);
		}
		else if ( pet_type == PET_KIND.RABBIT  || pet_type == PET_KIND.CHICK)
		{
			if ( pet_state == PET_STATE.ACTION1 || pet_state == PET_STATE.ACTION2 )
			{
				Complete_PetMove();
			}
		}
		else if ( pet_type == PET_KIND.BIRD && pet_state == PET_STATE.ACTION1 )
		{
			Set_StateAction ( PET_STATE.ACTION2 );
		}
	}

	/// <summary>
	/// Showing makes the weapon opaque and launches it; hiding disables all colliders and makes it
	/// transparent again. The second and third sprites are touched only during a bonus event.
	/// </summary>
	public void Set_WaponState( bool _isActive )
	{
		if( _isActive == true )
		{
			pet_waponsprite.color = new Color (1, 1, 1, 1);

			if( BaseGame.boardcontrol.bisBonusEvent == true )
			{
				pet_waponsprite1.color = new Color (1, 1, 1, 1);
				pet_waponsprite2.color = new Color (1, 1, 1, 1);
			}
			
			if ( pet_type == PET_KIND.RABBIT )
			{
				float _endPos;
				
				// The rabbit's laser starts 10 left of and 60 above the pet, then rises in 1 s to
				// 60 above the wall_top object.
				_endPos = GameObject.Find("wall_top").transform.position.y + 60;

				Vector3		_startPos;
				_startPos.x = gameObject.transform.position.x - 10;
				_startPos.y = gameObject.transform.position.y + 60;
				_startPos.z = gameObject.transform.position.z + -0.100000f;

				pet_waponsprite.transform.position = _startPos;
			
				// move
				iTween.MoveTo(pet_waponsprite.gameObject, 
					iTween.Hash(
						"y"				, _endPos,
						"time"			, 1.0f,
						"easeType"		, "linear",
						"oncomplete"	, "Complete_WapoinMove", "oncompletetarget", gameObject));
			}
			else if ( pet_type == PET_KIND.CHICK)
			{
				Vector3 _buttompos = Util_Game.Check_LowPos_TilePos();

				Vector3 _startpos;
				_startpos.x = gameObject.transform.position.x - 54;
				_startpos.y = gameObject.transform.position.y + 45;
				_startpos.z = _buttompos.z + -0.100000f;
				
				pet_waponsprite.transform.position = _startpos;

				// This is a three-point arc whose middle point sits halfway along x, raised by the
				// full vertical gap. A start of (100, -300) and an end of (-100, -500) give
				// distanceX 100 and distanceY 200; because the start x is larger, the middle point
				// is (0, -100).
				Vector3[] paths = new Vector3[3];
				paths [0] = pet_waponsprite.transform.position;//start
				paths [2] = _buttompos;//end
				float distanceX = Vector2.Distance (new Vector2 (paths [0].x, 0), new Vector2 (paths [2].x, 0)) / 2;
				float distanceY = Vector2.Distance (new Vector2 (paths [0].y, 0), new Vector2 (paths [2].y, 0));
				
				if (paths [0].x > paths [2].x) {
					paths [1] = new Vector3 (paths [0].x - distanceX, paths [0].y + distanceY, paths [0].z);
				} else {
					paths [1] = new Vector3 (paths [0].x + distanceX, paths [0].y + distanceY, paths [0].z);
				}
				
				// A 360-degree spin every 0.4 s loops until Complete_WapoinMove stops the sprite's
				// tweens.
				iTween.RotateAdd(pet_waponsprite.gameObject, 
				                 iTween.Hash(
					"z", 360, "time", 0.4, "easeType", "linear", "looptype", "loop"
					));

				iTween.MoveTo (pet_waponsprite.gameObject, iTween.Hash ("path", paths, "time", 0.7f, "easeType", "linear", 
				                                                 "oncomplete", "Complete_WapoinMove", "oncompletetarget", gameObject));

			}

			// In a bonus event all three sprites start at the mover_bar object and arc to fixed
			// points, using the same midpoint rule as the chick.
			if( BaseGame.boardcontrol.bisBonusEvent == true )
			{
				pet_waponsprite.transform.position = GameObject.Find("mover_bar").transform.position;
				pet_waponsprite1.transform.position = GameObject.Find("mover_bar").transform.position;
				pet_waponsprite2.transform.position = GameObject.Find("mover_bar").transform.position;
				
				Vector3[] paths = new Vector3[3];
				paths [0] = pet_waponsprite.transform.position;//start
				paths [2] = new Vector3(-190, 210, -49);//end
				float distanceX = Vector2.Distance (new Vector2 (paths [0].x, 0), new Vector2 (paths [2].x, 0)) / 2;
				float distanceY = Vector2.Distance (new Vector2 (paths [0].y, 0), new Vector2 (paths [2].y, 0));

				Vector3[] paths1 = new Vector3[3];
				paths1 [0] = pet_waponsprite1.transform.position;//start
				paths1 [2] = new Vector3(0, 292, -49);//end
				float distanceX1 = Vector2.Distance (new Vector2 (paths1 [0].x, 0), new Vector2 (paths1 [2].x, 0)) / 2;
				float distanceY1 = Vector2.Distance (new Vector2 (paths1 [0].y, 0), new Vector2 (paths1 [2].y, 0));

				Vector3[] paths2 = new Vector3[3];
				paths2 [0] = pet_waponsprite2.transform.position;//start
				paths2 [2] = new Vector3(200, 220, -49);//end
				float distanceX2 = Vector2.Distance (new Vector2 (paths2 [0].x, 0), new Vector2 (paths2 [2].x, 0)) / 2;
				float distanceY2 = Vector2.Distance (new Vector2 (paths2 [0].y, 0), new Vector2 (paths2 [2].y, 0));
				
				if (paths [0].x > paths [2].x) {
					paths [1] = new Vector3 (paths [0].x - distanceX, paths [0].y + distanceY, paths [0].z);
				} else {
					paths [1] = new Vector3 (paths [0].x + distanceX, paths [0].y + distanceY, paths [0].z);
				}

				if (paths1 [0].x > paths1 [2].x) {
					paths1 [1] = new Vector3 (paths1 [0].x - distanceX1, paths1 [0].y + distanceY1, paths1 [0].z);
				} else {
					paths1 [1] = new Vector3 (paths1 [0].x + distanceX1, paths1 [0].y + distanceY1, paths1 [0].z);
				}
				
				if (paths2 [0].x > paths2 [2].x) {
					paths2 [1] = new Vector3 (paths2 [0].x - distanceX2, paths2 [0].y + distanceY2, paths2 [0].z);
				} else {
					paths2 [1] = new Vector3 (paths2 [0].x + distanceX2, paths2 [0].y + distanceY2, paths2 [0].z);
				}

				iTween.RotateAdd(pet_waponsprite.gameObject, 
				                 iTween.Hash(
					"z", 360, "time", 0.4, "easeType", "linear", "looptype", "loop"
					));

				iTween.RotateAdd(pet_waponsprite1.gameObject, 
				                 iTween.Hash(
					"z", 360, "time", 0.4, "easeType", "linear", "looptype", "loop"
					));

				iTween.RotateAdd(pet_waponsprite2.gameObject, 
				                 iTween.Hash(
					"z", 360, "time", 0.4, "easeType", "linear", "looptype", "loop"
					));


				iTween.MoveTo (pet_waponsprite.gameObject, iTween.Hash ("path", paths, "time", 0.7f, "easeType", "linear", 
				                                                 "oncomplete", "Complete_WapoinMove", "oncompletetarget", gameObject));

				iTween.MoveTo (pet_waponsprite1.gameObject, iTween.Hash ("path", paths1, "time", 0.7f, "easeType", "linear", 
				                                                        "oncomplete", "Complete_WapoinMove", "oncompletetarget", gameObject));

				iTween.MoveTo (pet_waponsprite2.gameObject, iTween.Hash ("path", paths2, "time", 0.7f, "easeType", "linear", 
				                                                        "oncomplete", "Complete_WapoinMove", "oncompletetarget", gameObject));

			}

			// At launch only the rabbit's line collider is live; bomb colliders wait for
			// Complete_WapoinMove.
			if ( pet_type == PET_KIND.RABBIT )  
			{
				pet_lineCollider.enabled = true;
				pet_bombCollider.enabled= false;
				pet_bombCollider1.enabled= false;
				pet_bombCollider2.enabled= false;
			} else {
				pet_lineCollider.enabled = false;
				pet_bombCollider.enabled= false;
				pet_bombCollider1.enabled= false;
				pet_bombCollider2.enabled= false;
			}
		}
		else
		{
			pet_bombCollider.enabled= false;
			pet_bombCollider1.enabled= false;
			pet_bombCollider2.enabled= false;
			pet_lineCollider.enabled = false;

			pet_waponsprite.color = new Color (1, 1, 1, 0);

			if( BaseGame.boardcontrol.bisBonusEvent == true )
			{
				pet_waponsprite1.color = new Color (1, 1, 1, 0);
				pet_waponsprite2.color = new Color (1, 1, 1, 0);
			}
		}
	}
	
	/// <summary>
	/// iTween calls this when a weapon sprite's travel ends. Stopping the tweens on all three
	/// sprites also ends their looped spins.
	/// </summary>
	void Complete_WapoinMove()
	{
		if ( pet_type == PET_KIND.CHICK )  
		{
			pet_bombCollider.enabled= true;

			BaseGame.effectsprite.Set_BombEffect( pet_bombCollider.transform.position );
		}

		// Bonus blasts use radius 50 on all three colliders and play an effect at each one.
		if( BaseGame.boardcontrol.bisBonusEvent == true )
		{
			pet_bombCollider.enabled= true;
			pet_bombCollider1.enabled= true;
			pet_bombCollider2.enabled= true;
			
			pet_bombCollider.radius = 50;
			pet_bombCollider1.radius = 50;
			pet_bombCollider2.radius = 50;

			BaseGame.effectsprite.Set_BombEffect( pet_bombCollider.transform.position );
			BaseGame.effectsprite.Set_BombEffect1( pet_bombCollider1.transform.position );
			BaseGame.effectsprite.Set_BombEffect2( pet_bombCollider2.transform.position );
		}
		
		iTween.Stop(pet_waponsprite.gameObject);
		iTween.Stop(pet_waponsprite1.gameObject);
		iTween.Stop(pet_waponsprite2.gameObject);
		
		Set_DestroyWapen();
	}
	

	void Set_DestroyWapen()
	{
		// Zero restarts the countdown in Update_DestroyWapen. Colliders enabled on landing
		// therefore stay on until the second following Update, when Set_WaponState(false) turns
		// them off.
		m_delayTime = 0;

		if ( BaseGame.boardcontrol.bisBonusEvent == true )
		{
			BaseGame.boardcontrol.Set_Bonus_Break(true);// break
		}
	}
	
	void Update_DestroyWapen()
	{
		if ( m_delayTime < 2)
		{
			// The counter stops at 2, so the hide runs once per reset.
			m_delayTime++;
			
			if ( m_delayTime == 2 )
			{
				Set_WaponState(false);
			}
		}
	}
}
