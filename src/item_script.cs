/*
 * Handles a falling pickup. Set_ItemCreate(Type) caches the sprite and child effects on first use,
 * picks the clip and a random fall speed, and leaves the item inactive. Set_ItemCreate(Type,
 * position) places and activates it, and it uses the cached sprite, so the one-argument overload
 * must run first on each object. Update moves the item in unpaused GAME, pulls it toward the
 * player once magnetized, and removes it below y -1500. On touching the bar, a bonus kind flies to
 * its alphabet slot unless the board reports that letter as held or a bonus event is on; other
 * kinds are removed.
 */
using UnityEngine;

public class item_script : MonoBehaviour 
{
	bool isMagnet;
	bool isActive;
	bool isMoving;
	bool isBonusItem;

	public ITEM_KIND itemtype;
	private  tk2dAnimatedSprite animSprite;

	private GameObject obj_itemeffect;
	private GameObject obj_itemanieffect;
	private tk2dSprite sprite_itemeffect;
	private tk2dAnimatedSprite ani_itemeffect;

	Vector2 myPosition;
	/// <summary>
	/// Units per second, scaled by deltaTime in Update; only y is ever set, so items fall straight
	/// down.
	/// </summary>
	Vector3 movePosition;
	Vector3 velocity = Vector3.zero;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () 
	{
		if( BaseGame.game_state == GAME_STATE.GAME && 
		   BaseGame.isPause == false )
		{
			// -> Force
			if( isMoving )
			{
				transform.position += movePosition * Time.deltaTime;
			}
			Update_Magnet();
			Update_BonusItem();
			if( transform.position.y < -1500 )
			{
				BaseGame.boardcontrol.RemoveGameitem(gameObject);
			}
		}
	}
	
	string Get_AniName( ITEM_KIND Type, TILE_STATE State )
	{
		// Both tables are indexed by enum value, so their order must match ITEM_KIND and
		// TILE_STATE; kind index 9 at state index 0 yields item_coin_00.
		string[] EString = new string[(int)ITEM_KIND.MAX] 
		{
			"fire", "fire", "gune", "magnetic", "multy", "large", "small", "bonus5","hammer",
			"coin","heart_small", "heart_big","bonus1", "bonus2", "bonus3","bonus4", "speed", "bonus6",
			"bonus7", "bonus8",  "coin3", "shild"
		};
		string[] SString = new string[(int)TILE_STATE.MAX]
		{
			"00", "01", "02"
		};
		
		return "item_" + EString[(int)Type] + "_" + SString[(int)State];
	}
	
