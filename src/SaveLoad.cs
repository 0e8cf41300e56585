/*
 * Holds the player's whole saved state in one lazily created object and mirrors it to PlayerPrefs.
 * The first read of instance allocates the arrays, then Load_data either restores every stored key
 * or, when the save flag is 0, fills in defaults through Init, which writes them back at once. The
 * Use, Plus and Set helpers and Plus_Treasure call Save_Data themselves, so each change they make
 * is stored straight away. Code that edits the public fields directly must call Save_Data
 * afterwards. Coins and rubies are each kept as two halves whose sum is the real amount.
 */
using UnityEngine;
using System;

internal class SaveLoad
{
    int[] _chrhp = new int[5]{90, 90, 100, 130, 140};

    /// <summary>
    /// Length of shopitem_buy and baobab_info; the save and load loops also use it, so the stored
    /// keys run from index 0 to shop_count minus one.
    /// </summary>
    int shop_count = 10;
    /// <summary>
    /// Length of every per-character and per-pet array; changing it changes which indexed keys
    /// Load_data reads and Save_Data writes.
    /// </summary>
    int chrNpet_count = 15;

    public int current_chrcount = 1;
    public int current_petcount = 1;
    /// <summary>
    /// Read and written with plain PlayerPrefs.GetInt and SetInt; Load_data treats 0 as no save
    /// yet, and Init sets it to 1 before saving.
    /// </summary>
    int save;					// 최초 저장
	public int firsthelp;
    public int option_sound;	// 사운드 옵션
    public int option_effect;	// 효과음 사운드
    public int option_vibration; // 진동 옵션
	public int option_speed;    // 레버 조작 속도
	public int option_control;	// 레버 조작방식(1:왼손,2:오른손)
	public int option_push;  // 푸쉬 확인
	
    public int level;			// 레벨
    public int level_value;		// 레벨 값
    public int score;			// 점수

	public int treasure_point;		// 보물 포인트
	public int treasure_count;		// 보물 횟수

    /// <summary>
    /// coin1 and coin2 only mean something as a sum; Save_Gold splits an amount into them and
    /// Load_Gold adds them back.
    /// </summary>
    public int coin1;			// 코인
    public int coin2;			// 코인
    
    public int ruby1;			// 루비
    public int ruby2;			// 루비

    public int selectchr;       // 선택중인 캐릭터
    public int selectpet;       // 선택중인 펫
	public int paddle;			// 생명
    public int paddlebuy;		// 구입한 생명
    public DateTime timepaddelTime;   // 생명 증가시간
    public DateTime appearTime;		// 보물 출현시간
    
    public int[] pet_buy;		// 펫 구입
    public int[] pet_shop;		// 펫 상점 리스트
    public int[] pet_level;		// 펫 레벨
    
    public int[] chr_buy;		// 캐릭터 구입
    public int[] chr_level;		// 캐릭터 레벨
    public int[] chr_hp;		// 캐릭터 체력레벨
    public int chr_skill1_level; // 스킬 레벨
    public int chr_skill2_level; // 스킬 레벨
    public int chr_skill3_level; // 스킬 레벨
    public int[] chr_skill4_level; // 스킬 레벨
    
    public int[] baobab_info;	// 바오밥 여부
    
    public int[] menuitem_buy;	  // 구매여부(0:없음 1:있음/소유중+구매보류중)
    public int[] menuitem_select; // (0:없음 1:있음/소유중+구매보류중)
    
    public int[] shopitem_buy;	// 상점 구입여부
    
    /// <summary>
    /// Of these three flags only kakaoAuthorized is stored, as 1 or 0; the other two start false
    /// with every new object.
    /// </summary>
    public bool mKakaoInitialized = false;
    public bool mKakaoAuthorized = false;
    public bool kakaoAuthorized = false;
    
    public int mRegist = 0;	  // 닉네임 등록여부(0=>미등록, 1=>등록)
    
    public string C2DM = string.Empty;
    public int countryCode = 0; // 국가코드(82):KR
    public long userId = 0; // 유저인덱스
    public string udid = "000";    // 사용자고유번호
    public string nickname = "000";    // 닉네임
	public int myRankLevel = 1;		// 내랭킹 블럭스
	public int myRankScore = 0; // 내랭킹 점수
	public int myRankChar = 0; // 내 캐릭터고유번호
	public int myRankPet = 0; // 내 펫번호
	public int review = 0;
	
