/*
 * Handles a pooled block tile. Set_TileCreate(BLOCK_KIND) prepares an inactive block; the overload
 * with a position activates it on the board. Hits from balls, bullets, pets and special colliders
 * call Break_Block. Depending on the block's kind, it animates an unbreakable block, downgrades a
 * two-hit block, or deactivates the block, spawns an item, scores and plays an effect. Reaching
 * the bottom wall removes the block without scoring. Inactive blocks sit at
 * BoardControl.endPosition with their collider disabled.
 */
using System;
using UnityEngine;

public class block_script : MonoBehaviour
{
    
    private bool isActive = false;
    private Transform myTransform;
    private BLOCK_KIND Type;
    private tk2dAnimatedSprite animSprite;
    private Vector2 myPosition;
    /// <summary>
    /// Wave index, set on creation and zeroed on deactivation.
    /// </summary>
    private int myWaveIndex = 0;
    /// <summary>
    /// Item preset for this block; NULL makes Break_Block roll a random drop instead.
    /// </summary>
    private ITEM_KIND myItemkind;
    
    string Get_AniName(BLOCK_KIND Type, TILE_STATE State)
    {
        // Indexes 0 and 1 both map to "01". For example, type index 3 in state index 1 gives
        // "block_03_01".
        string[] ani_type = new string[12] { "01", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11" };
        string[] ani_state = new string[] { "00", "01", "02" };
        return "block_" + ani_type[(int)Type] + "_" + ani_state[(int)State];
    }
    
    private void Change_State(BLOCK_KIND _type, TILE_STATE _state)
    {
        this.Type = _type;
        animSprite.Play(Get_AniName(Type, _state));
    }
    
    /// <summary>
    /// Uses animSprite, which only the other overload fetches, so that overload must have run
    /// first. x and y come from _position; z comes from BoardControl.startPosition.
    /// </summary>
    public void Set_TileCreate(BLOCK_KIND _type, ITEM_KIND _item, int _playwave, Vector3 _position)
    {
        // Set before Set_Active, which uses it when parking a block.
        myTransform = transform;
        Set_Active(true);
        Change_State(_type, TILE_STATE.IDLE);
        myPosition = _position;
        transform.localPosition = new Vector3(myPosition.x, myPosition.y, BoardControl.startPosition.z);
        transform.localScale = BoardControl.generalScale;
        this.Wave = _playwave;
        myItemkind = _item;
    }
    
    public void Set_TileCreate(BLOCK_KIND _type)
    {
        if (animSprite == null)
        {
            animSprite = GetComponent<tk2dAnimatedSprite>();
        }
        myTransform = transform;        
        myTransform.localScale = BoardControl.generalScale;

        // Starts inactive: parked at endPosition with its collider off and wave 0.
        Set_Active(false);

        myItemkind = ITEM_KIND.NULL;
        Change_State(_type, TILE_STATE.IDLE);
    }
    
    public void Set_Active(bool _isActive)
    {
        isActive = _isActive;
        if (_isActive == false)
        {
            this.Wave = 0;
            myTransform.localPosition = BoardControl.endPosition;
        }
        
        transform.collider.enabled = _isActive;
        // After any activation change the collider is solid, not a trigger.
        collider.isTrigger = false;
    }
    
    public bool Get_Active()
    {
        return isActive;
    }    
    internal BLOCK_KIND MyType
    {
        get { return Type; }
        set { Type = value; }
    }
    internal int Wave
    {
        get { return myWaveIndex; }
        set { myWaveIndex = value; }
    }
    
    public void Move_Block(float _posy)
    {
        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y + _posy, myTransform.position.z);
    }

