/*
 * Drives the player's paddle. Each frame, Update makes the paddle follow the main ball when
 * auto-move is on, samples drag speed to show a short two-sprite trail, counts down the magnet
 * effect and animates the revival-count pop. Ball contacts push the ball sideways in proportion to
 * how far from the paddle centre it hit. Init_Bar and Revive_Bar reset the magnet, head and body
 * state, trail and die overlay. The die sequence is a chain of numbered steps, advanced by
 * animation and tween completion callbacks, that ends by switching the game to its result state.
 */
using System;
using UnityEngine;

public class bar_script : MonoBehaviour
{
    
    /// <summary>
    /// Minimum x change between two drag samples that counts as a fast drag. Samples are at least
    /// 0.1 s apart, and a smaller change gives direct 0 and no trail.
    /// </summary>
    private const float FLOAT_DragDetection = 90.0f;
    private GameObject mGameController;
    public bool isAutomove = false;
    /// <summary>
    /// Static so other classes can reach the paddle transform; Awake sets it to this object's
    /// transform.
    /// </summary>
    public static Transform obj_player;
    /// <summary>
    /// Shifted opposite to obj_player during the head bounce, so the two stay mirrored.
    /// </summary>
    public static Transform obj_player_other;
    private bool ismagnetic = false;
    /// <summary>
    /// bar_retype and bar_restate hold the type and state that Set_BarState read just before
    /// overwriting them.
    /// </summary>
    private BAR_TYPE bar_retype;
    private BAR_TYPE bar_type;
    private BAR_STATE bar_state;
    private BAR_STATE bar_restate;
    /// <summary>
    /// backup_pos, current_pos and distance_pos are the previous x, the latest x and their
    /// difference, as sampled by Check_BarMove; Init_BarEffect resets them so a reset never reads
    /// as a drag.
    /// </summary>
    private float backup_pos;
    private float current_pos;
    private float distance_pos;
    /// <summary>
    /// The trail shows while iseffect is true and hides once effectCount exceeds effectMaxCount.
    /// Both count Update calls (frames), not seconds.
    /// </summary>
    private bool iseffect;
    private int effectCount;
    private int effectMaxCount;
    /// <summary>
    /// Seconds accumulated since the last drag sample.
    /// </summary>
    private float dragDelay;
    private tk2dAnimatedSprite bar_bodyanim;
    private tk2dAnimatedSprite bar_anim;
    private tk2dAnimatedSprite getEff;
    private tk2dAnimatedSprite continueEff;
    private tk2dSprite[] bar_bodyeffect;
    private Vector3 bar_basepos;
    /// <summary>
    /// Seconds the magnet has run and its total duration. The duration is 7 plus any character and
    /// pet bonuses.
    /// </summary>
    private float bar_magnetic_count;
    private float bar_magnetic_Maxcount;
    private GameObject[] bar_magnetic_effect;
    private GameObject bar_magnetic_collider;
    private tk2dSprite bar_pet;

    // for revival count
    private int mRevivalCount = 0;
    private tk2dTextMesh mRevivalTextMesh;
    private Vector3 mRevivalScale;
    /// <summary>
    /// Time.time when the revival pop started; a negative value means no pop is running.
    /// </summary>
    private float mRevivalTime = -1f;
    
    void Awake()
    {
        // Registers this component globally so other classes can call it.
        BaseGame.barscript = GetComponent<bar_script>();
        obj_player = transform;
        // Looked up in Awake, so an object named "mover_other" must exist when this loads.
        obj_player_other = GameObject.Find("mover_other").transform;
        // Starting position. Init_Bar zeroes its x and reuses y and z to recentre the paddle.
        bar_basepos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    }
    
    void Start()
    {
        mGameController = GameObject.FindGameObjectWithTag ("GameController");
        bar_anim = GetComponent<tk2dAnimatedSprite>();
        
        // revival count text
        mRevivalTextMesh = GameObject.Find("RevivalCount").GetComponent<tk2dTextMesh>();
        // The revival text stays hidden until SetRevival is called.
        mRevivalTextMesh.renderer.enabled = false;
        // Base scale for the pop animation, restored when the pop ends.
        mRevivalScale = mRevivalTextMesh.transform.localScale;
        mRevivalTime = -1f;
        mRevivalCount = 0;
        
        getEff = GameObject.Find("getCoinEff").GetComponent<tk2dAnimatedSprite>();
        // Alpha 0 hides both effect sprites until they are played.
        getEff.color = new Color(1.0f,1.0f,1.0f,0f);
        continueEff = GameObject.Find("continueEff").GetComponent<tk2dAnimatedSprite>();
        continueEff.color = new Color(1.0f,1.0f,1.0f,0f);

    }
    