	/// <summary>
	/// Allocates the arrays with fixed lengths but leaves them zeroed; their values come only from
	/// Load_data or Init, which instance calls right after construction.
	/// </summary>
	public SaveLoad()
	{
		pet_buy = new int[chrNpet_count];
		pet_shop = new int[chrNpet_count];
		pet_level = new int[chrNpet_count];
		chr_buy = new int[chrNpet_count];
		chr_level = new int[chrNpet_count];
		chr_hp = new int[chrNpet_count];
		chr_skill4_level = new int[chrNpet_count];
		shopitem_buy = new int[shop_count];
		baobab_info = new int[shop_count];
		
		menuitem_buy = new int[4];
		menuitem_select = new int[4];
	}
	
    static SaveLoad _instance = null;
    
    /// <summary>
    /// Created on first access and loaded straight away, so callers always see either stored or
    /// freshly initialised data.
    /// </summary>
    public static SaveLoad instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = new SaveLoad();
                _instance.Load_data();
            }

            return _instance;
        }
    }

    #region Gold
    /// <summary>
    /// Splits the amount into two halves and puts the odd unit in coin2, so 7 becomes coin1 3 and
    /// coin2 4. It does not save; its callers do.
    /// </summary>
    public void Save_Gold(int _coin){
        coin1 = _coin/2;
        coin2 = _coin - coin1;
    }

    public int Load_Gold()
    {
        return coin1 + coin2;
    }

    public bool Use_Gold(int _use)
    {
        // Refuses a spend that would go below zero and leaves both halves untouched. On success it
        // splits the new total and saves, so 50 held minus 30 stores 10 and 10.
        int total = Load_Gold() - _use;
        if( total >= 0 )
        {
            Save_Gold(total);
            Save_Data();
            return true;
        }
        return false;
    }

    public void Plus_Gold(int _plus)
    {
        // Adds to the combined total, splits it again and saves.
        int total = Load_Gold() + _plus;

        Save_Gold(total);

        Save_Data();
    }
    #endregion

    #region Ruby
    /// <summary>
    /// Same two-half scheme as Save_Gold: 5 rubies become ruby1 2 and ruby2 3.
    /// </summary>
    public void Save_Ruby(int _ruby){
        ruby1 = _ruby/2;
        ruby2 = _ruby - ruby1;
    }

    public int Load_Ruby()
    {
        return ruby1 + ruby2;
    }

    public bool Use_Ruby(int _use)
    {
        // Fails without any change when the balance is short; otherwise it splits the remainder
        // again and saves.
        int total = Load_Ruby() - _use;
        if( total >= 0 )
        {
            Save_Ruby(total);
            Save_Data();
            return true;
        }
        return false;
    }

    public void Plus_Ruby(int _plus)
    {
        int total = Load_Ruby() + _plus;

        Save_Ruby(total);

        Save_Data();
    }
    #endregion

    #region Paddle
    /// <summary>
    /// Total lives are the bought pool plus the free pool.
    /// </summary>
    public int Get_Paddle()
    {
        return paddlebuy + paddle;
    }

    public bool Use_Paddle(int _use)
    {
        // Takes the whole amount from the bought pool when that pool covers it, otherwise from the
        // free pool, so one use is never split across both. For example, paddlebuy 1, paddle 5 and
        // a use of 2 leave paddlebuy 1 and paddle 3. Returns false with nothing changed when
        // neither pool alone is enough.
        int total = paddlebuy - _use;
        if( total >= 0 )
        {
            paddlebuy -= _use;
            Save_Data();
            return true;
        }

        total = paddle - _use;
        if( total >= 0 )
        {
            paddle -= _use;
            Save_Data();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overwrites the one pool chosen by _isbuy and saves; Update_Paddle calls this with false to
    /// store the refilled count.
    /// </summary>
    public void Set_Paddle(int _value, bool _isbuy)
    {
        if( _isbuy ){
            paddlebuy = _value;
        }
        else{
            paddle = _value;
        }
        Save_Data();
    }

    /// <summary>
    /// Adds to the chosen pool and saves; nothing is clamped here, only in the refill done by
    /// Update_Paddle.
    /// </summary>
    public void Plus_Paddle(int _plus, bool _isbuy)
    {
        if( _isbuy ){
            paddlebuy += _plus;
        }
        else{ // 게임 센타하고 조정.
            paddle += _plus;
        }
        
        Save_Data();
    }
    #endregion

    #region Get Treasure
    public void Plus_Treasure(int _plus)
    {
        // Carries whole hundreds of points into treasure_count and keeps the remainder: 80 points
        // plus 250 makes 330, so the count rises by 3 and the points become 30. Truncate rounds
        // toward zero, so a negative sum gives no carry.
        double hundreds = System.Math.Truncate((double)(treasure_point + _plus) / 100);
        treasure_count += (int)hundreds;
        
        treasure_point = (treasure_point + _plus) - (int)hundreds * 100;

        Save_Data();
    }
    #endregion

    /// <summary>
    /// Writes first-run defaults over every stored field and ends with Save_Data, which also stores
    /// save = 1 so that later launches take the load path.
    /// </summary>
    private void Init()
    {
		myRankLevel = 1;
		myRankScore = 0;
		myRankChar = 0;
		myRankPet = 0;
        review = 0;
        mRegist = 0;
		firsthelp = 0;
		firsthelp = 1;
		save = 1;
        option_sound = 1;        // 사운드 체크
        option_effect = 1;        // 효과음 체크
        option_vibration = 1;    // 진동 체크
        option_control = 1;        // 터치조작 초기 지정
        option_speed = 3;        // 속도 초기 지정
        option_push = 1;
		
        score = 1;	// 점수
        
		treasure_point = 0;
		treasure_count = 0;
        
        chr_skill1_level = 1;
        chr_skill2_level = 1;
        chr_skill3_level = 1;
        for( int i = 0; i < chrNpet_count; ++i )
        {
            chr_buy[i] = 0;
            chr_level[i] = 1;
            if( i <= 4 ) { //곰, 상어, 토끼(생쥐), 악어, 슈퍼곰
                // Only the first five characters get a starting health value from DataManager, so
                // DataManager.instance must be usable by the first access to SaveLoad.instance.
                chr_hp[i] = DataManager.instance.Get_CharHp(i);
            }else{
                chr_hp[i] = 0; //다른 캐릭터는 체력 0
            }
            
            pet_buy[i] = 0;
            pet_shop[i] = 0;
            pet_level[i] = 1;
            chr_skill4_level[i] = 1;
        }

        for( int i = 0; i < shop_count; ++i )
        {
            shopitem_buy[i] = 0;

            baobab_info[i] = 0;
        }
        
        for( int i = 0; i < 4; ++i )
        {
            // Menu item slots start with the values 2, 3, 4 and 5.
            menuitem_buy[i] = i+2;
            menuitem_select[i] = i+2;
        }
        
        // Character 0 and pet 0 start owned, which matches selectchr and selectpet starting at 0.
        chr_buy[0] = 1; // 기본캐릭터 곰돌이임
        
        pet_buy[0] = 1; // 기본펫 
        pet_shop[0] = 1;
        
        level = 1; // 기본스테이지 1-001로..
        level_value = 0;
        
        selectchr = 0;
        selectpet = 0;
        // A new player starts with five free lives and none bought.
        paddle = 5;
		paddlebuy = 0;
		
        // Both timers start at now, so Update_Paddle counts the first refill from the first run.
        timepaddelTime = DateTime.Now;	// 생명 보충시간 
        appearTime = DateTime.Now; // 보물 출현시간
        
        // Coins and rubies are set to two zero halves each before the single save.
        Save_Gold(0);
        Save_Ruby(0);  
        Save_Data();
    }

    public void Load_data()
    {
        // GetInt returns 0 when the key is missing, so a fresh install or cleared prefs goes to
        // Init.
        save = PlayerPrefs.GetInt("save");// 플레이 가능여부
        firsthelp = PlayerPrefs.GetInt("firsthelp");
        
        if( save == 0 ){
            Init();
        }
        else
        {
			// Each key read here is written by Save_Data under the same name, and each cast must
			// match the type stored there; userId is a long and the two times are DateTime.
			myRankLevel = (int)PlayerPrefsSerializer.Load("myRankLevel");
			myRankScore = (int)PlayerPrefsSerializer.Load("myRankScore");
			myRankChar = (int)PlayerPrefsSerializer.Load("myRankChar");
			myRankPet = (int)PlayerPrefsSerializer.Load("myRankPet");
            review = (int)PlayerPrefsSerializer.Load("review");
			
			userId = (long)PlayerPrefsSerializer.Load("userId");
			countryCode = (int)PlayerPrefsSerializer.Load("countryCode");
			udid = (string)PlayerPrefsSerializer.Load("udid");
			nickname = (string)PlayerPrefsSerializer.Load("nickname");
			mRegist = (int)PlayerPrefsSerializer.Load("regist_user");
			
			// The flag is stored as 1 or 0, so any non-zero value reads as true.
			int authorized = (int)PlayerPrefsSerializer.Load("kakaoAuthorized");

			if (authorized == 0)
			  kakaoAuthorized = false;
			else
			  kakaoAuthorized = true;

            option_sound = (int)PlayerPrefsSerializer.Load("option_sound");
            option_effect = (int)PlayerPrefsSerializer.Load("option_effect");
            option_vibration = (int)PlayerPrefsSerializer.Load("option_vibration");
            option_control = (int)PlayerPrefsSerializer.Load("option_control");
            option_speed = (int)PlayerPrefsSerializer.Load("option_speed");
            option_push = (int)PlayerPrefsSerializer.Load("option_push");
            
            level = (int)PlayerPrefsSerializer.Load("level");
            level_value = (int)PlayerPrefsSerializer.Load("level_value");
			
			treasure_point = (int)PlayerPrefsSerializer.Load("treasure_point");
			treasure_count = (int)PlayerPrefsSerializer.Load("treasure_count");
			score = (int)PlayerPrefsSerializer.Load("score");
				
            coin1 = (int)PlayerPrefsSerializer.Load("coin1");
            coin2 = (int)PlayerPrefsSerializer.Load("coin2");
            ruby1 = (int)PlayerPrefsSerializer.Load("ruby1");
            ruby2 = (int)PlayerPrefsSerializer.Load("ruby2");
			
            chr_skill1_level = (int)PlayerPrefsSerializer.Load("chr_skill1_level");
            chr_skill2_level = (int)PlayerPrefsSerializer.Load("chr_skill2_level");
            chr_skill3_level = (int)PlayerPrefsSerializer.Load("chr_skill3_level");
            // Indexed keys such as chr_buy0 to chr_buy14 are built by appending the loop index to
            // the base name.
            for (int i=0; i<chrNpet_count; i++){
                chr_buy[i] = (int)PlayerPrefsSerializer.Load("chr_buy"+i);
                
                chr_level[i] = (int)PlayerPrefsSerializer.Load("chr_level"+i);
                chr_hp[i] = (int)PlayerPrefsSerializer.Load("chr_hp"+i);
                
                pet_buy[i] = (int)PlayerPrefsSerializer.Load("pet_buy"+i);
                pet_shop[i] = (int)PlayerPrefsSerializer.Load("pet_shop"+i);
                pet_level[i] = (int)PlayerPrefsSerializer.Load("pet_level"+i);
                chr_skill4_level[i] = (int)PlayerPrefsSerializer.Load("chr_skill4_level"+i);
            } 
            
            for( int i = 0; i < shop_count; ++i )
            {
                shopitem_buy[i] = (int)PlayerPrefsSerializer.Load("shopitem_buy"+i);
                baobab_info[i] = (int)PlayerPrefsSerializer.Load("baobab_info"+i);
            }

            for( int i = 0; i < 4; ++i )
            {
                menuitem_buy[i] = (int)PlayerPrefsSerializer.Load("menuitem_buy"+i);
                menuitem_select[i] = (int)PlayerPrefsSerializer.Load("menuitem_select"+i);
            }

			selectchr = (int)PlayerPrefsSerializer.Load("selectchr");
            selectpet = (int)PlayerPrefsSerializer.Load("selectpet");
            paddle = (int)PlayerPrefsSerializer.Load("paddle");
			paddlebuy = (int)PlayerPrefsSerializer.Load("paddlebuy");
            timepaddelTime = (DateTime)PlayerPrefsSerializer.Load("timepaddelTime");
			appearTime = (DateTime)PlayerPrefsSerializer.Load("appearTime");
            
            // Only the load branch copies the selection into BaseGame; Init leaves those statics
            // as they are.
            BaseGame.select_chr = selectchr;
            BaseGame.select_pet = selectpet;
        }
    }
    
    /// <summary>
    /// Writes every stored field, including both halves of coins and rubies, then calls
    /// PlayerPrefs.Save at the end to flush everything to storage in one go.
    /// </summary>
    public void Save_Data()
    {
        PlayerPrefs.SetInt("save", save);
        PlayerPrefs.SetInt("firsthelp", firsthelp);
		
		PlayerPrefsSerializer.Save("myRankLevel", myRankLevel);
		PlayerPrefsSerializer.Save("myRankScore", myRankScore);
		PlayerPrefsSerializer.Save("myRankChar", myRankChar);
		PlayerPrefsSerializer.Save("myRankPet", myRankPet);
		
		PlayerPrefsSerializer.Save("userId", userId);
		PlayerPrefsSerializer.Save("countryCode", countryCode);
		PlayerPrefsSerializer.Save("udid", udid);
		PlayerPrefsSerializer.Save("nickname", nickname);
		PlayerPrefsSerializer.Save("review", review);
		PlayerPrefsSerializer.Save("regist_user", mRegist);
		
		// The boolean is stored as 1 or 0 and turned back into a bool in Load_data.
		int authorized;
		if (kakaoAuthorized)
			authorized = 1;
		else
			authorized = 0;
		
		PlayerPrefsSerializer.Save("kakaoAuthorized", authorized);
		
        PlayerPrefsSerializer.Save("option_sound", option_sound);
        PlayerPrefsSerializer.Save("option_effect", option_effect);
        PlayerPrefsSerializer.Save("option_vibration", option_vibration);
        PlayerPrefsSerializer.Save("option_control", option_control);
        PlayerPrefsSerializer.Save("option_speed", option_speed);
        PlayerPrefsSerializer.Save("option_push", option_push);
        
        PlayerPrefsSerializer.Save("level", level);
        PlayerPrefsSerializer.Save("level_value", level_value);
		PlayerPrefsSerializer.Save("treasure_point", treasure_point);
		PlayerPrefsSerializer.Save("treasure_count", treasure_count);
        PlayerPrefsSerializer.Save("score", score);
        PlayerPrefsSerializer.Save("coin1", coin1);
        PlayerPrefsSerializer.Save("coin2", coin2);
        PlayerPrefsSerializer.Save("ruby1", ruby1);
        PlayerPrefsSerializer.Save("ruby2", ruby2);
        
        PlayerPrefsSerializer.Save("chr_skill1_level", chr_skill1_level);
        PlayerPrefsSerializer.Save("chr_skill2_level", chr_skill2_level);
        PlayerPrefsSerializer.Save("chr_skill3_level", chr_skill3_level);
        
        for (int i=0; i<chrNpet_count; i++){
            PlayerPrefsSerializer.Save("chr_buy"+i, chr_buy[i]);
            
            PlayerPrefsSerializer.Save("chr_level"+i, chr_level[i]);
            PlayerPrefsSerializer.Save("chr_hp"+i, chr_hp[i]);
            
            PlayerPrefsSerializer.Save("pet_buy"+i, pet_buy[i]);
            PlayerPrefsSerializer.Save("pet_shop"+i, pet_shop[i]);
            PlayerPrefsSerializer.Save("pet_level"+i, pet_level[i]);
            PlayerPrefsSerializer.Save("chr_skill4_level"+i, chr_skill4_level[i]);
        }
        
        for( int i = 0; i < shop_count; ++i )
        {
            PlayerPrefsSerializer.Save("shopitem_buy"+i, shopitem_buy[i]);
            PlayerPrefsSerializer.Save("baobab_info"+i, baobab_info[i]);
        }

        for( int i = 0; i < 4; ++i )
        {
            PlayerPrefsSerializer.Save("menuitem_buy"+i, menuitem_buy[i]);
            PlayerPrefsSerializer.Save("menuitem_select"+i, menuitem_select[i]);
        }
        
        PlayerPrefsSerializer.Save("selectchr", selectchr);
        PlayerPrefsSerializer.Save("selectpet", selectpet);        
        PlayerPrefsSerializer.Save("paddle", paddle);
		PlayerPrefsSerializer.Save("paddlebuy", paddlebuy);
		PlayerPrefsSerializer.Save("timepaddelTime", timepaddelTime);
		PlayerPrefsSerializer.Save("appearTime", appearTime);
        PlayerPrefs.Save();
    }
}
