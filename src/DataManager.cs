/// <summary>
/// The game's balance tables, one lazily created instance (SaveLoad.Init reads it on first run).
/// Characters 0..4, pets 0..14. Skill tables are read by index, level 1 being index 0.
/// </summary>
internal class DataManager
{
	static DataManager _instance = null;

	public static DataManager instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new DataManager();
			}
			return _instance;
		}
	}

	// Characters
	int[] m_charHp				= new int[] { 90, 90, 100, 130, 140 };
	int[] m_maxHp				= new int[] { 250, 250, 250, 300, 300 };	// max_limit at full level, skills, item and pet
	int[] m_charGrade			= new int[] { 0, 1, 1, 2, 3 };
	int[] m_charGradeAddHp		= new int[] { 5, 6, 7, 8 };				// by grade
	int[] m_charPrice			= new int[] { 10, 20, 30, 50, 80 };		// ruby
	int[] m_charPriceGold		= new int[] { 1000, 3000, 5000, 10000, 20000 };
	int[] m_charLevelUpPrice	= new int[] { 300, 500, 700, 1000, 1500 };
	int[] m_mainSkill			= new int[] { 0, 5, 5, 5, 1 };			// per level: score %, coin %, exp %, lives

	// Skills, by index: index 0 is level 1, which gives no bonus
	int m_subSkill1				= 2;									// health per level
	float m_subSkill2			= 0.25f;								// seconds per level
	float[] m_subSkill4			= new float[] { 10, 2, 0.25f, 2, 2 };	// coins, exp %, magnet s, coin %, revive health
	int[] m_skillPrice			= new int[] { 100, 100, 100, 300, 200 };	// per level, by group (0, 3 and 4 are used)
	int[] m_itemPrice			= new int[] { 300, 500, 400, 600, 1000, 400, 500, 2000 };	// SHOP_ITEM

	// Pets: stat = base + step * (level - 1)
	float[] m_petStatBase		= new float[] { 5, 100, 10, 1, 5, 5, 5, 1, 3, 5, 1, 3, 3, 3, 5 };
	float[] m_petStatStep		= new float[] { 1, 100, 5, 0.5f, 1, 1, 1, 1, 0.5f, 2, 1, 0.5f, 0.5f, 0.5f, 1 };
	int[] m_petUpPrice			= new int[] { 500, 500, 500, 500, 800, 800, 800, 1200, 800, 1200, 1200, 1200, 1500, 1500, 1500 };	// per level
	int[] m_petPrice			= new int[] { 10, 20, 30, 20 };			// HATCH_TYPE, ruby
	int[] m_petRange			= new int[] { 0, 70 };
	int[] m_petRandomRange		= new int[] { 0, 50, 80, 95 };

	// Item drop thresholds on a 0..149 roll: coin, diamond coin, small heart, big heart, bonus letter
	int[] m_itemDrop			= new int[] { 20, 25, 32, 35, 45 };

	int m_addClearHp			= 10;
	float m_ballOutHp			= 10f;
	float m_revivalTime			= 0.3f;

	public int Get_CharHp(int chr)					{ return m_charHp[chr]; }
	public int Get_maxHp(int chr)					{ return m_maxHp[chr]; }
	public int get_AddClearHp()						{ return m_addClearHp; }
	public float Get_BallOutHp()					{ return m_ballOutHp; }
	public float Get_RevivalTime()					{ return m_revivalTime; }
	public int get_CatAddLife(int skill4Level)		{ return (int)get_SubSkill4_value(4, skill4Level - 1); }

	public int Get_CharGrade(int chr)				{ return m_charGrade[chr]; }
	public int Get_CharGradeAddHp(int grade)		{ return m_charGradeAddHp[grade]; }
	public int Get_CharPrice(int chr)				{ return m_charPrice[chr]; }
	public int Get_CharPrice_gold(int chr)			{ return m_charPriceGold[chr]; }
	public int Get_CharLevelUpPrice(int chr)		{ return m_charLevelUpPrice[chr]; }
	public int get_MainSkill(int chr, int level)	{ return m_mainSkill[chr] * level; }

	public int get_SubSkill1_value(int index)		{ return m_subSkill1 * index; }
	public float get_SubSkill2_value(int index)		{ return m_subSkill2 * index; }
	public float get_SubSkill4_value(int chr, int index)	{ return m_subSkill4[chr] * index; }
	public int Get_skillPrice(int group, int level)	{ return m_skillPrice[group] * level; }
	public int Get_ItemPrice(int item)				{ return m_itemPrice[item]; }

	public float Get_PetStat(int pet, int level)	{ return m_petStatBase[pet] + m_petStatStep[pet] * (level - 1); }
	public int Get_Pet_Up_Price(int pet, int index)	{ return m_petUpPrice[pet] * (index + 1); }
	public int Get_PetPrice(int hatchType)			{ return m_petPrice[hatchType]; }
	public int[] Get_PetRange()						{ return m_petRange; }
	public int[] Get_PetRandomRange()				{ return m_petRandomRange; }

	public int Get_ItemDrop(int n)					{ return m_itemDrop[n - 1]; }
}