	//Click으로 만들었을 경우.
	public void Set_ItemCreate(ITEM_KIND Type, Vector3 _position)
	{
		itemtype = Type;

		string strName = Get_AniName(Type, TILE_STATE.IDLE);
		
		//코인3개아이템의 경우 Wave위치를 판단해 다른 아이템을 설정해준다.
		if(strName == "item_coin3_00")
		{
    		// Wave level 7 and above uses item_coin3_2, levels 4 to 6 use item_coin3_1, and lower
    		// levels keep the default clip.
    		if (BaseGame.playwavelevel > 6) {
    			strName = "item_coin3_2";
    		}
			else if (BaseGame.playwavelevel > 3) {
				strName = "item_coin3_1";
			}
			else {
    			strName = "item_coin3_00";
			}			
		}

		animSprite.Play(strName);

		myPosition = _position;
		transform.position = new Vector3(myPosition.x, myPosition.y, BoardControl.startPosition.z-1 );
		Set_Active(true);
	}
	
	
	//tile5가 파괴됐을 경우.
	public void Set_ItemCreate(ITEM_KIND Type)
	{
		if( animSprite == null )
		{
			animSprite = GetComponent<tk2dAnimatedSprite>();
			
			obj_itemeffect = ObjectTools.findChild(this.gameObject, "item_effect");
			sprite_itemeffect = obj_itemeffect.GetComponent<tk2dSprite>();
			
			obj_itemanieffect = ObjectTools.findChild(this.gameObject, "item_ani_effect");
			ani_itemeffect = obj_itemanieffect.GetComponent<tk2dAnimatedSprite>();
			
		}
		itemtype = Type;
		animSprite.Play(Get_AniName(Type, TILE_STATE.IDLE));
		// Starts inactive and parked at BoardControl.endPosition until the positioned overload
		// activates it.
		Set_Active(false);
		movePosition = Vector3.zero;
		// Falls at 300 to 350 units per second, or 450 to 550 on a bonus stage.
		movePosition.y = Random.Range(-350f, -300f);

		// 보스판 아이템 위치 변동
		if(BaseGame.boardcontrol.bisBonusStage)
		{
			movePosition.y = Random.Range(-550f, -450f) ;
		}
	}
	public void Set_Active( bool _isActive )
	{
		isActive = _isActive;
		isMoving = _isActive;
		transform.localScale = BoardControl.generalScale;
		
		obj_itemeffect.transform.localScale = Vector3.one;
		               
		// The collider follows the active flag, so a parked item cannot trigger pickups.
		this.transform.collider.enabled = _isActive;
		if(_isActive == false)
		{
			isMoving = false;
			transform.position = BoardControl.endPosition;
			animSprite.Stop();
			// Coin, speed and hammer items never start the glow tweens, so only the other kinds
			// have tweens to stop.
			if( itemtype != ITEM_KIND.COIN &&
			   itemtype != ITEM_KIND.SPEED &&
			   itemtype != ITEM_KIND.HAMMER )
			{
				iTween.Stop(obj_itemeffect);
			}
			sprite_itemeffect.color = new Color(1,1,1,0);
		}
		else
		{
			if( itemtype != ITEM_KIND.COIN &&
			   itemtype != ITEM_KIND.SPEED &&
			   itemtype != ITEM_KIND.HAMMER )
			{
				sprite_itemeffect.color = new Color(1,1,1,1);
				
				//Determine iTween arguments
				iTween.RotateAdd( obj_itemeffect, 
				                 iTween.Hash("z", 360, 
					        "time", 2, 
					        "easeType", "linear", 
					        "looptype", "loop"));
				
				// The glow spins a full turn every 2 s in a loop and pulses its scale toward 0.7
				// in ping-pong.
				obj_itemeffect.ScaleTo(new Vector3(0.7f, 0.7f, 1), 0.6f, 0, EaseType.linear, LoopType.pingPong);
			}
		}
		
		// Both flags reset, so reactivation drops any magnet pull or bonus state.
		isMagnet = false;
		isBonusItem = false;
	}
	public void Set_Magnet()
	{
		isMoving = false;
		isMagnet = true;
	}



	void Update_Magnet()
	{
		if( isMagnet )
		{
			velocity = bar_script.obj_player.position - transform.position;

			
			float distance = velocity.magnitude;
			// Snaps onto the player once the distance is under about 0.45 units; otherwise the
			// step is ten times the distance per second, so at 50 units and 60 fps it moves about
			// 8.3 units.
			if( velocity.sqrMagnitude < 0.2f )
			{
				transform.position = bar_script.obj_player.position;
			}
			else
			{
				velocity.Normalize();
				transform.position +=  velocity * Time.deltaTime*(distance/0.1f);
			}
		}
	}

	public void Set_BonusItem()
	{
		tk2dAnimatedSprite sprit = this.GetComponent<tk2dAnimatedSprite>();

		if( itemtype == ITEM_KIND.BONUS_5 )
			itemtype = ITEM_KIND.SPEED;

		// If the name table order matches ITEM_KIND, BONUS_1 sits at 12, giving item_bonus1_01
		// here and alphabet index 0 below; BONUS_5 is first replaced by SPEED and uses its value.
		sprit.Play("item_bonus" + ((int)itemtype - 11) + "_01");

		ani_itemeffect.color = new Color(1,1,1,1);
		transform.position = new Vector3(bar_script.obj_player.position.x, bar_script.obj_player.position.y + 40, -140);
		ani_itemeffect.Play("effect_bonus");
		isBonusItem = true;


		// When the board reports the letter as already held, or during any bonus event, the item
		// is removed instead of flown.
		if( !BaseGame.boardcontrol.Check_GetAlphabet((int)itemtype -12) && !BaseGame.boardcontrol.bisBonusEvent )
		{
			bonusItemMove((int)itemtype);
		}
		else
		{
			BaseGame.boardcontrol.RemoveGameitem(gameObject);
		}

	}

