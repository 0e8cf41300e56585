/*
 * Runs the treasure-map screen: it shows how many maps the player holds and the point progress,
 * spends one map on a five-box lottery, opens the box the player picks and hands out its reward.
 * The flow is driven by messages rather than direct calls: Show_Treasure opens the map panel,
 * Set_Treasure_Lottery spends a map and draws five results into random_index, and Set_Open_Box
 * reveals one box and saves the reward. Timed Invoke calls then reveal the other boxes and show
 * the prize panel, and Treasure_Prize_Confirm closes it and refreshes the map panel. nSelect_index
 * and random_index carry the chosen box and the draws between these steps.
 */
using UnityEngine;

public class menu_treasure : MonoBehaviour
{
    /// <summary>
    /// Set only in Init, so Init must run before the close button can send Set_Mainmenu.
    /// </summary>
    private GameObject mGameController;

    private tk2dTextMesh treasure_point;
    private tk2dSprite treasure_img;
    private tk2dButton treasure_btn;
    private tk2dTextMesh treasure_map_count;
    private UISlider treasure_progress;

    /// <summary>
    /// Indexed by the drawn values in random_index. The same value plus one also names the sprites
    /// "box_sm_N" and "box_big_N". The draw only produces 0..11.
    /// </summary>
    private string[] item_name = {"COIN +500", "COIN +1000", "COIN +1500", "COIN +2000", "COIN +3000", "Health Increase", "Hunter", "Slowball",
                                 "Experience x2", "1UP", "Magnetic Field Area", "Start Fireball", "Super Pet Random Box"};
    /// <summary>
    /// Slot i holds the draw for box i+1. Treasure_Lottery_Calculate fills it, and Set_Open_Box,
    /// Exception_Treasure_Open and Treasure_Prize read it.
    /// </summary>
    private int[] random_index = new int[5];

    /// <summary>
    /// One-based number of the box the player opened. It stays -1 until the first pick.
    /// </summary>
    private int nSelect_index = -1;
    
