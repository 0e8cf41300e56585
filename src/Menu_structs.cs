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
	ANI				//애니메이션 재생중.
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
