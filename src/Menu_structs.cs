public enum READY_STATE {
	INIT = 0,
	MOVE1,
	MOVE2,
	ANI,
	COMPLETE,
}
/// <summary>
/// Title state.
/// </summary>
enum TITLE_STATE {
	TITLE_INIT = 0,
	TITLE_START,
	TITLE_MUSIC,
}

/// <summary>
/// Members count up from 0 in order, so inserting a member shifts the integer value of every member
/// after it.
/// </summary>
public enum PET_TYPE {
	PET_BUY = 0,
	PET_LEVELUP,
}

public enum OPTION_CONTRL {
	BUTTON = 0,
	TOUCH,
}

public enum PET_STATE {
	/// <summary>
	/// INIT is -1 so that READY1 becomes 0 and the ordered states after it start at 0.
	/// </summary>
	INIT = -1,
	READY1,
	READY2,
	IDLE,
	MOVE,
	ACTION1,
	ACTION2,
	ACTION3,
	ACTION4,
}

public enum POPUP_TYPE {
	EMPTY_GOLD = 0,
	EMPTY_RUBY,
	EMPTY_PAD,
	SUCCESS_GOLD,
	FAILED_GOLD,
	SUCCESS_RUBY,
	FAILED_RUBY,
	CANCEL_RUBY,
	SUCCESS_PAD,
	FAILED_PAD,
	SUCCESS_CHAR,
	FAILED_CHAR,
}

public enum PET_KIND {
	/// <summary>
	/// NULL is -1 so that RABBIT takes 0 and the four kinds map onto indexes 0 to 3.
	/// </summary>
	NULL = -1,
	RABBIT = 0,		//토끼
	MOLE,			//두더지
	CHICK,			//병아리.
	BIRD,			//새
}

public enum MENU_STATE {
	NULL = -1,
	TITLE = 0,
	MAINMENU,
	SET_GAMEITEM,
	OPTION,
	INVITE,
	MAIL,
	SHOP,
	CHARACTER,
	PET,
	BUY_GIFT,
	BUY_RUBY,
	BUY_GOLD,
	TREE,
	TREASURE,
	GAME,
}

public enum MENU_STEP {
	/// <summary>
	/// Steps are named source_target, for example MODE_STAGE for mode to stage.
	/// </summary>
	NULL = 0,
	
	TITLE_MODE,
	TITLE_HELP,
	
	MODE_TITLE,
	MODE_STAGE,
	
	HELP_TITLE,
	
	STAGE_GAME,
	STAGE_MODE,
	
	GAME_TITLE,
}

public enum TILE_STATE {
	IDLE = 0,		//아무일도 없음.
	ANI,				//애니메이션 재생중.
	MAX = 3,
}

public enum SHOP_ITEM {
	/// <summary>
	/// ITEM_NULL is -1 so that ITEM_HEART takes 0, which puts PET_1 at 8 and ITEM_EXP at 15.
	/// </summary>
	ITEM_NULL = -1,
	ITEM_HEART,
	ITEM_GUNE,
	ITEM_INJECTION,
	ITEM_STAR,
	ITEM_REVIVAL,
	ITEM_MAGNETIC,
	ITEM_FIRE,
	ITEM_MYSTERY,
	PET_1,
	PET_2,
	PET_3,
	PET_4,
	ITEM_WATERCAN,
	ITEM_DRINK,
	ITEM_BAOBAB,
	ITEM_EXP,
}

public enum SHOP_PET {
	PET_BOTTLE = 0,
	PET_BEACHBALL,
	PET_BRIEFS,
	PET_FIREWOOD,
	PET_HAMSTER,
	PET_CAT,
	PET_SPADE,
	PET_LION,
	PET_WILSON,
	PET_POTATO,
	PET_MASK,
	PET_FRUIT,
	PET_NOODLE,
	PET_SHEEP,
	PET_STAR,
}

public enum TREASURE_BOX {
	BOX_COIN1 = 0,
	BOX_COIN2,
	BOX_COIN3,
	BOX_COIN4,
	BOX_COIN5,
	BOX_HEART,
	BOX_GUNE,
	BOX_INJECTION,
	BOX_STAR,
	BOX_REVIVAL,
	BOX_MAGNETIC,
	BOX_FIRE,
}

public enum TILE_SPEED_STATE {
	FAST = 0,
	SLOW,
	STOP,
}
public enum TOUCH_DIRECT {
	NULL = 0,
	LEFT,
	RIGHT,
}

/// <summary>
/// TITLE is the build index of the title scene. READY..GET and PLAY..LEVEL_CLEAR are compared as
/// ranges, so both hold GAME and the states of a round in play; the end states come after them.
/// </summary>
public enum GAME_STATE {
	NULL = 0,
	TITLE,
	SET_STAGE,
	VIEW_STAGEINFO,
	READY,
	PLAY,
	GAME,
	CONTINUE,
	USE_REVIVAL_ITEM,
	GET,
	LEVEL_CLEAR,
	GAMEEND,
	GAMERESULT,
	RETRY,
}

/// <summary>
/// Map bytes are cast to this, 0 being no item; item_script indexes its clip names by it. A caught
/// BONUS_5 becomes SPEED, which holds the fifth letter's place (BONUS_1 + 4) in the letter range.
/// </summary>
public enum ITEM_KIND {
	NULL = 0,
	FIRE,
	GUNE,
	MAGNETIC,
	MULTY,
	LARGE,
	SMALL,
	BONUS_5,
	HAMMER,
	COIN,
	HEART_SMALL,
	HEART_BIG,
	BONUS_1,
	BONUS_2,
	BONUS_3,
	BONUS_4,
	SPEED,
	BONUS_6,
	BONUS_7,
	BONUS_8,
	COIN_DIA,
	SHILD,
	MAX,
}