    // Use this for initialization
    void Start() 
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    private void Set_Mainmenu()
    {
        // Sent to the game controller to switch back to the title main menu. This method is
        // reached through the close button's message set up in Init.
        mGameController.SendMessage("ChangeMode", new ChangeModeOption(ChangeModeOption.MAIN_MODE.MODE_TITLE, ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU));
        BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMSELECT);
    }

    public void Init()
    {
        mGameController = GameObject.FindGameObjectWithTag("GameController");

        GameObject close_obj = GameObject.Find("09_treasure_close");

        tk2dButton close_btn = close_obj.GetComponent<tk2dButton>();
        // The close button sends its message to this menu object, so Set_Mainmenu runs here even
        // though it is private.
        close_btn.targetObject = gameObject;
        close_btn.messageName = "Set_Mainmenu";
    }

    public void Show_Treasure()
    {
        // Counts and progress are re-read from SaveLoad before the panels slide in, so the screen
        // never shows stale values.
        Init_Treasure();
        Util.Move_Panel(gameObject.name, true);
        Util.Move_Panel("02_treasure_map", true);
        Util.Move_Panel("20_treasure_guide", true);
    }

    private void Hide_Treasure()
    {
        Util.Move_Panel(gameObject.name, false);
        Util.Move_Panel("02_treasure_map", false);
        Util.Move_Panel("20_treasure_guide", false);
    }

    private void Show_Treasure_Lottery()
    {
        Init_Treasure_Lottery();
        Util.Move_Panel("02_treasure_map", false);
        Util.Move_Panel("03_treasure_lottery", true);
        Util.Move_Panel("20_treasure_guide", false);
    }

    private void Hide_Treasure_Lottery()
    {
        Util.Move_Panel("02_treasure_map", true);
        Util.Move_Panel("03_treasure_lottery", false);
    }

    private void Show_Treasure_Result()
    {
        // Stops the spinning effect on the opened box before the prize panel covers it.
        Set_TreasureEffect1(false, nSelect_index);
        Util.Move_Panel("10_treasure_prize", true);
        Util.Move_Panel("20_treasure_guide", false);
    }

    private void Hide_Treasure_Result()
    {
        Util.Move_Panel("10_treasure_prize", false);
        Hide_Treasure_Lottery();
        // Re-reading here makes the map count reflect the map that was just spent.
        Init_Treasure();
        Util.Move_Panel("20_treasure_guide", true);
    }

    private void Init_Treasure()
    {
        treasure_point = GameObject.Find("06_treasure_map_point").GetComponent<tk2dTextMesh>();
        treasure_img = GameObject.Find("08_treasure_lottery").GetComponent<tk2dSprite>();
        treasure_btn = GameObject.Find("08_treasure_lottery").GetComponent<tk2dButton>();
        treasure_map_count = GameObject.Find("08_treasure_map_count").GetComponent<tk2dTextMesh>();
        treasure_progress = GameObject.Find("07_treasure_progress").GetComponent<UISlider>();

        // With zero maps the lottery image turns grey, its button is disabled and the count shows
        // a plain "0". A count of 3 shows "+3" instead.
        if(SaveLoad.instance.treasure_count == 0)
        {
            treasure_img.color = new Color(0.34f, 0.34f, 0.34f, 1);
            treasure_btn.enabled = false;
            treasure_map_count.text = SaveLoad.instance.treasure_count.ToString();
        }
        else
        {
            treasure_img.color = new Color(1, 1, 1, 1);
            treasure_btn.enabled = true;
            treasure_map_count.text = "+" + SaveLoad.instance.treasure_count.ToString();
        }
        treasure_map_count.Commit();

        // treasure_point is read on a 0..100 scale. For example, 45 shows "45/100" and sets the
        // slider to 0.45.
        treasure_point.text = SaveLoad.instance.treasure_point.ToString() + "/100";
        treasure_point.Commit();

        treasure_progress.sliderValue = SaveLoad.instance.treasure_point / 100f;

        // A second progress bar and point label are kept in step with the same values.
        GameObject.Find("05_treasure_progress").GetComponent<UISlider>().sliderValue = SaveLoad.instance.treasure_point / 100f;
        GameObject.Find("06_treasure_point").GetComponent<tk2dTextMesh>().text = SaveLoad.instance.treasure_point.ToString() + "/100";
        GameObject.Find("06_treasure_point").GetComponent<tk2dTextMesh>().Commit();
    }

    private void Init_Treasure_Lottery()
    {
        tk2dSprite[] treasure_box = new tk2dSprite[5];
        tk2dButton[] treasure_button = new tk2dButton[5];
        MeshRenderer[] treasure_item = new MeshRenderer[5];
        MeshRenderer[] treasure_item_text = new MeshRenderer[5];
        int i = 0;

        // j is the one-based number used in object names, while i is the zero-based array slot.
        for (int j = 1; j < 6; j++)
        {
            treasure_box[i] = GameObject.Find(j + "_treasure_box_btn").GetComponent<tk2dSprite>();
            treasure_button[i] = GameObject.Find(j + "_treasure_box_btn").GetComponent<tk2dButton>();
            
            treasure_item[i] = GameObject.Find(j + "_treasure_item").GetComponent<MeshRenderer>();
            treasure_item_text[i] = GameObject.Find(j + "_treasure_item_text").GetComponent<MeshRenderer>();
            treasure_item[i].enabled = false;
            treasure_item_text[i].enabled = false;
            
            // Resets the box to its closed sprite in all three button states. UpdateSpriteIds is
            // needed for the new sprite names to take effect.
            treasure_box[i].spriteId = treasure_box[i].GetSpriteIdByName("box_sm_0");

            treasure_button[i].buttonDownSprite = "box_sm_0";
            treasure_button[i].buttonPressedSprite = "box_sm_0";
            treasure_button[i].buttonUpSprite = "box_sm_0";
            treasure_button[i].UpdateSpriteIds();
            // Re-enables the buttons that Set_Open_Box disabled in the previous round.
            treasure_button[i].enabled = true;

            i++;
        }
    }

    private void Set_Treasure_Lottery()
    {
        treasure_btn = GameObject.Find("08_treasure_lottery").GetComponent<tk2dButton>();

        // One map is spent and saved before the draw. With no maps left, the lottery button is
        // simply disabled.
        if (SaveLoad.instance.treasure_count > 0)
        {
            Show_Treasure_Lottery();
            
            treasure_btn.enabled = true;
            SaveLoad.instance.treasure_count--;
            SaveLoad.instance.Save_Data();

            Treasure_Lottery_Calculate();
        }
        else
            treasure_btn.enabled = false;
    }

    private void Treasure_Lottery_Calculate()
    {
        for (int i = 0; i < 5; i++)
        {
            // rate falls in 0..999, so values below 800 give roughly an 80% chance of the coin
            // tier.
            int rate = Random.Range(0, 1000);
            if (rate < 800)
            {
                // The int overload excludes the upper bound, so this yields 0..3.
                random_index[i] = Random.Range(0, 4);
                // If the new value repeats an earlier slot, i is stepped back so the outer loop
                // draws this slot again. This keeps all five boxes distinct.
                for (int j = 0; j <= i; j++)
                {
                    if (random_index[i] == random_index[j] && j != i)
                    {
                        i--;
                    }
                }
            }
            else
            {
                // The upper bound is exclusive here too, so the values are 4..11.
                random_index[i] = Random.Range(4, 12);
                for (int j = 0; j <= i; j++)
                {
                    if (random_index[i] == random_index[j] && j != i)
                    {
                        i--;
                    }
                }
            }
        }
    }

    private void Set_Treasure_Box1()
    {
        Set_Open_Box(1);
    }

    private void Set_Treasure_Box2()
    {
        Set_Open_Box(2);
    }

    private void Set_Treasure_Box3()
    {
        Set_Open_Box(3);
    }

    private void Set_Treasure_Box4()
    {
        Set_Open_Box(4);
    }

    private void Set_Treasure_Box5()
    {
        Set_Open_Box(5);
    }

    private void Set_Open_Box(int index)
    {
        // Recorded for Exception_Treasure_Open, Treasure_Prize and Treasure_Prize_Confirm, which
        // run later through Invoke.
        nSelect_index = index;
        // One box per map: every box stops answering until the next lottery resets them.
        for (int j = 1; j < 6; j++)
            GameObject.Find(j + "_treasure_box_btn").GetComponent<tk2dButton>().enabled = false;

        tk2dSprite treasure_box = GameObject.Find(index + "_treasure_box_btn").GetComponent<tk2dSprite>();
        tk2dButton treasure_btn = treasure_box.GetComponent<tk2dButton>();

        tk2dSprite treasure_item = GameObject.Find(index + "_treasure_item").GetComponent<tk2dSprite>();
        MeshRenderer treasure_item_MS = treasure_item.GetComponent<MeshRenderer>();
        tk2dTextMesh treasure_item_text = GameObject.Find(index + "_treasure_item_text").GetComponent<tk2dTextMesh>();
        MeshRenderer treasure_item_text_MS = treasure_item_text.GetComponent<MeshRenderer>();

        treasure_box.spriteId = treasure_box.GetSpriteIdByName("box_sm_0_1");

        treasure_btn.buttonDownSprite = "box_sm_0_1";
        treasure_btn.buttonPressedSprite = "box_sm_0_1";
        treasure_btn.buttonUpSprite = "box_sm_0_1";
        treasure_btn.UpdateSpriteIds();
        
        treasure_item_MS.enabled = true;
        
        // For example, random_index[index - 1] == 2 shows the sprite "box_sm_3" and the text
        // item_name[2], "COIN +1500".
        treasure_item.spriteId = treasure_item.GetSpriteIdByName("box_sm_" + (random_index[index - 1] + 1));
        
        treasure_item_text_MS.enabled = true;
        
        treasure_item_text.text = item_name[random_index[index - 1]];
        treasure_item_text.Commit();

        Set_TreasureEffect1(true, index);

        // The drawn value is compared with TREASURE_BOX members. Coin results add gold, and item
        // results add one to the matching SHOP_ITEM counter in shopitem_buy.
        if (random_index[index - 1] == (int)TREASURE_BOX.BOX_COIN1)
            SaveLoad.instance.Plus_Gold(500);
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_COIN2)
            SaveLoad.instance.Plus_Gold(1000);
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_COIN3)
            SaveLoad.instance.Plus_Gold(1500);
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_COIN4)
            SaveLoad.instance.Plus_Gold(2000);
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_COIN5)
            SaveLoad.instance.Plus_Gold(3000);
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_FIRE)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_FIRE]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_GUNE)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_GUNE]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_HEART)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_HEART]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_INJECTION)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_INJECTION]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_MAGNETIC)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_MAGNETIC]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_STAR)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_STAR]++;
        else if (random_index[index - 1] == (int)TREASURE_BOX.BOX_REVIVAL)
            SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_REVIVAL]++;

        // The reward is saved at once, before the delayed reveal steps run.
        SaveLoad.instance.Save_Data();

        // Timing chain: after 1 s the other four boxes are revealed, and 1.5 s after that
        // Treasure_Prize shows the result panel.
        Invoke("Exception_Treasure_Open", 1f);
    }

    private void Exception_Treasure_Open()
    {
        tk2dSprite[] treasure_box = new tk2dSprite[4];
        tk2dButton[] treasure_btn = new tk2dButton[4];
        tk2dSprite[] treasure_item = new tk2dSprite[4];
        MeshRenderer[] treasure_item_MS = new MeshRenderer[4];
        tk2dTextMesh[] treasure_item_text = new tk2dTextMesh[4];
        MeshRenderer[] treasure_item_text_MS = new MeshRenderer[4];

        int i = 0;
        // Only the four boxes that were not picked are revealed, and i packs them into slots 0..3.
        for (int j = 1; j < 6; j++)
        {
            if (nSelect_index != j)
            {
                treasure_box[i] = GameObject.Find(j + "_treasure_box_btn").GetComponent<tk2dSprite>();
                treasure_btn[i] = treasure_box[i].GetComponent<tk2dButton>();
                treasure_item[i] = GameObject.Find(j + "_treasure_item").GetComponent<tk2dSprite>();
                treasure_item_MS[i] = treasure_item[i].GetComponent<MeshRenderer>();
                treasure_item_text[i] = GameObject.Find(j + "_treasure_item_text").GetComponent<tk2dTextMesh>();
                treasure_item_text_MS[i] = treasure_item_text[i].GetComponent<MeshRenderer>();

                // Unpicked boxes get the same opened sprite and contents but no spinning effect or
                // reward.
                treasure_box[i].spriteId = treasure_box[i].GetSpriteIdByName("box_sm_0_1");

                treasure_btn[i].buttonDownSprite = "box_sm_0_1";
                treasure_btn[i].buttonPressedSprite = "box_sm_0_1";
                treasure_btn[i].buttonUpSprite = "box_sm_0_1";
                treasure_btn[i].UpdateSpriteIds();

                treasure_item_MS[i].enabled = true;

                treasure_item[i].spriteId = treasure_item[i].GetSpriteIdByName("box_sm_" + (random_index[j - 1] + 1));

                treasure_item_text_MS[i].enabled = true;

                treasure_item_text[i].text = item_name[random_index[j - 1]];
                treasure_item_text[i].Commit();

                i++;
            }
        }
        Invoke("Treasure_Prize", 1.5f);
    }

    private void Set_TreasureEffect1(bool _isView, int index)
    {
        GameObject treasure_effect1 = GameObject.Find(index + "_treasure_effect1");
        MeshRenderer meshRender1 = treasure_effect1.GetComponent<MeshRenderer>();
        MeshRenderer meshRender2 = GameObject.Find(index + "_treasure_effect2").GetComponent<MeshRenderer>();

        if (_isView)
        {
            // Spins the effect to z 180 over 2 s, linearly and on a loop, until
            // Set_TreasureEffect1(false, ...) stops it.
            iTween.RotateTo(treasure_effect1, iTween.Hash("z", 180, "time", 2, "easeType", "linear", "looptype", "loop"));
            meshRender1.enabled = true;
            meshRender2.enabled = true;
        }
        else
        {
            // The tween is stopped before hiding, so no loop keeps running on the hidden object.
            iTween.Stop(treasure_effect1);
            meshRender1.enabled = false;
            meshRender2.enabled = false;
        }
    }

    private void Set_TreasurePrizeEffect(bool _isView, int index)
    {
        GameObject treasure_prize_effect2 = GameObject.Find("05_tresaure_prize_effect");
        MeshRenderer meshRender = treasure_prize_effect2.GetComponent<MeshRenderer>();

        if (_isView)
        {
            meshRender.enabled = true;
            iTween.RotateTo(treasure_prize_effect2, iTween.Hash("z", 180, "time", 2, "easeType", "linear", "looptype", "loop"));
        }
        else
        {
            meshRender.enabled = false;
            iTween.Stop(treasure_prize_effect2);
        }
    }

    private void Treasure_Prize()
    {
        Show_Treasure_Result();

        Set_TreasurePrizeEffect(true, nSelect_index);

        tk2dSprite treasure_item = GameObject.Find("04_tresaure_prize_item").GetComponent<tk2dSprite>();
        // The prize panel uses the large sprite for the same drawn value as the opened box.
        treasure_item.spriteId = treasure_item.GetSpriteIdByName("box_big_" + (random_index[nSelect_index - 1] + 1));

        UILabel treasure_item_name = GameObject.Find("03_tresaure_prize_item_name_ngui").GetComponent<UILabel>();
        treasure_item_name.text = item_name[random_index[nSelect_index - 1]];
    }

    private void Treasure_Prize_Confirm()
    {
        // Undoes Treasure_Prize: stops the prize effect, then returns to a refreshed map panel.
        Set_TreasurePrizeEffect(false, nSelect_index);
        Hide_Treasure_Result();
    }
}