    string Get_EffectName(int _index)
    {
        // With select_chr 0, index 0 gives "hero1_body_move_3" and index 1 gives
        // "hero1_body_move_4", one sprite per trail slot.
        return "hero" + (BaseGame.select_chr + 1) + "_body_move_" + (_index + 3);
    }
    
    string Get_DieImageName(int _index)
    {
        // With select_chr 0, index 0 gives "hero1_head_die_2" and index 1 gives
        // "hero1_head_die_3".
        return "hero" + (BaseGame.select_chr + 1) + "_head_die_" + (_index + 2);
    }
    
    public void GetCoinEff()
    {
        // The effect is half-transparent while playing; the completion delegate sets alpha back to
        // 0 when the clip ends.
        getEff.color = new Color(1.0f,1.0f,1.0f,0.5f);
        getEff.animationCompleteDelegate = this.getEff_CompleteDelegate;
        getEff.Play("effect_bonus_top");
    }
    
    void getEff_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		getEff.color = new Color(1.0f,1.0f,1.0f,0f);		
	}
    
    public void count(int _number)
    {
    	// Countdown display. 3 makes the sprite visible and plays continue_3. 2 and 1 play their
    	// clips on the already visible sprite. 0 hides it. Any other value is ignored.
    	switch(_number)
    	{
    		case 0:
		        continueEff.color = new Color(1.0f,1.0f,1.0f,0f);    		
    		break;
    		case 3:
		        continueEff.color = new Color(1.0f,1.0f,1.0f,1f);            		    
    			continueEff.Play("continue_3");
    		break;
    		case 2:
    			continueEff.Play("continue_2");    		
    		break;
    		case 1:
    			continueEff.Play("continue_1");
    		break;    		
    	}
    }
    
    string Get_HeadAniName(BAR_TYPE Type, BAR_STATE State)
    {
        // The enum values are cast to array indexes, so Type must stay within 0..4 and State
        // within 0..2. States 1 and 2 share the head suffix "1". For example, select_chr 1 with
        // type index 2 and state 0 gives "chr2_head_large_0".
        string[] head_anitype = new string[5] { "normal", "small", "large", "die", "long" };
        string[] head_anistate = new string[3] { "0", "1", "1" };
        return "chr" + (BaseGame.select_chr + 1) + "_head_" + head_anitype[(int)Type] + "_" + head_anistate[(int)State];
    }
    
    string Get_BodyAniName(BAR_STATE State)
    {
        // Unlike the head, the body has a separate clip for each of the three states.
        string[] body_anistate = new string[3] { "0", "1", "2" };
        return "chr" + (BaseGame.select_chr + 1) + "_body_" + body_anistate[(int)State];
    }
    
    /// <summary>
    /// Full reset for a new game: it recentres the paddle, turns off the magnet, returns to the
    /// normal idle look, hides the trail and die overlay, and resets the revival text.
    /// </summary>
    public void Init_Bar()
    {
        if (bar_bodyanim == null)
        {
            bar_bodyanim = GameObject.Find("mover_body").GetComponent<tk2dAnimatedSprite>();
        }
        MeshRenderer petObj = GameObject.Find("mover_pet").GetComponent<MeshRenderer>();
        tk2dSprite petSprite = GameObject.Find("mover_pet").GetComponent<tk2dSprite>();
        // The pet renderer is shown only when a pet is selected; -1 means none.
        if (BaseGame.select_pet == -1)
        {
            petObj.enabled = false;
        }
        else
        {
            petObj.enabled = true;
        }
        bar_basepos.x = 0f;
        // Assigns false to the field and passes it in. On its first call Set_Magnetic also finds
        // the magnet objects.
        Set_Magnetic(ismagnetic = false);
        // Set_BarState returns early when the bar is already NORMAL/IDLE, so the head and body
        // clips are played explicitly below regardless.
        Set_BarState(BAR_TYPE.NORMAL, BAR_STATE.IDLE);
        obj_player.localPosition = bar_basepos;
        // The paddle has been moved to its base position before this call.
        Util_Game.Update_TouchBar();

        // Read after recentring, so the next drag sample does not measure the reset jump as a
        // drag.
        current_pos = obj_player.position.x;
        Init_BarEffect(false);
        
        Set_Dieani(false);
        
        bar_anim.Play(Get_HeadAniName(BAR_TYPE.NORMAL, BAR_STATE.IDLE));
        bar_bodyanim.Play(Get_BodyAniName(BAR_STATE.IDLE));
        if (SaveLoad.instance.selectpet != -1)
        {
            // For example, select_pet 0 selects the sprite "pet_1".
            petSprite.spriteId = petSprite.GetSpriteIdByName("pet_" + (BaseGame.select_pet + 1));
        }

        // Restores the revival text's colour and scale and cancels any running pop, so a new game
        // starts with the text hidden.
        mRevivalTextMesh.color = new Color(1f, 1f, 1f, 1f);
        mRevivalTextMesh.transform.localScale = mRevivalScale;
        mRevivalTextMesh.renderer.enabled = false;
        mRevivalTime = -1f;
    }

    // 부활 숫자 표시
    public void SetRevival(int count)
    {
        // Starts the pop. CheckRevival animates from this time for 0.5 s, and Commit pushes the
        // new text into the mesh.
        mRevivalTime = Time.time;
        mRevivalCount = count;
        mRevivalTextMesh.text = string.Empty + mRevivalCount;
        mRevivalTextMesh.renderer.enabled = true;
        mRevivalTextMesh.Commit();
    }
    
    // 부활 숫자 처리
    private void CheckRevival()
    {
        // Nothing runs until SetRevival starts a pop.
        if (mRevivalTime < 0f)
        {
            return;
        }
        
        float passed = Time.time - mRevivalTime;
        // For 0.5 s, alpha falls from 1 to 0 while scale grows from 0 to 5.5 times the base. At
        // 0.25 s, for example, alpha is 0.5 and scale is 2.75 times the base.
        if (passed <= 0.5f)
        {
            Color color = new Color(1f, 1f, 1f, 1f);
            color.a = 1f - passed*2f;
            mRevivalTextMesh.color = color;
            mRevivalTextMesh.Commit();
            mRevivalTextMesh.transform.localScale = mRevivalScale * passed * 11f;
        }
        else
        {
            // After 0.5 s the text is restored and hidden, and the time is set to -1 so this
            // branch runs once.
            mRevivalTextMesh.color = new Color(1f, 1f, 1f, 1f);
            mRevivalTextMesh.transform.localScale = mRevivalScale;
            mRevivalTextMesh.renderer.enabled = false;
            mRevivalTime = -1f;
        }
    }
    
    /// <summary>
    /// Same reset as Init_Bar, except that it keeps the paddle where it is and leaves the revival
    /// text alone, so play resumes from the current position.
    /// </summary>
    public void Revive_Bar()
    {
        if (bar_bodyanim == null)
        {
            bar_bodyanim = GameObject.Find("mover_body").GetComponent<tk2dAnimatedSprite>();
        }
        MeshRenderer petObj = GameObject.Find("mover_pet").GetComponent<MeshRenderer>();
        tk2dSprite petSprite = GameObject.Find("mover_pet").GetComponent<tk2dSprite>();
        if (BaseGame.select_pet == -1)
        {
            petObj.enabled = false;
        }
        else
        {
            petObj.enabled = true;
        }
        Set_Magnetic(ismagnetic = false);
        Set_BarState(BAR_TYPE.NORMAL, BAR_STATE.IDLE);
        Util_Game.Update_TouchBar();
        Init_BarEffect(false);

        Set_Dieani(false);
        
        bar_anim.Play(Get_HeadAniName(BAR_TYPE.NORMAL, BAR_STATE.IDLE));
        bar_bodyanim.Play(Get_BodyAniName(BAR_STATE.IDLE));
        if (SaveLoad.instance.selectpet != -1)
        {
            petSprite.spriteId = petSprite.GetSpriteIdByName("pet_" + (BaseGame.select_pet + 1));
        }
    }
    
    void Update()
    {
        // Auto-move runs first, so the drag check samples the position after the paddle has
        // followed the ball.
        Update_AutoMove();
        Check_BarMove();
        Update_BarEffect();
        Update_Magnetic();
        CheckRevival();
    } // Update
    
    public void Check_BarMove()
    {
        if (BaseGame.game_state != GAME_STATE.GAME)
        {
            return;
        }
        
        // Samples at most every 0.1 s, roughly every six frames at 60 fps. Outside the GAME state
        // nothing accumulates.
        dragDelay += Time.deltaTime;
        if (dragDelay < 0.1f)
        {
            return;
        }
        
        backup_pos = current_pos;
        current_pos = obj_player.position.x;
        // For example, moving from x 100 to x -20 gives -120, which is below -90, so direct is -1.
        distance_pos = current_pos - backup_pos;
        
        int direct = 0;
        if (distance_pos < -FLOAT_DragDetection)
        {
            direct = -1;
        }
        else if (distance_pos > FLOAT_DragDetection)
        {
            direct = 1;
        }
        // Reset only after a sample, so each interval starts from zero.
        dragDelay = 0;

        if (direct != 0)
        {
            Set_BarEffect(backup_pos, current_pos, direct);
        }
    }

    /* 드레그 이팩트 연출물 */
    private void Init_BarEffect(bool _isview)
    {
        // The two trail sprites "mover_bar_effect0" and "mover_bar_effect1" are looked up once and
        // cached.
        if (bar_bodyeffect == null)
        {
            bar_bodyeffect = new tk2dSprite[2];
            for (int i = 0; i < bar_bodyeffect.Length; i++)
            {
                bar_bodyeffect[i] = GameObject.Find("mover_bar_effect" + i).GetComponent<tk2dSprite>();
            }
        }
        for (int i = 0; i < bar_bodyeffect.Length; i++)
        {
            if (_isview == true)
            {
                bar_bodyeffect[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                bar_bodyeffect[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }
            // The sprite is re-chosen on every call, so a change of character takes effect.
            bar_bodyeffect[i].spriteId = bar_bodyeffect[i].GetSpriteIdByName(Get_EffectName(i));
        }
        iseffect = _isview;
        effectCount= 0;
        effectMaxCount = 10;

        // Both samples are set to the current x, so the next distance measured starts from zero.
        backup_pos = obj_player.position.x;
        current_pos = obj_player.position.x;
        distance_pos = 0f;
    }

    private void Set_BarEffect(float _backup_pos, float _current_pos, int _direct)
    {
        /* 드레그 이팩트 연출.*/
        float distance = Vector2.Distance(new Vector2(_backup_pos, 0.0f), new Vector2(_current_pos, 0.0f)) / 3f;
        // Each trail sprite is placed behind the motion, at one third and two thirds of the
        // distance moved. Moving right from 0 to 120 puts them at 80 and 40; moving left from 120
        // to 0 puts them at 40 and 80.
        for (int i = 0; i < bar_bodyeffect.Length; i++)
        {
            float x;
            if (_direct < 0)
            {
                x = _current_pos + distance * (i + 1);
            }
            else
            {
                x = _current_pos + -(distance * (i + 1));
            }
            bar_bodyeffect[i].transform.position = new Vector3(x, bar_bodyeffect[i].transform.position.y, bar_bodyeffect[i].transform.position.z);
        }
        
        // Shows the trail, restarts its frame count and resets the drag samples.
        Init_BarEffect(true);
    }

    private void Update_BarEffect()
    {
        /* 드래그 이팩트 연출 종료 */
        if (iseffect == true)
        {
            // The trail hides on the eleventh frame after it was shown.
            effectCount++;
            if (effectCount > effectMaxCount)
            {
                Init_BarEffect(false);
            }
        }
    }
    
    private void Init_Pet()
    {
        // Caches the pet sprite that Set_Pet moves; it must run before Set_Pet.
        bar_pet = GameObject.Find("mover_pet").GetComponent<tk2dSprite>();
    }
    
    private void Set_Pet(float _current_pos)
    {
        // Puts the pet 55 units right of the given x in local space, at a fixed depth of -51.
        float x = _current_pos + 55f;
        bar_pet.transform.localPosition = new Vector3(x, bar_pet.transform.localPosition.y, -51f);
    }

    /// <summary>
    /// Turns the magnet on or off and restarts its timer. The duration is 7 s, plus the chicken's
    /// skill bonus when that skill's level is above 1, plus the firewood pet's bonus when that
    /// pet's level is above 0. For example, bonuses of 2 and 1 give 10 s.
    /// </summary>
    public void Set_Magnetic(bool _isset)
    {
        // The effect objects and the collider are found by name once and cached.
        if (bar_magnetic_effect == null)
        {
            bar_magnetic_effect = new GameObject[2];
            bar_magnetic_effect[0] = GameObject.Find("mover_effect1");
            bar_magnetic_effect[1] = GameObject.Find("mover_effect2");
            bar_magnetic_collider = GameObject.Find("mover_magnetcollider");
        }
        ismagnetic = _isset;
        bar_magnetic_count = 0;
        bar_magnetic_Maxcount = 7;
        
        if (BaseGame.select_chr == (int)CHR_KIND.CHICKEN && SaveLoad.instance.chr_skill4_level[(int)CHR_KIND.CHICKEN] > 1)
        {
            float _bonus = DataManager.instance.get_SubSkill4_value((int)CHR_KIND.CHICKEN, SaveLoad.instance.chr_skill4_level[(int)CHR_KIND.CHICKEN]);
            bar_magnetic_Maxcount += _bonus;
        }
        
        if (BaseGame.select_pet == (int)SHOP_PET.PET_FIREWOOD && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_FIREWOOD] > 0)
        {
            float _bonus = DataManager.instance.Get_PetStat((int)SHOP_PET.PET_FIREWOOD, SaveLoad.instance.pet_level[(int)SHOP_PET.PET_FIREWOOD]);
            bar_magnetic_Maxcount += _bonus;
        }
        
        // The scale is reset first, so the looping shrink from 1.5 to 0.1 over 0.5 s always starts
        // from the same size.
        bar_magnetic_effect[0].transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        if (_isset == true)
        {
            iTweenExtensions.ScaleTo(bar_magnetic_effect[0], new Vector3(0.1f, 0.1f, 1.0f), 0.5f, 0, EaseType.linear, LoopType.loop);
            bar_magnetic_effect[0].renderer.enabled = true;
            // CURRENT keeps the type and state unchanged. Turning the magnet off does not change
            // the bar state.
            Set_BarState(BAR_TYPE.NORMAL, BAR_STATE.CURRENT);
            bar_magnetic_collider.transform.collider.enabled = true;
        }
        else
        {
            bar_magnetic_effect[0].renderer.enabled = false;
            iTween.Stop(bar_magnetic_effect[0]);
            bar_magnetic_collider.transform.collider.enabled = false;
        }
        
        // The box is resized only when the magnet turns on. With useMagnet it is a large 1200x1000
        // box centred 300 units up; otherwise it is a 300x300 box centred on the magnet collider.
        if (BaseGame.gamecontrol.useMagnet)
        {
            BoxCollider bc = bar_magnetic_collider.GetComponent<BoxCollider>();
            if (_isset == true)
            {
                bc.size = new Vector3(1200, 1000, 1);
                bc.center = new Vector3(0.0f, 300.0f, 0.0f);
            }
        }
        else
        {
            BoxCollider bc = bar_magnetic_collider.GetComponent<BoxCollider>();
            if (_isset == true)
            {
                bc.size = new Vector3(300, 300, 1);
                bc.center = new Vector3(0.0f, 0.0f, 0.0f);
            }
        }
    }

    private void Update_Magnetic()
    {
        if (ismagnetic == true)
        {
            bar_magnetic_count += Time.deltaTime;
            // When the duration is exceeded, Set_Magnetic(false) hides the effect, disables the
            // collider and zeroes the count.
            if (bar_magnetic_count > bar_magnetic_Maxcount)
            {
                Set_Magnetic(false);
            }
        }
    }
    
    public bool Get_Magnetic()
    {
        return ismagnetic;
    }
    
    /// <summary>
    /// Passing CURRENT for either argument keeps that value as it is. If nothing changes, it
    /// returns without replaying. Head types replay the head clip and clear the completion
    /// delegate. DIE also sets a delegate, so the die sequence advances when the clip ends. GUNE
    /// only activates the pad gune and plays no head clip.
    /// </summary>
    public void Set_BarState(BAR_TYPE _type, BAR_STATE _state)
    {
        if (_type == BAR_TYPE.CURRENT)
        {
            _type = bar_type;
        }
        if (_state == BAR_STATE.CURRENT)
        {
            _state = bar_state;
        }

        bar_retype = bar_type;
        bar_restate = bar_state;
        if (bar_retype == _type && bar_restate == _state)
        {
            return;
        }
        bar_state = _state;
        bar_type = _type;
        
        switch (_type)
        {
            case BAR_TYPE.NORMAL:
            case BAR_TYPE.SMALL:
            case BAR_TYPE.LARGE:
            case BAR_TYPE.LONG:
                bar_anim.Play(Get_HeadAniName(_type, _state));
                // Cleared so the die completion handler is not called when ordinary head clips
                // finish.
                bar_anim.animationCompleteDelegate = null;
                break;
            case BAR_TYPE.DIE:
                bar_anim.Play(Get_HeadAniName(_type, _state));
                bar_anim.animationCompleteDelegate = this.dieAni_CompleteDelegate;
                break;
            case BAR_TYPE.GUNE:
                BaseGame.padgunescript.Set_ActivePadGune(true);
                break;
        }
    }
    
    void Update_AutoMove()
    {
        if (BaseGame.game_state != GAME_STATE.GAME)
        {
            return;
        }
        
        // The ball list must exist; the paddle follows the ball at ball_mainIndex.
        if (BaseGame.boardcontrol.ballList == null)
        {
            return;
        }
        
        if (isAutomove == true)
        {
            float ballX = BaseGame.boardcontrol.ballList[BaseGame.boardcontrol.ball_mainIndex].gameObject.transform.position.x;
            // Only x is snapped to the main ball; y and z are kept.
            obj_player.position = new Vector3(ballX, obj_player.position.y, obj_player.position.z);            
        }
    }
    
    void OnCollisionEnter(Collision enter)
    {
        float x_left = 0;
        float x_right = 0;
        foreach (ContactPoint contact in enter.contacts)
        {
            if (contact.otherCollider.tag == "ball_obj")
            {
                // The hit offset from the paddle centre, multiplied by 8, is added to the ball's x
                // velocity. A hit 10 units right of centre adds 80; a hit to the left subtracts. y
                // and z are kept.
                float delta_point = (contact.point.x - transform.position.x);
                switch (bar_type)
                {
                    case BAR_TYPE.LARGE:
                        x_left = 44f;
                        x_right = 48f;
                        break;
                    case BAR_TYPE.SMALL:
                        x_left = 31f;
                        x_right = 35f;
                        break;
                    default:
                        x_left = 37f;
                        x_right = 40f;
                        break;
                }
                
                Vector3 _ball_velocity = contact.otherCollider.collider.attachedRigidbody.velocity;
                float pow = 0;
                /* 볼튕겨나가는 각도 */
                pow = (delta_point) * 8f;
                Vector3 velocity = new Vector3(_ball_velocity.x + pow, _ball_velocity.y, _ball_velocity.z);
                contact.otherCollider.collider.attachedRigidbody.velocity = velocity;
                // The paddle sound plays only in the game main mode.
                if (mGameController.GetComponent<GameManager>().GetCurMainMode() == ChangeModeOption.MAIN_MODE.MODE_GAME)
                {
                    BaseGame.sound.Play_MultySound(CM_SOUND.SFX_BALLPAD);
                }
            }
        }
    }

    /* 주인공 낙하 구성 */
    private GameObject obj_petdie;
    private tk2dSprite sprite_petdie;
    private int dieani_step = 0;
    private float dieani_color = 0;
    GameObject obj_die_action;
    
    /// <summary>
    /// On the first call it caches the die overlay and pet sprite. True moves the overlay into
    /// view, at y -130 on screens taller than 16:9 and at 0 otherwise, sets the first die image and
    /// starts step 0. False parks the overlay off-screen at x 1000.
    /// </summary>
    public void Set_Dieani(bool _isView)
    {
        if (obj_petdie == null)
        {
            obj_die_action = GameObject.Find("11_die_action");
            obj_petdie = GameObject.Find("01_die_petsprite");
            sprite_petdie = obj_petdie.GetComponent<tk2dSprite>();
        }
        // The step is reset on every call, so a new death starts from step 0.
        dieani_step = 0;
        
        if (_isView)
        {
            if (BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9)
            {
                obj_die_action.transform.position = new Vector3(0, -130, obj_die_action.transform.position.z);
            }else if(BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9)
            {
                obj_die_action.transform.position = new Vector3(0, 0, obj_die_action.transform.position.z);
            }else
            {
                obj_die_action.transform.position = new Vector3(0, 0, obj_die_action.transform.position.z);
            }
            
            obj_petdie.transform.localPosition = new Vector3(-210.38f, -367f, 0f);
            sprite_petdie.spriteId = sprite_petdie.GetSpriteIdByName(Get_DieImageName(0));
            Next_DieAni(dieani_step);
        }
        else
        {
            obj_die_action.transform.position = new Vector3(1000, 0, obj_die_action.transform.position.z);
        }
    }
    
    private void Next_DieAni(int _index)
    {
        // The switch reads the dieani_step field. Step 0 sets the DIE head state, whose clip-end
        // delegate advances to step 1. Step 1 moves the paddle to BoardControl.endPosition, places
        // the overlay and advances straight to step 2. Step 2 swaps the pet image and tweens it
        // down 400 units over 1.8 s after a 1 s delay; the tween's completion advances to step 3.
        // Step 3 switches to GAMERESULT.
        switch (dieani_step)
        {
            case 0:
                Set_BarState(BAR_TYPE.DIE, BAR_STATE.IDLE);
                BaseGame.sound.Play_OneShot(CM_SOUND.SFX_FAILSCREAM);
                break;
            case 1:
                transform.position = BoardControl.endPosition;
                if (BaseGame.screenSize > SCREEN_SIZE.HEIGHT_16_9)
                {
                    obj_die_action.transform.position = new Vector3(0, -130, obj_die_action.transform.position.z);
                }else if(BaseGame.screenSize == SCREEN_SIZE.HEIGHT_16_9)
                {
                    obj_die_action.transform.position = new Vector3(0, 0, obj_die_action.transform.position.z);
                }else
                {
                    obj_die_action.transform.position = new Vector3(0, 0, obj_die_action.transform.position.z);
                }        
                Complete_DieAni();
                break;
            case 2:
                sprite_petdie.spriteId = sprite_petdie.GetSpriteIdByName(Get_DieImageName(1));
                // iTween calls "Complete_DieAni" by name on this gameObject, so renaming that
                // method breaks the chain.
                iTween.MoveTo(obj_petdie, iTween.Hash("y", obj_petdie.transform.localPosition.y - 400f,
                    "time", 1.8f, "delay", 1.0f, "easeType", "easeInOutCubic", "oncomplete", "Complete_DieAni", "oncompletetarget", gameObject));
                break;
            case 3:
                BaseGame.gamecontrol.Change_GameState(GAME_STATE.GAMERESULT);
                break;
        }
    }
    
    private void Complete_DieAni()
    {
        // Advances to the next step of the die sequence.
        dieani_step++;
        Next_DieAni(dieani_step);
    }
    
    /// <summary>
    /// Matches the tk2d completion delegate signature and forwards to the step chain.
    /// </summary>
    void dieAni_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		Complete_DieAni();
	}

       
    private float headDownTime = 0f;
    private float headDownFix = 8f;
    /// <summary>
    /// Shifts the paddle 8 units down and the other mover 8 units up for 0.2 s, and sends the
    /// offset to BaseTouch. It is skipped while a bounce is running or during a bonus event;
    /// CheckColl undoes it.
    /// </summary>
    private void headBounceMotion()
    {
        if(headDownTime > 0f)
            return;
    
        if(BaseGame.boardcontrol.bisBonusEvent)
            return;
            
        UnityEngine.GameObject.Find("BaseTouch").SendMessage("bar_head_coll", -headDownFix, SendMessageOptions.DontRequireReceiver);        
        obj_player.localPosition = new Vector3(obj_player.localPosition.x, obj_player.localPosition.y-headDownFix, obj_player.localPosition.z);  
        obj_player_other.localPosition = new Vector3(obj_player_other.localPosition.x, obj_player_other.localPosition.y+headDownFix, obj_player_other.localPosition.z);   
        headDownTime = 0.2f;   
    }
    
    private void CheckColl()
    {
        // When the timer crosses zero, the offsets are reversed and BaseTouch receives 0, so each
        // bounce is applied and undone exactly once.
        if(headDownTime > 0f)
        {
            headDownTime -= Time.deltaTime;
            if(headDownTime <= 0f)
            {
                UnityEngine.GameObject.Find("BaseTouch").SendMessage("bar_head_coll", 0f, SendMessageOptions.DontRequireReceiver);        
                obj_player.localPosition = new Vector3(obj_player.localPosition.x, obj_player.localPosition.y+headDownFix, obj_player.localPosition.z);  
                obj_player_other.localPosition = new Vector3(obj_player_other.localPosition.x, obj_player_other.localPosition.y-headDownFix, obj_player_other.localPosition.z);   
            }
        }
    }
   

} // class
