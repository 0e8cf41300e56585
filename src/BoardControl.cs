/*
 * Runs the board of a ball-and-block round. It lays out a rows-by-columns grid from its own
 * transform and keeps block objects in two pools, PlayingTiles and EmptyTiles. It also spawns
 * dropped item objects, tracks up to ball_maxcount balls, and drives the bonus letter sequence.
 * Local_Start must run before init_Data, because the step sizes it computes feed
 * Set_GridPositions; init_Data builds the pools once, and Init_BoardValue or Reset_BoardValue
 * reset per-round values. Each frame Update ramps ball speed, fades the hammer overlay and
 * advances the bonus effect, while FixedUpdate moves blocks down. Grid values are static and the
 * instance is published through BaseGame.boardcontrol, so other scripts read this state directly.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BoardControl : MonoBehaviour {
	
	private const string ITEM_PREFAB = "Prefabs/Item_Prefabs";
    /// <summary>
    /// Grid size shared by every user of the static fields. Local_Start divides the board's local
    /// scale by these, so a board 650 wide over 13 columns gives stepX 50.
    /// </summary>
    internal static int rows = 25;//25;
    internal static int columns = 13;//13;
    /// <summary>
    /// Cell width and height in world units; the half steps offset the first cell so grid positions
    /// sit at cell centres rather than corners.
    /// </summary>
    internal static float stepX = 0;
    internal static float stepY = 0;
    internal static float halfStepX = 0;
    internal static float halfStepY = 0;
	
	[SerializeField]	public GameObject ParentGameObject;
	[SerializeField]	public GameObject Block_Prefabs;
	[SerializeField]	public GameObject Item_Prefabs;

	
	/// <summary>
	/// Holds the item_state that was current before the last non-pickup item, so Set_GameItemState
	/// can tell when FIRE has just been replaced.
	/// </summary>
	private ITEM_KIND item_restate;
	public ITEM_KIND item_state;

    internal static Vector3 generalScale = new Vector3(1f, 1f, 1f);
	
	/// <summary>
	/// Number of item objects init_Data instantiates up front; set to 1 there.
	/// </summary>
	private int item_Maxcount;
    /// <summary>
    /// World position of the centre of the top-left cell, recomputed by Local_Start and
    /// Set_GridPositions.
    /// </summary>
    internal static Vector3 startPosition = new Vector3(0, 0, 0);
    internal static Vector3 endPosition = new Vector3(-800, 0, 100);

    private Vector3 boardPosition = new Vector3(0, 0, 0);
    private Vector3 boardScale = new Vector3(0, 0, 0);

    internal static Int32[,] m_blockType = null;
	internal static Int32[,] m_itemType = null; 

    /// <summary>
    /// Block pools: a block lives in exactly one list at a time, moving to EmptyTiles when broken.
    /// A null PlayingTiles tells init_Data that the pools still have to be built.
    /// </summary>
    internal static List<PlayingTile> PlayingTiles = null;
    internal static List<PlayingTile> EmptyTiles = null;
	/// <summary>
	/// Every item object created by Instantiate_Gameitem; RemoveGameitem destroys an entry and
	/// takes it out of this list.
	/// </summary>
	private	List<ItemTile>	itemEmptyList = null;

	/// <summary>
	/// Ball speed level, 0 to 100; Update_BallSpeed raises it by one each time m_ballTime passes
	/// m_ballMaxTime.
	/// </summary>
	public int m_ballSpeed;
	private int	m_ballTime = 0;
	private int m_ballMaxTime = 0;

	/// <summary>
	/// ball_mainIndex is the ball new balls copy position and velocity from; ball_currentcount is
	/// the number of live balls, kept between 0 and ball_maxcount.
	/// </summary>
	public int ball_mainIndex;
	public int ball_currentcount;
	public int ball_maxcount;
	public List<ball_script> ballList;  

	public TILE_SPEED_STATE tile_movestate;
	private int tile_moveCount;
	private int tile_moveMaxCount;
	private bool istile_moveUpdate = false;

	/// <summary>
	/// The hammer overlay's alpha, faded from 1 toward 0 while ishamer_update is set.
	/// </summary>
	private bool ishamer_update = false;
	private float hamer_effect_value = 0.0f;
	private tk2dSprite	game_effect_glass;
	
	/// <summary>
	/// Eight letter sprites and their per-letter state (-1 not collected, 1 collected);
	/// Init_BonusItem fills only the first eight of the ten effect slots.
	/// </summary>
	public tk2dSprite[] obj_bonusitem = new tk2dSprite[8];
	public tk2dAnimatedSprite[] obj_bonuseffect = new tk2dAnimatedSprite[10];
	public int[] bonus_itemIndex = new int[8]; 
	public BONUS_EFFECT m_effecttype = BONUS_EFFECT.NULL;
	public bool bisBonusEvent = false;
	public bool isBonusEffect = false;
	public bool bisBonusStage = false;
	
	/// <summary>
	/// Despite the name, receives the game's elapsedTime when a bonus sequence starts.
	/// </summary>
	public float Old_Hp = 0.0f;
	public 	int prev_loadlevel;	
	
	/// <summary>
	/// One counter per animation-complete delegate, so each delegate advances the bonus sequence
	/// only on its first call after Set_BonusItem_Effect resets them.
	/// </summary>
	private int m_count1;
	private int m_count2;
	private int m_count3;
	
	private tk2dSprite	showtime_effect;
	private tk2dAnimatedSprite ani_bonuseffect1;
	private tk2dAnimatedSprite ani_bonuseffect2;
	
	/// <summary>
	/// Remaining-tile count at which Auto_gune fires, taken from the skill level; 0 turns the
	/// feature off.
	/// </summary>
	public int autoGuneCount;
	
	/// <summary>
	/// Spends one unit of shopitem_buy[1] at round start and saves at once before switching the
	/// shield on. Set_ItemGune also draws on this same slot.
	/// </summary>
	public void Local_Start() {    		
		if ( SaveLoad.instance.shopitem_buy[1] > 0 ) {
			SaveLoad.instance.shopitem_buy[1] --;
			SaveLoad.instance.Save_Data ();
			
			BaseGame.useShild = true;
			GameObject.Find ("wall_shild").SendMessage("init");
		} else {
		}
		
		autoGuneCount = SaveLoad.instance.chr_skill3_level;
		
		BaseGame.boardcontrol = this.GetComponent<BoardControl>();
		
		// Example: a local scale of 650 by 1250 gives stepX 50 and stepY 50, so halfStepX and
		// halfStepY are 25.
		stepX = this.transform.localScale.x / columns;
        stepY = this.transform.localScale.y / rows;
		
        halfStepX = stepX / 2;
        halfStepY = stepY / 2;
		
        boardPosition = this.transform.position;
        boardScale = this.transform.localScale;
        // Left edge plus half a cell and top edge minus half a cell. With x at 0 and width 650
        // that is -325 + 25 = -300; z is one unit behind the board.
        startPosition = new Vector3((boardPosition.x - boardScale.x / 2) + halfStepX, (boardPosition.y + boardScale.y / 2) - halfStepY, boardPosition.z + 1);

        generalScale = new Vector3(1f, 1f, 1f);
		
		m_effecttype = BONUS_EFFECT.NULL;
		
		showtime_effect = GameObject.Find ("10_showtime_effect").GetComponent<tk2dSprite>();
		ani_bonuseffect1 = GameObject.Find("20_bonus_effect").GetComponent<tk2dAnimatedSprite>();
		ani_bonuseffect2 = GameObject.Find("30_bonus_shoot_effect").GetComponent<tk2dAnimatedSprite>();
    }

    /// <summary>
    /// Fills GridPositions with every cell centre, using the boardScale and half steps from
    /// Local_Start, so it needs Local_Start to have run first. With steps of 50, column 2 row 3
    /// lies at startPosition.x + 100, startPosition.y - 150.
    /// </summary>
    public void Set_GridPositions() {
        boardPosition = this.transform.position;
		// The transform's y is replaced with 50, so the top row is placed from y = 50 +
		// boardScale.y/2 - halfStepY whatever the board's height in the scene.
		boardPosition = new Vector3 (transform.position.x, 50, transform.position.z);
        startPosition = new Vector3((boardPosition.x - boardScale.x / 2) + halfStepX, (boardPosition.y + boardScale.y / 2) - halfStepY, boardPosition.z + 1);
		
		float tempX;
		float tempY=0;
		
        for (int col = 0; col < columns; col++) {
            for (int row = 0; row < rows; row++) {
                tempX = startPosition.x + (col * stepX);
                tempY = startPosition.y - (row * stepY);
                GridPositions.SetPosition(col, row, tempX, tempY);
            }
        }
    }
	
	/// <summary>
	/// Destroys the block objects in both pools and the ball objects, then nulls the lists so the
	/// next init_Data rebuilds everything.
	/// </summary>
	public void Clear_Data() {
        if (PlayingTiles != null) {
            foreach (PlayingTile tile in PlayingTiles) {
                if (tile.Tile != null) {
                    Destroy(tile.Tile);
                }
                tile.Tile = null;
            }
            PlayingTiles = null;
        }
		
        if (EmptyTiles != null) {
            foreach (PlayingTile tile in EmptyTiles) {
                if (tile.Tile != null) {
                    Destroy(tile.Tile);
                }
                tile.Tile = null;
            }
            EmptyTiles = null;
        }

		if ( ballList != null ) {
			foreach (ball_script scrip in ballList){
				if ( scrip != null ) Destroy(scrip.gameObject);
			}
			ballList = null;
		}		
	}
	
	/// <summary>
	/// Builds the pools only when PlayingTiles is null, so repeated calls between Clear_Data calls
	/// do nothing. The grid is laid out before any block is created.
	/// </summary>
	public void init_Data() {    		
		if ( PlayingTiles == null ){
			Set_GridPositions();
	        PlayingTiles = new List<PlayingTile>();
	        EmptyTiles = new List<PlayingTile>();
			ballList = new List<ball_script>();
			
			// All 100 pooled blocks start inactive in EmptyTiles, scaled to generalScale and
			// parented under ParentGameObject.
			for (int i = 0; i < 100; i++) {
	            EmptyTiles.Add(new PlayingTile(Instantiate(Block_Prefabs) as GameObject, BLOCK_KIND.BLUE));
	            EmptyTiles[i].Tile.transform.localScale = generalScale;
	            EmptyTiles[i].Tile.transform.parent = ParentGameObject.transform;
	            EmptyTiles[i].blockScript.Set_Active(false);
	        }			
			
			itemEmptyList = new List<ItemTile>();
			
			item_Maxcount = 1;
			
			// Called before any item object exists, so it only records NULL as item_state; the
			// NULL kind matches no case in the switch.
			Set_GameItemState(ITEM_KIND.NULL);
			
			itemEmptyList.Clear();
			for (int i=0; i<item_Maxcount; i++) {
				Instantiate_Gameitem(i);
			}
			
			ball_currentcount = 1;
			ball_maxcount = 5;
			ballList.Clear();
			// Balls are scene objects found by name, "ball_1" through "ball_5"; list index i holds
			// ball i+1.
			for ( int i=0; i<ball_maxcount; i++){
				ballList.Add(GameObject.Find("ball_"+(i+1)).GetComponent<ball_script>());
			}						
		}				
	}
	
	/// <summary>
	/// Full per-round reset: hammer overlay off, tile movement stopped, balls back to one, all item
	/// objects destroyed. Reset_BoardValue leaves tile movement and items untouched.
	/// </summary>
	public void Init_BoardValue() {   		
		Set_HammerEffect(false);	
		Init_TileMoveSpeed(true);
		Init_Ball();		
		Init_GameItem();		
	}
	
	public void Reset_BoardValue(){
		Set_HammerEffect(false);	
		Init_Ball();
	}

	/// <summary>
	/// Tile movement runs on the physics step, so its counters count fixed steps, not rendered
	/// frames.
	/// </summary>
	void FixedUpdate(){		
		Update_TilePosition();
	}
	
	void Update() {
		
		// Auto-applies a purchased fire item once per run of fireball_count: while playing, if
		// fireball_count is not already 1 and stock remains, it spends one, saves, and sets
		// fireball_count to 1 so later frames skip this branch.
		if ( BaseGame.fireball_count != 1 && 0< SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_FIRE] ) {
			if ( BaseGame.game_state == GAME_STATE.GAME ) {
				BaseGame.fireball_count = 1;
				SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_FIRE] --;
				SaveLoad.instance.Save_Data ();
		
				Set_ItemFire();
			}
		}

		Update_HammerEffect();
		Update_BallSpeed();
		Update_Alphabet();

		// The START phase ends when the "bonus_effect_3" clip stops playing; the letters are then
		// cleared and the showtime zoom begins.
		if (isBonusEffect && m_effecttype == BONUS_EFFECT.START && !ani_bonuseffect1.IsPlaying("bonus_effect_3")) {
			Clear_BonusItem();
			Effect_Change_State(BONUS_EFFECT.SHOWTIME_IN);
		}
	}

	/// <summary>
	/// Counts frames only while playing, unpaused and after at least one block break. With
	/// m_ballMaxTime 300, speed goes up one level every 301 frames and stops at 100.
	/// </summary>
	private void Update_BallSpeed(){
		if ( BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause ) {
			return;
		}	
		
		if ( BaseGame.playblockbreak > 0){
			m_ballTime ++;
			if ( m_ballTime > m_ballMaxTime){
				m_ballTime = 0;
				m_ballSpeed ++;
				if ( m_ballSpeed > 100)m_ballSpeed = 100;
			}	
		}
	}

    /// <summary>
    /// With _isall, every block is deactivated and returned to EmptyTiles. Otherwise only blocks
    /// already inactive are moved. The loop runs backwards because RemoveAt shifts later entries
    /// down.
    /// </summary>
    public void Break_BoardTile(bool _isall) {
		for ( int i=PlayingTiles.Count-1; i>=0; i--){
			if ( _isall ) {
				PlayingTiles[i].blockScript.Set_Active(false);
				EmptyTiles.Add(PlayingTiles[i]);
				PlayingTiles.RemoveAt(i);					
			}else {
				if ( !PlayingTiles[i].blockScript.Get_Active() ){	
					EmptyTiles.Add(PlayingTiles[i]);
					PlayingTiles.RemoveAt(i);					
					
					// Checked after each removal, so Auto_gune fires when the count passes through
					// autoGuneCount exactly. With autoGuneCount 3 it fires as the fourth-last
					// block goes and 3 remain.
					if ( getTileCount() == autoGuneCount && autoGuneCount >0 ) {
						Auto_gune ();
					} 
				}				
			}			
		}
		
		if ( !_isall) {	
			Util_Game.Check_CurrentWavetile();
		}					
	}
	
	/// <summary>
	/// Zeroes the move counter and selects STOP, which also clears istile_moveUpdate.
	/// </summary>
	private void Init_TileMoveSpeed(bool isSetMaxCount){
		tile_moveCount = 0;
		Set_TileMoveState(TILE_SPEED_STATE.STOP);
	}

	/// <summary>
	/// Only FAST and STOP change the update flag and max count; any other state changes
	/// tile_movestate alone and leaves the earlier flag and max count in force.
	/// </summary>
	public void Set_TileMoveState(TILE_SPEED_STATE _state){
		tile_movestate = _state;
		switch(_state){
			case TILE_SPEED_STATE.FAST:
				tile_moveMaxCount = 1;
				istile_moveUpdate = true;
				break;
			case TILE_SPEED_STATE.STOP:
				istile_moveUpdate = false;
				break;
		}
	}
	
	/// <summary>
	/// Velocity is -1 by default and -6 when FAST; the speed item's -50 overrides both. Only active
	/// blocks are moved.
	/// </summary>
	private void Set_TileMoveNow(bool _isitem){
		float moveVelocity = -1f;
		if ( tile_movestate == TILE_SPEED_STATE.FAST) {
			moveVelocity = -6f;
		}
		if ( _isitem ) {
			moveVelocity = -50f;
		} 	
		
		for ( int i=0; i<PlayingTiles.Count; i++){
			if ( PlayingTiles[i].blockScript.Get_Active() ) {
				PlayingTiles[i].blockScript.Move_Block(moveVelocity);
			}
		}
	}
	
	/// <summary>
	/// Makes two passes, first counting the active breakable blocks and then copying their x
	/// positions, and returns one x at random. It returns 0 when no block qualifies.
	/// </summary>
	public float GetRandomLineX(){

		int		count = 0;
		int		i;
		int		checkCount = 0;
		
		float	newPosX = 0;
		
		for ( i=0; i<PlayingTiles.Count; i++){
			if ( PlayingTiles[i].blockScript.Get_Active() && PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK ) {
				count ++;
			}
		}
		
		if ( count == 0 ){
			return 0;	
		}
		
		float[] tempX = new float[count];		
		
		for ( i=0; i<PlayingTiles.Count; i++){
			if ( PlayingTiles[i].blockScript.Get_Active() && PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK  ) {
				tempX[checkCount] = PlayingTiles[i].Tile.transform.position.x ;
				checkCount ++;
			}
		}
		
		// The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
		// count-1.
		newPosX = tempX[( UnityEngine.Random.Range ( 0, count))];
		
		tempX = null;
		Debug.Log("New Pos = " + newPosX);
		return newPosX;
	}
	
	/// <summary>
	/// tile_moveCount only counts up here and is reset only by Init_TileMoveSpeed. For FAST, with
	/// max 1, blocks are moved on every fixed step from the second one on.
	/// </summary>
	private void Update_TilePosition(){
		if ( BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause  || !istile_moveUpdate) {
			return;
		}			
		
		if ( tile_movestate != TILE_SPEED_STATE.STOP){        
			tile_moveCount ++;
			if ( tile_moveCount > tile_moveMaxCount){
				Set_TileMoveNow(false);
			}	
		}		
	}
	
	/// <summary>
	/// Fires only while playing, outside the bonus stage, and when the gune animation is idle, so
	/// overlapping triggers are dropped.
	/// </summary>
	public void Auto_gune(){
		
		if ( BaseGame.game_state != GAME_STATE.GAME ){
			return;
		}
		
		gune_script	data = GameObject.Find("01_gune_animation").GetComponent<gune_script>();
		if ( data.Get_State() == GUNE_STATE.NONE && !bisBonusStage)	{
			Debug.Log ("Set_AutoGune");
			data.Set_AutoAction();	
		}
	}

	/// <summary>
	/// Outside the bonus stage, free gune_count is spent before the purchased slot. With gune_count
	/// 2 and shopitem_buy[1] 1, one call zeroes gune_count and keeps the purchased unit. The item
	/// counter display is refreshed after each use.
	/// </summary>
	public void Set_ItemGune(){
		
		if ( BaseGame.game_state != GAME_STATE.GAME ){
			return;
		}
		
		gune_script	data = GameObject.Find("01_gune_animation").GetComponent<gune_script>();
		if ( data.Get_State() == GUNE_STATE.NONE){
			
			// In the bonus stage the action runs even with no stock, and nothing is spent.
			if ( bisBonusStage ) {
				Debug.Log ("Set_ItemGune");
				data.Set_Action();	
			}

			if ( SaveLoad.instance.shopitem_buy[1] + BaseGame.gune_count > 0){
				data.Set_Action();
				
				if ( !bisBonusStage ) {
					if ( BaseGame.gune_count > 0 ) {
						BaseGame.gune_count = 0;
					}else {
						SaveLoad.instance.shopitem_buy[1] --;
						SaveLoad.instance.Save_Data ();					
					}
				}
				
				BaseGame.gamecontrol.Update_GuneItemCount();
			}
		}
	}	

	/// <summary>
	/// Passes the current tile count to the fever action; does nothing outside the bonus stage.
	/// </summary>
	public void Set_ItemGuneFeverMode(){
		if ( bisBonusStage ) {
			gune_script	data = GameObject.Find("01_gune_animation").GetComponent<gune_script>();
			data.Set_ActionFever(PlayingTiles.Count);
		}
	}
	
	public int getTileCount(){
		return PlayingTiles.Count;
	}
	
	/// <summary>
	/// Walks backwards because RemoveGameitem shrinks itemEmptyList; the list ends empty and
	/// item_state returns to NULL.
	/// </summary>
	public void Init_GameItem(){
		for ( int i=itemEmptyList.Count-1; i>=0; i--){
			itemEmptyList[i].itemScript.Set_Active(false);
			RemoveGameitem(itemEmptyList[i].itemScript.gameObject);
		}
		
		Set_GameItemState(ITEM_KIND.NULL);
	}
	
	/// <summary>
	/// Appends a new object and then configures the last entry; a NULL kind creates nothing.
	/// </summary>
	public void Create_GameItem(ITEM_KIND _kind, Vector3 _position){
		if ( _kind != ITEM_KIND.NULL ) {
			Instantiate_Gameitem(itemEmptyList.Count);
			itemEmptyList[itemEmptyList.Count-1].itemScript.Set_ItemCreate(_kind, _position);
		}
	}
	
	/// <summary>
	/// _index must equal the list's count before the Add, or the lookup below parents a different
	/// entry. Both callers pass exactly that.
	/// </summary>
	private void Instantiate_Gameitem(int _index){
		GameObject itemObj  = Instantiate(Item_Prefabs) as GameObject;
		ItemTile data = new ItemTile(itemObj, ITEM_KIND.NULL);			
		itemEmptyList.Add(data);
		itemEmptyList[_index].Itemobj.transform.parent = ParentGameObject.transform;		
	}
	
	/// <summary>
	/// Removes only the first match. The break is required because changing a List inside foreach
	/// makes the enumerator throw on its next step.
	/// </summary>
	public void RemoveGameitem(GameObject p){
		if ( p == null ){
			return;
		}
		
		foreach (ItemTile data in itemEmptyList){
			if ( data.Itemobj == p ) {
				Destroy(data.Itemobj);
				itemEmptyList.Remove(data);
				break;
			}
		}				
	}
	
	/// <summary>
	/// Pickups (coins, hearts, bonus letters, diamond coin) apply their effect without touching
	/// item_state. Any other kind shifts the current state into item_restate first.
	/// </summary>
	public void Set_GameItemState(ITEM_KIND _kind){
		
		if ( _kind != ITEM_KIND.COIN && _kind != ITEM_KIND.HEART_SMALL && _kind != ITEM_KIND.HEART_BIG && _kind != ITEM_KIND.BONUS_1 && _kind != ITEM_KIND.BONUS_2 && _kind != ITEM_KIND.BONUS_3 && _kind != ITEM_KIND.BONUS_4 && 
			_kind != ITEM_KIND.BONUS_5 && _kind != ITEM_KIND.BONUS_6 && _kind != ITEM_KIND.BONUS_7 && _kind != ITEM_KIND.BONUS_8 && _kind != ITEM_KIND.COIN_DIA ) {
			item_restate = item_state;			
			item_state = _kind;
		}
			
		switch(_kind){
		case ITEM_KIND.FIRE:
			// During a bonus event FIRE, GUNE, MAGNETIC and MULTY have no effect, but item_state
			// has already been updated.
			if ( BaseGame.boardcontrol.bisBonusEvent) break;
			
			Set_FireBallControl(true);		
			BaseGame.barscript.Set_BarState(BAR_TYPE.NORMAL, BAR_STATE.CURRENT);
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_ITEM_FIRE);			
			break;
		case ITEM_KIND.GUNE:
			if ( BaseGame.boardcontrol.bisBonusEvent) break;
			
			BaseGame.padgunescript.Set_ActivePadGune(true);
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_ITEM_GUNE);			
			break;			
		case ITEM_KIND.MAGNETIC:
			if ( BaseGame.boardcontrol.bisBonusEvent) break;
			
			BaseGame.barscript.Set_Magnetic(true);
			BaseGame.barscript.Set_BarState(BAR_TYPE.NORMAL, BAR_STATE.CURRENT);
			break;			
		case ITEM_KIND.MULTY:	
			if ( BaseGame.boardcontrol.bisBonusEvent) break;
			
			Add_MyBall(ADDBALL_TYPE.ITEM);
			StartCoroutine(DelayTime(2));       
			Add_MyBall(ADDBALL_TYPE.ITEM);
			break;			
		case ITEM_KIND.LARGE:
			BaseGame.barscript.Set_BarState(BAR_TYPE.LARGE, BAR_STATE.CURRENT); 
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_ITEM_LONGPAD); 
			break;			
		case ITEM_KIND.SMALL:
			BaseGame.barscript.Set_BarState(BAR_TYPE.SMALL, BAR_STATE.CURRENT); 
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_ITEM_SHORTPAD); 
			break;			
		case ITEM_KIND.SPEED:
			// Gives active blocks a single -50 push, and only while tiles are moving.
			if ( BaseGame.boardcontrol.tile_movestate != TILE_SPEED_STATE.STOP) {
				Set_TileMoveNow (true);	
			}
			break;			
		case ITEM_KIND.HAMMER:
			Set_HammerEffect(true);
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_ITEM_HAMMER);
			break;
		case ITEM_KIND.COIN:
			BaseGame.gamecontrol.Set_PlusGameGold(1);
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_COIN);
			BaseGame.barscript.GetCoinEff();
			break;
		case ITEM_KIND.HEART_SMALL:
			BaseGame.gamecontrol.Set_PlusHP(5);
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_COIN);
			break;
		case ITEM_KIND.HEART_BIG:
			BaseGame.gamecontrol.Set_PlusHP(15);
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_COIN);
			break;
		case ITEM_KIND.BONUS_1:
		case ITEM_KIND.BONUS_2:
		case ITEM_KIND.BONUS_3:
		case ITEM_KIND.BONUS_4:
		case ITEM_KIND.BONUS_5:
		case ITEM_KIND.BONUS_6:
		case ITEM_KIND.BONUS_7:
		case ITEM_KIND.BONUS_8:
			BaseGame.gamecontrol.Set_PlusGameScore(40);
			break;
		case ITEM_KIND.COIN_DIA:
			// Gold tiers by wave: above 6 gives 150, 4 to 6 gives 100, and anything lower gives
			// 50. Wave 5 yields 100.
			if(BaseGame.playwavelevel > 6) {
				BaseGame.gamecontrol.Set_PlusGameGold(150);
			} else if(BaseGame.playwavelevel > 3) {
				BaseGame.gamecontrol.Set_PlusGameGold(100);
			} else {
				BaseGame.gamecontrol.Set_PlusGameGold(50);
			}
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_COIN);
			BaseGame.barscript.GetCoinEff();
			break;
		case ITEM_KIND.SHILD:
			GameObject.Find("wall_shild").SendMessage("initShild");
			break;
			
		}	
		
		// Turns fire off when a non-pickup item replaces FIRE. After FIRE then LARGE, item_restate
		// is FIRE and item_state is LARGE, so balls go back to NORMAL; a coin picked up during
		// FIRE leaves fire running.
		if ( item_state != ITEM_KIND.FIRE && item_restate == ITEM_KIND.FIRE) {
			Set_FireBallControl(false);
		}
	}
	
    private IEnumerator DelayTime(float time) {
        yield return new WaitForSeconds(time);
    }
	
	/// <summary>
	/// Looks up the overlay sprite on first use. Turning it on sets alpha 1 and flips each axis
	/// with a one-in-two chance, because Random.Range(0, 2) yields 0 or 1. Turning it off sets
	/// alpha 0.
	/// </summary>
	private void Set_HammerEffect(bool _isset){
		
		if ( null == game_effect_glass ) {
			game_effect_glass = GameObject.Find("03_game_effect_glass").GetComponent <tk2dSprite>();
		}
		
		if ( _isset ) {
			hamer_effect_value = 1.0f;
			
			int rand_x = UnityEngine.Random.Range (0, 2);
			int rand_y = UnityEngine.Random.Range (0, 2);
			if ( rand_x != 0 ) {
				game_effect_glass.FlipX();
			}
			if ( rand_y !=0 ) {
				game_effect_glass.FlipY();
			}
		}else {
			hamer_effect_value = 0.0f;
		}
		
		game_effect_glass.color= new Color(1, 1, 1, hamer_effect_value);
		ishamer_update = _isset;
	}
	
	private void Update_HammerEffect(){
		if ( BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause  ) {
			return;
		}		
		if ( ishamer_update ){
			// Going down 0.004 per frame from 1, the overlay takes about 250 frames to fade before
			// Set_HammerEffect(false) ends the update.
			hamer_effect_value -= 0.004f;
			if ( hamer_effect_value < 0) {
				Set_HammerEffect(false);
			}else {
				game_effect_glass.color= new Color(1, 1, 1, hamer_effect_value);				
			}
		}		
	}
	
	//ball control---------------------
	public void Set_BallSpeed(int _set){
		// Restarts the ramp: the timer goes back to 0 and the threshold to 300 frames per level.
		m_ballSpeed = _set;
		m_ballTime = 0;
		m_ballMaxTime = 300;
	}

	/// <summary>
	/// Only ball 0 starts active; balls 1 to 4 are initialised inactive.
	/// </summary>
	private void Init_Ball(){
		Set_BallSpeed(0);
		
		Debug.Log ("reSet_BallSpeed");
		
		ball_mainIndex = 0;
		ball_currentcount = 1;
		for ( int i=0; i<ball_maxcount;i++ ){
			if ( i < ball_currentcount) {
				ballList[i].Init_Ball(i, true);	
			}else {
				ballList[i].Init_Ball(i, false);	
			}
		}
	}
	
	public void Set_ItemFire(){
		Set_GameItemState(ITEM_KIND.FIRE);
	}
	
	public void Set_BallAllRemove(){
		ball_mainIndex = 0;
		ball_currentcount = 0;
		for ( int i=0; i<ball_maxcount;i++ ){
			ballList[i].Init_Ball(i, false);	
		}
	}
	
	public void Set_BallAllStop(){
		for ( int i=0; i<ball_maxcount;i++ ){
			ballList[i].Stop_Ball();
		}		
	}
	
	//add_type : 0- item   1- pet
	public void Add_MyBall(ADDBALL_TYPE _type){
		
		ball_currentcount ++;
		
		if ( ball_currentcount > ball_maxcount ){
			ball_currentcount = ball_maxcount;	
		}
		
		for ( int i=0; i<ball_maxcount;i++ ){
			if ( !ballList[i].Get_Active() ){
				
				if ( _type == ADDBALL_TYPE.ITEM) {
					ballList[i].Add_Ball(ballList[ball_mainIndex].gameObject.transform.position, ballList[ball_mainIndex].Get_Velocity());
				} else {
					ballList[i].Add_Ball(new Vector3(BaseGame.petscript.Get_Position().x-1, BaseGame.petscript.Get_Position().y+55 , BaseGame.petscript.Get_Position().z), ballList[ball_mainIndex].Get_Velocity());
				}
				
				break;	
			}
		}
	}
	
	/// <summary>
	/// When the last ball goes, the count is held at 0, the warning wall is shown, fire is turned
	/// off and the life check runs. The main index then moves to the first active ball.
	/// </summary>
	public void Lost_MyBall(){
		
		ball_currentcount --;
		
		if ( ball_currentcount <= 0 ) {
			BaseGame.warningwall.Show = true;
			
			ball_currentcount = 0;
			
			Set_FireBallControl(false);
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUDN_DIE);
			
			BaseGame.gamecontrol.Check_MyLife();
		}
		
		ball_mainIndex = Check_MainBallIndex();
	}
	
	/// <summary>
	/// Returns 0 when no ball is active, the same value as when ball 0 is the first active one.
	/// </summary>
	public int Check_MainBallIndex(){
		int mainIndex=0;
		for ( int i=0; i<ball_maxcount;i++ ){
			if ( ballList[i].Get_Active() ){
				
				mainIndex = i;
				break;
			}
		}

		return mainIndex;
	}
	
	/// <summary>
	/// Turning fire on sets active balls to FIRE and makes active breakable blocks trigger
	/// colliders, which report overlaps instead of bouncing balls. Turning it off resets every ball
	/// and every block, NOBREAK included.
	/// </summary>
	public void Set_FireBallControl(bool _isset){
		
		for ( int i=0; i<ball_maxcount;i++ ){
			
			if ( _isset ) {
				if ( ballList[i].Get_Active()) {
					ballList[i].Set_State(BALL_STATE.FIRE);
				}
			}	else {
				ballList[i].Set_State(BALL_STATE.NORMAL);
			}						
		}
		
		for ( int i=0; i<PlayingTiles.Count; i++){
			if ( _isset ) {
				if ( PlayingTiles[i].blockScript.Get_Active()&& PlayingTiles[i].blockScript.MyType != BLOCK_KIND.NOBREAK ) {
					PlayingTiles[i].Tile.collider.isTrigger = true;
				}
			}else {
				PlayingTiles[i].Tile.collider.isTrigger = false;
			}
			
		}
	}
	
	/// <summary>
	/// Binds letter sprites and effects by name, "01_alphabet" through "08_alphabet", then hides
	/// each letter and marks it uncollected.
	/// </summary>
	public void Init_BonusItem(){
		for ( int i=0; i<8; i++ ) {
			if ( i < 8 ) {
				obj_bonusitem[i] = GameObject.Find ("0"+(i+1)+"_alphabet").GetComponent<tk2dSprite>();
				obj_bonuseffect[i] = GameObject.Find ("0"+(i+1)+"_alphabet_effect").GetComponent<tk2dAnimatedSprite>();
			}			
			
			obj_bonusitem[i].color = new Color(1,1,1,0);			
			bonus_itemIndex[i] = -1;
		}
	}

	public void Clear_BonusItem(){
		for ( int i=0; i<8; i++ ) {
			obj_bonusitem[i].color = new Color(1,1,1,0);			
			bonus_itemIndex[i] = -1;
		}
	}	
	
	public void Set_Bonus_Event(){
		Init_Ball();
	}
	
	/// <summary>
	/// Runs only while the effect state is NULL, so calls during a running sequence are ignored. It
	/// resets the balls and the three delegate counters before entering START.
	/// </summary>
	public void Set_BonusItem_Effect(){
		
		if (Get_State () == BONUS_EFFECT.NULL) {

			Old_Hp	=	0.0f;
			Old_Hp = BaseGame.gamecontrol.elapsedTime;
			
			Set_Bonus_Event();
			bisBonusEvent = true;
			
			prev_loadlevel = -1;
			
			m_count1 = 0;
			m_count2 = 0;
			m_count3 = 0;			

			Effect_Change_State(BONUS_EFFECT.START);
		}
	}
	
	/// <summary>
	/// Phases chain as follows: START's clip ending is caught in Update and leads to SHOWTIME_IN.
	/// Each iTween completion moves on to SHOWTIME_OUT and then BOMB. The completion delegates
	/// carry ANI1 to ANI2 to ANI3, and ANI4 to COMPLETE.
	/// </summary>
	public void Effect_Change_State(BONUS_EFFECT _index){
		
		m_effecttype = _index;
		
		switch ( _index ){
		case BONUS_EFFECT.START:
			ani_bonuseffect1.color = new Color(1,1,1,1);			
			ani_bonuseffect1.Play("bonus_effect_3");
			ballList[0].hideParticle();
			ballList[0].renderer.enabled = false;
			
			break;
		case BONUS_EFFECT.SHOWTIME_IN:
			showtime_effect.color = new Color(1,1,1,1);
			
			// iTween calls the oncomplete method by name on the oncompletetarget object, so the
			// private handlers below must keep these exact names.
			iTween.ScaleTo(showtime_effect.gameObject, iTween.Hash("x", 1, 
														 		 "y", 1,
														 		 "z", 1,
														 		 "time", .75f,
														         "delay", .25,
														         "easetype", "spring",
														         "loopType", "none",  
														   	 "oncomplete", "ShowTime_Effect_In",
							  								"oncompletetarget", this.gameObject
							 ));							
			BaseGame.sound.Play_Loop(CM_SOUND.SOUND_BAOBAB_GET);
			break;
		case BONUS_EFFECT.SHOWTIME_OUT:
			iTween.ScaleTo(showtime_effect.gameObject, iTween.Hash("x", 0, 
														 		 "y", 0,
														 		 "z", 0,
														 		 "time", .75f,
														         "delay", .25,
														         "easetype", "spring",
														         "loopType", "none",  
														   	 "oncomplete", "ShowTime_Effect_Out",
							  								"oncompletetarget", this.gameObject
							 ));							
			break;
		case BONUS_EFFECT.BOMB:
			BaseGame.petscript.Set_WaponState(true);
			break;
		case BONUS_EFFECT.ANI1:
			iTween.Stop(showtime_effect.gameObject);
			showtime_effect.color = new Color(1,1,1,0);	
			
			ani_bonuseffect1.color = new Color(1,1,1,0);
			
			ani_bonuseffect2.color = new Color(1,1,1,1);	
			ani_bonuseffect2.Play("bonus_effect_1");
			ani_bonuseffect2.animationCompleteDelegate = Ani1_CompleteDelegate;
			BaseGame.sound.Play_Loop(CM_SOUND.SFX_BEAR2);
			
			Set_LightEffect();
			break;
		case BONUS_EFFECT.ANI2:
			BaseGame.sound.Stop_Loop();
			
			// Attack clips play with the sprite moved down to y -520; COMPLETE moves it back to 0.
			ani_bonuseffect2.transform.localPosition = new Vector3(0f,-520, -50);					
			ani_bonuseffect2.Play("bonus_effect_2_1");				
			ani_bonuseffect2.animationCompleteDelegate = Ani2_CompleteDelegate;
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEARGUNE2);
			
			break;		
		case BONUS_EFFECT.ANI3:
			ani_bonuseffect2.Play("bonus_effect_2_3");	
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEARGUNE2);
			
			Set_ItemGuneFeverMode();
			
			// ANI3 sets no new delegate, so the one from ANI2 stays attached; its counter is
			// already 1, so it cannot advance the sequence again.
			isBonusEffect = false;
			break;
		case BONUS_EFFECT.ANI4:
			ani_bonuseffect2.Play("bonus_effect_2_2");				
			ani_bonuseffect2.animationCompleteDelegate = Ani3_CompleteDelegate;
			BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BEARGUNE2);
			
			break;	
		case BONUS_EFFECT.COMPLETE :
			ani_bonuseffect2.transform.localPosition = new Vector3(0f,-0, -50);					
			ani_bonuseffect2.color = new Color(1,1,1,0);
			// Overrides the assignment at the top of this method, leaving the state NULL so a
			// later Set_BonusItem_Effect can start a new sequence.
			m_effecttype = BONUS_EFFECT.NULL;
			
			Reset_LightEffect();
			
			ballList[0].showParticle();
			break;
		}		
	}
	
	private void Reset_LightEffect(){
		MeshRenderer light1 = GameObject.Find ("05_background_light1").GetComponent<MeshRenderer>();
		MeshRenderer light2 = GameObject.Find ("06_background_light2").GetComponent<MeshRenderer>();
		MeshRenderer light3 = GameObject.Find ("07_background_light3").GetComponent<MeshRenderer>();
		MeshRenderer light4 = GameObject.Find ("08_background_light4").GetComponent<MeshRenderer>();
		
		light1.enabled = false;
		light2.enabled = false;
		light3.enabled = false;
		light4.enabled = false;		
	}
	
	private void Set_LightEffect(){
		MeshRenderer light1 = GameObject.Find ("05_background_light1").GetComponent<MeshRenderer>();
		MeshRenderer light2 = GameObject.Find ("06_background_light2").GetComponent<MeshRenderer>();
		MeshRenderer light3 = GameObject.Find ("07_background_light3").GetComponent<MeshRenderer>();
		MeshRenderer light4 = GameObject.Find ("08_background_light4").GetComponent<MeshRenderer>();
		
		light1.enabled = true;
		light2.enabled = true;
		light3.enabled = true;
		light4.enabled = true;
		
		light1.transform.localRotation = Quaternion.Euler(0,0,-15);
		light2.transform.localRotation = Quaternion.Euler(0,0,15);
		light3.transform.localRotation = Quaternion.Euler(0,0,15);
		light4.transform.localRotation = Quaternion.Euler(0,0,-15);
		
		// Each light swings between -15 and 15 degrees over one second, back and forth, until its
		// tween is stopped.
		iTween.RotateTo (light1.gameObject, iTween.Hash("z", 15, "time", 1.0f, "delay", 0, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		iTween.RotateTo (light2.gameObject, iTween.Hash("z", -15, "time", 1.0f, "delay", 0, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		iTween.RotateTo (light3.gameObject, iTween.Hash("z", -15, "time", 1.0f, "delay", 0, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		iTween.RotateTo (light4.gameObject, iTween.Hash("z", 15, "time", 1.0f, "delay", 0, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));		
	}
	
	private void ShowTime_Effect_In(){
		BaseGame.boardcontrol.Effect_Change_State(BONUS_EFFECT.SHOWTIME_OUT);
	}
	
	private void ShowTime_Effect_Out(){
		
		BaseGame.sound.Stop_Loop();
		
		BaseGame.boardcontrol.Effect_Change_State(BONUS_EFFECT.BOMB);
	}
	
	/// <summary>
	/// Only the first completion after a reset moves to ANI2; later completions just increase the
	/// counter.
	/// </summary>
	void Ani1_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {	       
		if (m_count1 < 1) {
			Effect_Change_State(BONUS_EFFECT.ANI2);
		}
		m_count1++;
	}
	
	void Ani2_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {	       
		if (m_count2 < 1) {
			Effect_Change_State(BONUS_EFFECT.ANI3);
		}
		m_count2++;
	}
	
	void Ani3_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {	       
		if (m_count3 < 1) {
			Effect_Change_State(BONUS_EFFECT.COMPLETE);
		}
		m_count3++;
	}	

	public BONUS_EFFECT Get_State(){
		return m_effecttype;
	}
	
	public bool Check_GetAlphabet(int index){
		
		if ( bonus_itemIndex[index] == 1 ) {
			return true;
		}
		return false;
	}	
	
	
	/// <summary>
	/// Marks a letter collected. Once all eight are set and no bonus effect is running, it raises
	/// bisBonusEvent before starting the sequence and sets isBonusEffect after it.
	/// </summary>
	public void Check_SetAlphabet(int index){
		
		if ( bonus_itemIndex[index] != 1 )	{
			bonus_itemIndex[index] = 1;
		}
		
		int iscount =0;
		for ( int i=0; i<8; i++)	{
			if ( bonus_itemIndex[i] == 1) {		
				iscount ++;
			}
		}
		
		if ( iscount == 8 ) {
			if ( !BaseGame.boardcontrol.isBonusEffect){
				
				BaseGame.boardcontrol.bisBonusEvent = true;
				BaseGame.boardcontrol.Set_BonusItem_Effect ();	
				BaseGame.boardcontrol.isBonusEffect = true;
			}
		}
	} 	
	
	/// <summary>
	/// Shows the letter sprite unless a bonus event is active and clears dropped copies of that
	/// letter. It reads bonus_itemIndex but never sets it, so Check_SetAlphabet must mark the
	/// letter first.
	/// </summary>
	public void Set_BonusAlphabet(int index){
		
		int iscount =0;
		if ( !BaseGame.boardcontrol.bisBonusEvent ) {		
			obj_bonusitem[index].color = new Color(1,1,1,1);
		}
		
		for (int i=itemEmptyList.Count-1; i>=0; i--){			
			// Removes dropped items of this letter, matched by their offset from BONUS_1. Walks
			// backwards because RemoveGameitem takes entries out of the same list.
			if ( (int)itemEmptyList[i].itemScript.itemtype - (int)ITEM_KIND.BONUS_1 == index) {
				itemEmptyList[i].itemScript.Set_Active (false);
				RemoveGameitem(itemEmptyList[i].itemScript.gameObject);
			}
		}	
		
		for ( int i=0; i<8; i++)	{
			if ( bonus_itemIndex[i] == 1) {		
				iscount ++;
			}
		}
		
		// Once all eight letters are collected and no effect is running, every letter sprite is
		// hidden again.
		if ( iscount == 8 ) {
			if ( !BaseGame.boardcontrol.isBonusEffect){
				
				Debug.Log ("BONUS_EFFECT.START");
				
				for( int i=0; i<8; i++ )	{
					obj_bonusitem[i].color = new Color(1,1,1,0);					
				}	
			}
		}
	} 	

	private void Update_Alphabet(){
	}
	
	/// <summary>
	/// Breaks every block at its own position with the bonus effect, walking backwards over
	/// PlayingTiles.
	/// </summary>
	public void Set_Bonus_Break(bool _isall) {
		
		for ( int i=PlayingTiles.Count-1; i>=0; i--){
			
			PlayingTiles[i].blockScript.Break_Block(true, PlayingTiles[i].blockScript.gameObject.transform.position, EFFECT_BLOCK.BONUS);
		}
	}	
}
