/*
 * Holds the game's shared state as static fields: score, combo, time and level counters, the
 * current and next GAME_STATE, pause and time-scale settings, the chosen character and pet, rank
 * results and references to scene components. Because every field is static, all scripts read and
 * write one copy without a lookup or an instance, and values last until something overwrites them.
 * ChangeModeOption only pairs a MAIN_MODE with a SUB_MODE.
 */
using UnityEngine;

class BaseGame {
	
	//1. GAME INFO
	//Menu 
	public static int playgold;
	
	
	//Game - info
	public static int playscore,playscoreBonus;
	public static int playblockbreak;
	public static int playcomboCount,playcomboBonus;
	public static int playtime;
	public static int loadmaplevel=1;
	public static int playwavelevel=1; 
	
	public static bool isplay_time;
	
	/// <summary>
	/// Current, saved and pending game states are stored separately; nothing in this class moves
	/// values between them.
	/// </summary>
	public static GAME_STATE game_state;
	public static GAME_STATE regame_state;
	public static GAME_STATE game_next_state;
	
	
	//Game-Object

	public static bool isPause; 
	public static float timeScale = 1; 

	public static Rank_panel rank_panel;
	
	public static effect_sprite effectsprite;
	
	
	public static GameControl gamecontrol;
	
	public static WarningWall warningwall;
	
	public static BoardControl boardcontrol;
	public static bar_script barscript;
	
	public static menu_loading menuloading;
	public static menu_item menuitem;
	
	public static int select_chr;
	public static int select_pet=-1;
	
	public static pet_script petscript;
	public static combopanel_script combopanelscript;
	
	public static bool isitem_drink=false;
	
	//gune item
	public static int gune_count;
	public static int paddle_Max = 5;
	
	
	
	
	
	
	//=====================Insert ingame
	  
	public static int fireball_count =-1;
	
	//mail
	public static int mMailCount;

	//sound
	public static cm_sound sound;
	
	public static pet_moving_script petMove;
	
	public static int screenSize;
	
	public static bool isReview;
	
	
	public static int helper_number;
	
	public static bool useShild;
	public static bool inShildTime;
	
	public static bool mbTodayGift;
	
	public static padgune_script padgunescript;
	
	public static menu_help helpscript;	
	public static menu_tip tipscript;	
	
	public static long mlSLTime;
	public static long mlLastGenBlockTime;
	
	
	//:::::::::::::::::::::::::::::::::::::::::rank
	public static bool isTestVesion = true;
	
	public static int targetCountry = 1795191296;
	public static string targetNick = "";
	public static int targetScore = 0;
	
	/// <summary>
	/// These rank arrays and records stay null until assigned, so readers must check them before
	/// indexing.
	/// </summary>
	public static EventObj.tagRankInfo[] mWorldRankInfo;
	public static EventObj.tagRankInfo[] mLevelRankInfo;
	
	public static EventObj.tagRank mWorldMyRank;
	public static EventObj.tagRank mLevelMyRank;
	
	/// <summary>
	/// Init is an instance method but writes only static fields, so calling it on any instance
	/// resets the shared pause flag and time scale for all code; it sets timeScale to 0, not to the
	/// field's starting value of 1.
	/// </summary>
	public void Init() {
		timeScale = 0;
		isPause = false;
	}
}

/// <summary>
/// Pairs a top-level mode with a sub-mode; both enums reserve NULL = -1, and the constructor stores
/// the two values as given with no checks.
/// </summary>
public class ChangeModeOption
{
	
	public enum MAIN_MODE
	{
		NULL						= -1,
		MODE_RESET					= 0,
		MODE_TITLE					= 1,
		MODE_GAME					= 2
		
	}
	
	public enum SUB_MODE
	{
		NULL						= -1,
		
		SUBMODE_MAINMENU			= 0,
		SUBMODE_RUBY_PANNEL         = 1,
		SUBMODE_GOLD_PANNEL 		= 2,
		SUBMODE_OPTION_PANNEL 		= 3,
		SUBMODE_TREASURE_PANNEL 	= 4,
		SUBMODE_PAD_PANNEL 			= 5,
		SUBMODE_INVITE_PANNEL 		= 6,
		SUBMODE_CHARACTER_PANNEL	= 7,
		SUBMODE_PET_PANNEL			= 8,
		SUBMODE_GAMEITEM_PANNEL	= 9,
	}
	
	public MAIN_MODE mMainMode;
	public SUB_MODE mSubMode;
	
	public ChangeModeOption(MAIN_MODE mainMode, SUB_MODE subMode)
	{
		this.mMainMode = mainMode;
		this.mSubMode = subMode;
	}
}