/// <summary>
/// Map bytes are cast to this, 0 being an empty cell. A wave clears when no kind above BLUE is
/// left, so NOBREAK sits below it.
/// </summary>
public enum BLOCK_KIND {
	NOBREAK = 1,
	BLUE,
	RED,
	ONEBLOCK,
	TWOBLOCK,
}

/// <summary>
/// One member per path of cm_sound._audioClipNames, in the same order.
/// </summary>
public enum CM_SOUND {
	MUSIC_BAOBAB = 0,
	MUSIC_GAME,
	MUSIC_DANGER,
	MUSIC_GAMEOVER,
	MUSIC_TITLE,
	MUSIC_TITLE_START,
	SFX_BALLPAD,
	SFX_BEAR,
	SFX_BEAR2,
	SFX_BEARGUNE,
	SFX_BEARGUNE2,
	SFX_FAILSCREAM,
	SFX_ITEM_FIRE,
	SFX_ITEM_GUNE,
	SFX_ITEM_HAMMER,
	SFX_ITEM_LONGPAD,
	SFX_ITEM_SHORTPAD,
	SFX_PET1,
	SFX_PET1_EFFECT,
	SFX_PET2,
	SFX_PET3,
	SFX_PET4,
	SFX_PET4_EFFECT,
	SFX_STARTBUTTON,
	SOUND_BAOBAB_GET,
	SOUND_BAOBAB_GROWUP,
	SOUND_BAOBAB_NUTBREAK,
	SOUND_BAOBAB_NUTDROP,
	SOUND_BAOBAB_WATER,
	SOUND_COIN,
	SOUND_COMBO,
	SFX_COMBO_1 = SOUND_COMBO,
	SOUND_COMBOSUPER,
	SOUND_COMBOULTRA,
	SOUDN_DIE,
	SOUND_ITEMBUY,
	SOUND_ITEMSELECT,
	SOUND_LEVELUP,
	SOUND_READY,
	SOUND_RESULT,
	SOUND_RESULT_BEST,
	SOUND_S1,
	SFX_BLOCKBREAK_01 = SOUND_S1,
	SOUND_S2,
	SOUND_S3,
	SOUND_S4,
	SOUND_S5,
	SOUND_S6,
	SOUND_S7,
	SOUND_S8,
	SOUND_S9,
	SOUND_S10,
	SOUND_S11,
	SOUND_SELECT,
	SOUND_START,
	SOUND_WAVECLEAR1,
	SOUND_WAVECLEAR2,
	SOUND_WARNING,
	Max,
}

public enum BAR_TYPE {
	NORMAL = 0,
	SMALL,
	LARGE,
	DIE,
	LONG,
	GUNE,
	CURRENT,
}

public enum BAR_STATE {
	IDLE = 0,
	MOVE,
	CURRENT,
}

public enum BALL_STATE {
	NORMAL = 0,
	FIRE,
}

public enum EFFECT_BLOCK {
	/// <summary>
	/// Ordinary breaks pass NORMAL and effect_sprite draws BLOCK: the same effect.
	/// </summary>
	NORMAL = 0,
	BLOCK = NORMAL,
	GUNE,
	LAGER,
	BONUS,
}

public enum BONUS_EFFECT {
	NULL = 0,
	START,
	SHOWTIME_IN,
	SHOWTIME_OUT,
	BOMB,
	ANI1,
	ANI2,
	ANI3,
	ANI4,
	COMPLETE,
}

public enum ADDBALL_TYPE {
	ITEM = 0,
	PET,
}

public enum GUNE_STATE {
	/// <summary>
	/// The bear ends on NULL and BoardControl waits for NONE to start it again: the same state.
	/// </summary>
	NULL = 0,
	NONE = NULL,
	START1,
	START2,
	GUNE,
	GUNE_FEVER,
	END,
}

/// <summary>
/// menu_item._skillname is indexed by (int)skill - 1.
/// </summary>
public enum MENU_SKILL {
	NULL = 0,
	STRENGTH,
	STAMINA,
	HUNTER,
	LUCKY,
	EXP,
	MAGNETIC,
	COIN,
	REVIVAL,
}

/// <summary>
/// Values of the four item slots, 0 being an empty slot; SaveLoad.Init fills the slots with 2..5
/// in the order menu_item.Init_MenuItem adds them.
/// </summary>
public enum MENU_ITEM {
	MULTY = 2,
	FIRE,
	GUNE,
	MAGNETIC,
}

public enum HELP_TYPE {
	NULL = 0,
	ITEM,
	PAGE,
	HOWTO,
}

public enum CHAR_TYPE {
	CHAR_BUY = 0,
	CHAR_LEVELUP,
}

/// <summary>
/// Index of the egg price in DataManager.Get_PetPrice.
/// </summary>
public enum HATCH_TYPE {
	PET_NR = 0,
	PET_RS,
	PET_SSP,
	PET_RANDOM,
}

public enum BG_TYPE {
	DAY = 0,
	NIGHT,
}

public enum CHR_KIND {
	PIG = 0,
	DOG,
	CHICKEN,
	DEER,
}

public enum MCState {
	SOCK_CONNECT = 0,
	SOCK_RECV,
	SOCK_CLOSED,
	SOCK_START,
}

public class SCREEN_SIZE {
	/// <summary>
	/// BaseGame.screenSize of a 16:9 portrait screen (height * 9 / width).
	/// </summary>
	public const int HEIGHT_16_9 = 16;
}