    public void Break_Block(bool _issound, Vector3 _position, EFFECT_BLOCK _effecttype)
    {
        // A BONUS hit on a two-hit block treats it as red, so it breaks at once.
        if(Type == BLOCK_KIND.TWOBLOCK && _effecttype == EFFECT_BLOCK.BONUS)
        {
            Type = BLOCK_KIND.RED;
        }
        
        // An unbreakable block only plays its ANI clip; it stays active and gives no score.
        if (Type == BLOCK_KIND.NOBREAK)
        {
            Change_State(Type, TILE_STATE.ANI);
        }
        else if (Type == BLOCK_KIND.TWOBLOCK && BaseGame.boardcontrol.item_state != ITEM_KIND.FIRE)
        {
            // For a two-hit block with no FIRE item active: outside a bonus event it becomes
            // ONEBLOCK. During a bonus event it spawns COIN if its item was SMALL in the bonus
            // stage, otherwise NULL, and the block stays.
            if (BaseGame.boardcontrol.bisBonusEvent)
            {
                if (!BaseGame.boardcontrol.bisBonusStage)
                {
                    myItemkind = ITEM_KIND.NULL;
                }
                else
                {
                    if (myItemkind == ITEM_KIND.SMALL)
                    {
                        myItemkind = ITEM_KIND.COIN;
                    }
                    else
                    {
                        myItemkind = ITEM_KIND.NULL;
                    }
                }
                BaseGame.boardcontrol.Create_GameItem(myItemkind, new Vector3(transform.position.x, transform.position.y, transform.position.z));
            }
            else
            {
                Change_State(BLOCK_KIND.ONEBLOCK, TILE_STATE.IDLE);
            }
        }
        else
        {
            // Preset items get the same bonus-event conversion. BONUS_5 becomes SHILD when
            // BaseGame.useShild is set.
            if (myItemkind != ITEM_KIND.NULL)
            {
                if (BaseGame.boardcontrol.bisBonusEvent)
                {
                    if (!BaseGame.boardcontrol.bisBonusStage)
                    {
                        myItemkind = ITEM_KIND.NULL;
                    }
                    else
                    {
                        if (myItemkind == ITEM_KIND.SMALL)
                        {
                            myItemkind = ITEM_KIND.COIN;
                        }
                        else
                        {
                            myItemkind = ITEM_KIND.NULL;
                        }
                    }
                }
                
                if(myItemkind == ITEM_KIND.BONUS_5 && BaseGame.useShild == true){
                    Debug.Log("ITEM_KIND.SHILD");
                    myItemkind = ITEM_KIND.SHILD;    
                }
                
                BaseGame.boardcontrol.Create_GameItem(myItemkind, new Vector3(transform.position.x, transform.position.y, transform.position.z));
            }
            else
            {
                // Rolls 0..149 against the cumulative thresholds Get_ItemDrop(1..5). With
                // thresholds 10, 15, 20, 25 and 30, a roll of 17 gives HEART_SMALL, and any roll
                // of 30 or more gives nothing.
                int _itemRand = UnityEngine.Random.Range(0, 150);
                ITEM_KIND _itemkind = ITEM_KIND.NULL;
                if (_itemRand < DataManager.instance.Get_ItemDrop(1))
                {
                    _itemkind = ITEM_KIND.COIN;
                }
                else if(_itemRand >= DataManager.instance.Get_ItemDrop(1) && _itemRand < DataManager.instance.Get_ItemDrop(2))
                {
                    _itemkind = ITEM_KIND.COIN_DIA;
                }else if (_itemRand >= DataManager.instance.Get_ItemDrop(2) && _itemRand < DataManager.instance.Get_ItemDrop(3))
                {
                    _itemkind = ITEM_KIND.HEART_SMALL;
                }
                else if (_itemRand >= DataManager.instance.Get_ItemDrop(3) && _itemRand < DataManager.instance.Get_ItemDrop(4))
                {
                    _itemkind = ITEM_KIND.HEART_BIG;
                }
                else if (_itemRand >= DataManager.instance.Get_ItemDrop(4) && _itemRand < DataManager.instance.Get_ItemDrop(5))
                {
                    // Picks one of the eight bonuses with equal chance.
                    int _rand2 = UnityEngine.Random.Range(0, 8);
                    switch (_rand2)
                    {
                        case 0:
                            _itemkind = ITEM_KIND.BONUS_1;
                            break;
                        case 1:
                            _itemkind = ITEM_KIND.BONUS_2;
                            break;
                        case 2:
                            _itemkind = ITEM_KIND.BONUS_3;
                            break;
                        case 3:
                            _itemkind = ITEM_KIND.BONUS_4;
                            break;
                        case 4:
                            _itemkind = ITEM_KIND.BONUS_5;
                            break;
                        case 5:
                            _itemkind = ITEM_KIND.BONUS_6;
                            break;
                        case 6:
                            _itemkind = ITEM_KIND.BONUS_7;
                            break;
                        case 7:
                            _itemkind = ITEM_KIND.BONUS_8;
                            break;
                    }
                }
                else
                {
                    _itemkind = ITEM_KIND.NULL;
                }

                // A bonus event overrides the roll: nothing outside the bonus stage; in the stage
                // a coin, or a diamond coin when a second roll is 86..99 (14 in 100).
                if (BaseGame.boardcontrol.bisBonusEvent)
                {
                    _itemkind = ITEM_KIND.NULL;
                    if (BaseGame.boardcontrol.bisBonusStage)
                    {
                        _itemkind = ITEM_KIND.COIN;
                        int _itemRand2 = UnityEngine.Random.Range(0, 100);
                        if (_itemRand2 > 85)
                        {
                            _itemkind = ITEM_KIND.COIN_DIA;
                        }
                    }
                }
                
                if (_itemkind != ITEM_KIND.NULL)
                {
                    BaseGame.boardcontrol.Create_GameItem(_itemkind, new Vector3(transform.position.x, transform.position.y, transform.position.z));
                }
            }
            // Deactivates the block and notifies the board before scoring; the score and effect
            // use _position.
            Init_Breaktile();                                         
            BaseGame.gamecontrol.Check_BlockScore(Type, _position);        
            BaseGame.effectsprite.Set_Effect(true, _position, _effecttype);                
        }
        if (_issound == true)
        {
            // The sound is offset from SFX_BLOCKBREAK_01 by Type minus 1. Type may have been
            // changed above (to RED or ONEBLOCK), and unbreakable blocks play it too.
            BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BLOCKBREAK_01 + ((int)Type - 1));
        }
    }
    public void Init_NoBreakTile()
    {
        // Shows the normal effect and deactivates the block without an item or score.
        BaseGame.effectsprite.Set_Effect(true, transform.position, EFFECT_BLOCK.NORMAL);        
        Set_Active(false);
    }
    private void Init_Breaktile()
    {
        // Parks the block and tells the board that one tile has gone.
        Set_Active(false);                        
        BaseGame.boardcontrol.Break_BoardTile(false);
    }
    
    void OnCollisionEnter(Collision other)
    {
        // A ball hit breaks the block with sound; the bottom wall removes it without scoring.
        if (other.gameObject.tag == "ball_obj")
        {
            Break_Block(true, transform.position, EFFECT_BLOCK.NORMAL);
        }
        else if (other.gameObject.name == "wall_bottom")
        {
            Init_Breaktile();
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        // Triggers are ignored after GAMEEND. Bullets break blocks silently, and the gune and line
        // colliders select the GUNE and LAGER effects.
        if(BaseGame.game_state == GAME_STATE.GAMEEND) return;
        if (other.gameObject.tag == "ball_obj")
        {
            Break_Block(true, transform.position, EFFECT_BLOCK.NORMAL);
        }
        else if (other.gameObject.tag == "bullet_obj") {
            Break_Block(false, transform.position, EFFECT_BLOCK.NORMAL);
        }
        else if (other.gameObject.name == "wall_bottom")
        {
            Init_Breaktile();
        }
        else if (other.gameObject.name == "pet_bombcollider" || other.gameObject.name == "pet_animation")
        {
            Break_Block(true, transform.position, EFFECT_BLOCK.NORMAL);
        }
        else if (other.gameObject.name == "02_gune_collider")
        {
            Break_Block(true, transform.position, EFFECT_BLOCK.GUNE);
        }
        else if (other.gameObject.name == "pet_linecollider")
        {
            Break_Block(true, transform.position, EFFECT_BLOCK.LAGER);
        }
    }
} // class