	void bonusItemMove(int index)
	{
		// The target is found by name; index 12 gives 01_alphabet.
		GameObject target = GameObject.Find( "0" +(index - 11) + "_alphabet");
		
		TweenPosition tw = gameObject.AddComponent<TweenPosition>();
		tw.method= UITweener.Method.EaseOut;
		tw.style= UITweener.Style.Once;
		tw.eventReceiver = gameObject;
		tw.from = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		tw.to = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, -200);
		tw.callWhenFinished ="repositionEnd";
		tw.duration = 1.0f;
		tw.enabled = true;
		
		// Called as the flight starts, so a later pickup of the same letter is checked after this
		// call.
		BaseGame.boardcontrol.Check_SetAlphabet((int)itemtype -12);
	}
	
	void repositionEnd()
	{
		// Each flight adds its own tween component, removed on arrival before the board is told
		// which letter landed.
		Destroy(gameObject.GetComponent<TweenPosition>());

		BaseGame.boardcontrol.Set_BonusAlphabet((int)itemtype -12);
	}
	
	//Bonus Item
	void Update_BonusItem()
	{
		//보너스 아이템에만 적용되는 것이닷!
		if( itemtype < ITEM_KIND.BONUS_1 || 
		   itemtype > ITEM_KIND.BONUS_8 )
		   return;
		
		if( isBonusItem == true )
		{
			// Hides the bonus effect once its clip has stopped.
			if( ani_itemeffect.IsPlaying("effect_bonus") == false )
			{
				ani_itemeffect.color = new Color(1,1,1,0);
			}
		}
	}
	
	
	
	
	
	public bool Get_Active()
	{
		return isActive;
	}
	void OnTriggerEnter( Collider other )
	{


		if( other.gameObject.name == "mover_bar" )  			//안전장치 벽에 닿으면 삭제.
		{
			Set_Active(false);
			// The board hears of every kind before the switch, bonus or not.
			BaseGame.boardcontrol.Set_GameItemState(itemtype);

			switch( itemtype )
			{
			case ITEM_KIND.BONUS_5:
			case ITEM_KIND.BONUS_1:
			case ITEM_KIND.BONUS_2:
			case ITEM_KIND.BONUS_3:
			case ITEM_KIND.BONUS_4:
			case ITEM_KIND.BONUS_6:
			case ITEM_KIND.BONUS_7:
			case ITEM_KIND.BONUS_8:
				{
					Set_BonusItem();
				}
				break;
			default:
				BaseGame.boardcontrol.RemoveGameitem(gameObject);
				break;
			}
		}
		else if( other.gameObject.name == "wall_bottom" )  			//하단 벽에 닿으면 삭제.
		{
			Set_Active(false);
			BaseGame.boardcontrol.RemoveGameitem(gameObject);
		}
		else if ( other.gameObject.name == "mover_magnetcollider" )
		{
			// Only coins, hearts and bonus kinds react to the magnet collider; others keep
			// falling.
			switch( itemtype )
			{
			case ITEM_KIND.BONUS_5:
			case ITEM_KIND.COIN:
			case ITEM_KIND.HEART_SMALL:
			case ITEM_KIND.HEART_BIG:
			case ITEM_KIND.BONUS_1:
			case ITEM_KIND.BONUS_2:
			case ITEM_KIND.BONUS_3:
			case ITEM_KIND.BONUS_4:
			case ITEM_KIND.BONUS_6:
			case ITEM_KIND.BONUS_7:
			case ITEM_KIND.BONUS_8:
			case ITEM_KIND.COIN_DIA:
				Set_Magnet();
				break;
			}
		}
	}
}
