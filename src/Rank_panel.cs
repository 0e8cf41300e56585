/*
 * Builds the scrollable ranking list, switching between a level ranking and a world ranking with
 * two tab buttons. Start caches the tab sprites and the scroll panel, then opens the level tab.
 * Each tab switch clears the old rows and starts a chain of socket callbacks. The level list is
 * requested first, then the world list, and both are copied into BaseGame. Once both are stored,
 * rows are built for whichever tab is active, the spinner is hidden and the connection is closed.
 */
using System.Collections.Generic;
using UnityEngine;
using static EventObj;

public class Rank_panel : MonoBehaviour {
	public GameObject rank_prefabs;
	
	public GameObject loading;
	
	private string kakaoData;
	private float loadTime = 0.0f;
	public bool isLoaded = false;
	
	/// <summary>
	/// Row components created by makeList; RequestRank destroys their GameObjects before each new
	/// request.
	/// </summary>
	public List<Rank_script> rankList = null;
	
	private UIDraggablePanel mPanel = null;
	
	private tk2dSprite levelRank = null;
	private tk2dSprite worldRank = null;
	private tk2dButton levelRankBtn = null;
	private tk2dButton worldRankBtn = null;
	
	/// <summary>
	/// True while the level tab is active; the two tab setters use it as a guard, so tapping the
	/// active tab does nothing.
	/// </summary>
	private bool isLoadLevelRank = false;
	
	/// <summary>
	/// Shows the level tab as selected by swapping both sprites and all three button states, then
	/// reloads the list.
	/// </summary>
	void setLevelRank(){
		if(isLoadLevelRank)		return;
		isLoadLevelRank = true;
		
		levelRank.spriteId = levelRank.GetSpriteIdByName("but_rank_1");
		worldRank.spriteId = worldRank.GetSpriteIdByName("but_rank_4");
		
		levelRankBtn.buttonUpSprite = "but_rank_1";
		levelRankBtn.buttonDownSprite = "but_rank_1";
		levelRankBtn.buttonPressedSprite = "but_rank_1";
		levelRankBtn.UpdateSpriteIds();
		
		worldRankBtn.buttonUpSprite = "but_rank_4";
		worldRankBtn.buttonDownSprite = "but_rank_4";
		worldRankBtn.buttonPressedSprite = "but_rank_4";
		worldRankBtn.UpdateSpriteIds();
		
		// Returns the scroll panel to its start before new rows arrive.
		mPanel.ResetPosition();
		
		RequestRank();
	}
	
	/// <summary>
	/// Mirror of setLevelRank with the sprite pair reversed; it only acts while the level tab is
	/// active.
	/// </summary>
	void setWorldRank(){
		if(!isLoadLevelRank)		return;
		isLoadLevelRank = false;
		
		levelRank.spriteId = levelRank.GetSpriteIdByName("but_rank_2");
		worldRank.spriteId = worldRank.GetSpriteIdByName("but_rank_3");
		
		levelRankBtn.buttonUpSprite = "but_rank_2";
		levelRankBtn.buttonDownSprite = "but_rank_2";
		levelRankBtn.buttonPressedSprite = "but_rank_2";
		levelRankBtn.UpdateSpriteIds();
		
		worldRankBtn.buttonUpSprite = "but_rank_3";
		worldRankBtn.buttonDownSprite = "but_rank_3";
		worldRankBtn.buttonPressedSprite = "but_rank_3";
		worldRankBtn.UpdateSpriteIds();
		
		mPanel.ResetPosition();
		
		RequestRank();
	}
	
	/// <summary>
	/// The sprite, button and panel lookups must come before setLevelRank, which uses all of them;
	/// it passes its guard because isLoadLevelRank starts false.
	/// </summary>
	void Start () {
		levelRank = GameObject.Find("01_main_ranking_level").GetComponent<tk2dSprite>();
		worldRank = GameObject.Find("01_main_ranking_total").GetComponent<tk2dSprite>();
		levelRankBtn = levelRank.GetComponent<tk2dButton>();
		worldRankBtn = worldRank.GetComponent<tk2dButton>();
		
		loading.SetActive(true);
		
		// Spins the loading icon 360 degrees per second in an endless linear loop; RequestRank and
		// dataLoadComplete only toggle its visibility.
		iTween.RotateAdd(loading ,iTween.Hash("z",360,"time",1,"easeType","linear","looptype","loop"));
		
		BaseGame.rank_panel = this;
		isLoaded = false;
		
		mPanel = GameObject.Find("02_main_rank_list").GetComponent<UIDraggablePanel>();
		
		setLevelRank();
	}
	
	/// <summary>
	/// Both rank lists are fetched on every call whichever tab is active; makeList later picks one
	/// of them by isLoadLevelRank.
	/// </summary>
	public void RequestRank()
	{
		if(rankList != null)
		{
			foreach(Rank_script row in rankList)
			{
				if(row != null)
				{
					Destroy(row.gameObject);
				}
			}
			rankList = null;
		}
		
		rankList = new List<Rank_script>();
		rankList.Clear();
		
		isLoaded = false;
		
		loading.SetActive(true);

		// When disconnected, onConnect runs as the Connect callback; otherwise it is called at
		// once, so the request path is the same either way.
		if(!Instance.mSocket.IsConnected())
		{
			Instance.onConnect = onConnect;

			Instance.Connect();
		}
		else
		{
			onConnect();
		}
	}

	/// <summary>
	/// Routes the next ranking reply to onLevelRankList before sending the request.
	/// </summary>
	private void onConnect()
	{
		Instance.onRankingList = onLevelRankList;

		Instance.mSocket.SendLevelRankList();
	}

	/// <summary>
	/// Drops the previous level data, then copies the socket's current rank reply into BaseGame.
	/// The nickname chars are copied one by one into new arrays, so the stored data is separate
	/// from Instance's arrays.
	/// </summary>
	private void onLevelRankList()
	{
		Debug.Log("Bricks - Rank_Panel.onLevelRankList");

		if(BaseGame.mLevelMyRank != null)
		{
			BaseGame.mLevelMyRank = null;
		}
		if(BaseGame.mLevelRankInfo != null)
		{
			for(int i = 0; i < BaseGame.mLevelRankInfo.Length; i++)
			{
				if(BaseGame.mLevelRankInfo[i] != null)
					BaseGame.mLevelRankInfo[i].mStrNickName = null;
				BaseGame.mLevelRankInfo[i] = null;
			}
			
			BaseGame.mLevelRankInfo = null;
		}

		BaseGame.mLevelMyRank = new tagRank();
		BaseGame.mLevelMyRank.miMyRank= Instance.mMyRank.miMyRank;
		BaseGame.mLevelMyRank.miMyScore= Instance.mMyRank.miMyScore;
		BaseGame.mLevelRankInfo = new tagRankInfo[Instance.mRankInfo.Length];
		for(int i = 0; i < Instance.mRankInfo.Length; i++)
		{
			BaseGame.mLevelRankInfo[i] = new tagRankInfo();
			BaseGame.mLevelRankInfo[i].miChar = Instance.mRankInfo[i].miChar;
			BaseGame.mLevelRankInfo[i].miCountryCode = Instance.mRankInfo[i].miCountryCode;
			BaseGame.mLevelRankInfo[i].miLevel = Instance.mRankInfo[i].miLevel;
			BaseGame.mLevelRankInfo[i].miPet = Instance.mRankInfo[i].miPet;
			BaseGame.mLevelRankInfo[i].miScore = Instance.mRankInfo[i].miScore;
			BaseGame.mLevelRankInfo[i].mStrNickName = new char[Instance.mRankInfo[i].mStrNickName.Length];
			for(int j = 0; j < Instance.mRankInfo[i].mStrNickName.Length; j++)
			{
				BaseGame.mLevelRankInfo[i].mStrNickName[j] = Instance.mRankInfo[i].mStrNickName[j];
			}
		}

		// Re-points the shared ranking callback so the world-list reply reaches onRankingList;
		// this second request starts only after the level data is stored.
		Instance.onRankingList = onRankingList;

		Instance.mSocket.SendRankList();
	}

	/// <summary>
	/// Same copy as onLevelRankList into the world fields; it is the last step of the chain and
	/// finishes the load.
	/// </summary>
	private void onRankingList()
	{
		Debug.Log("Bricks - Rank_Panel.onRankingList");

		if(BaseGame.mWorldMyRank != null)
		{
			BaseGame.mWorldMyRank = null;
		}
		if(BaseGame.mWorldRankInfo != null)
		{
			for(int i = 0; i < BaseGame.mWorldRankInfo.Length; i++)
			{
				if(BaseGame.mWorldRankInfo[i] != null)
					BaseGame.mWorldRankInfo[i].mStrNickName = null;
				BaseGame.mWorldRankInfo[i] = null;
			}
			
			BaseGame.mWorldRankInfo = null;
		}
		
		BaseGame.mWorldMyRank = new tagRank();
		BaseGame.mWorldMyRank.miMyRank= Instance.mMyRank.miMyRank;
		BaseGame.mWorldMyRank.miMyScore= Instance.mMyRank.miMyScore;
		BaseGame.mWorldRankInfo = new tagRankInfo[Instance.mRankInfo.Length];
		for(int i = 0; i < Instance.mRankInfo.Length; i++)
		{
			BaseGame.mWorldRankInfo[i] = new tagRankInfo();
			BaseGame.mWorldRankInfo[i].miChar = Instance.mRankInfo[i].miChar;
			BaseGame.mWorldRankInfo[i].miCountryCode = Instance.mRankInfo[i].miCountryCode;
			BaseGame.mWorldRankInfo[i].miLevel = Instance.mRankInfo[i].miLevel;
			BaseGame.mWorldRankInfo[i].miPet = Instance.mRankInfo[i].miPet;
			BaseGame.mWorldRankInfo[i].miScore = Instance.mRankInfo[i].miScore;
			BaseGame.mWorldRankInfo[i].mStrNickName = new char[Instance.mRankInfo[i].mStrNickName.Length];
			for(int j = 0; j < Instance.mRankInfo[i].mStrNickName.Length; j++)
			{
				BaseGame.mWorldRankInfo[i].mStrNickName[j] = Instance.mRankInfo[i].mStrNickName[j];
			}
		}

		// Rows are built only after both lists are stored, because makeList reads the fields for
		// whichever tab is active.
		dataLoadComplete();

		makeList();

		isLoaded = true;

		Instance.Close();
	}

	void Update () {
		
		
		
	}
	
	void dataLoadComplete()
	{
		loading.SetActive(false);
	}
	
	/// <summary>
	/// Creates one row per ranked entry from the stored arrays; the arrays must hold at least
	/// paddingLimit entries, or indexing throws.
	/// </summary>
	void makeList()
	{
		int paddingTop = 0;
		int paddingLimit = 0;
		// The level list reads indices 2 to 51 and the world list reads 0 to 49; either way, 50
		// slots are read.
		if(isLoadLevelRank)	paddingTop = 2;
		else				paddingTop = 0;	// 랭킹 전체
		
		paddingLimit = 50 + paddingTop;
		
		string str;
		int firstChar = 0;
		
		if(isLoadLevelRank)
		{
			Instance.setMyRank(BaseGame.mLevelMyRank.miMyScore, BaseGame.mLevelMyRank.miMyRank);
			
			Debug.Log("isLoadLevelRank = true");
			for(int i = paddingTop; i < paddingLimit; i++)
			{
				str = new string(BaseGame.mLevelRankInfo[i].mStrNickName);
				// An entry whose nickname starts with char 0 is skipped. Its slot still counts
				// toward the row position, so it leaves a gap.
				firstChar = BaseGame.mLevelRankInfo[i].mStrNickName[0];
				if(firstChar == 0)
				{
					continue;
				}
				
				GameObject instant_button = (GameObject)Instantiate(rank_prefabs);
				Rank_script rankScript = instant_button.GetComponent<Rank_script>();
				instant_button.transform.parent = GameObject.Find("02_rank_grid").transform;
				// Rows are 76 units apart, going down. For example, level entry i=5 becomes
				// display index 3 at y=-228, and setRank(3) shows rank 4.
				instant_button.transform.localPosition = new Vector3(0,-((i - paddingTop)*76), 0);
				instant_button.name = "rankList" + (i - paddingTop);
				instant_button.SendMessage("setRank",(i - paddingTop),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setScore",BaseGame.mLevelRankInfo[i].miScore.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setNick",new string(BaseGame.mLevelRankInfo[i].mStrNickName),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setChar",BaseGame.mLevelRankInfo[i].miChar.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setPet",BaseGame.mLevelRankInfo[i].miPet.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setCountry",BaseGame.mLevelRankInfo[i].miCountryCode.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setLevel",BaseGame.mLevelRankInfo[i].miLevel.ToString(),SendMessageOptions.DontRequireReceiver);
				rankList.Add(instant_button.GetComponent<Rank_script>());
				str = null;
			}
		}
		else
		{
			Instance.setMyRank(BaseGame.mWorldMyRank.miMyScore, BaseGame.mWorldMyRank.miMyRank);
			for(int i = paddingTop; i < paddingLimit; i++)
			{
				str = new string(BaseGame.mWorldRankInfo[i].mStrNickName);
				Debug.Log("World Record strP = " + str);
				firstChar = BaseGame.mWorldRankInfo[i].mStrNickName[0];
				if(firstChar == 0)
				{
					continue;
				}
				
				GameObject instant_button = (GameObject)Instantiate(rank_prefabs);
				Rank_script rankScript = instant_button.GetComponent<Rank_script>();
				instant_button.transform.parent = GameObject.Find("02_rank_grid").transform;
				instant_button.transform.localPosition = new Vector3(0,-((i - paddingTop)*76), 0);
				
				instant_button.name = "rankList" + (i - paddingTop);
				instant_button.SendMessage("setRank",(i - paddingTop),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setScore",BaseGame.mWorldRankInfo[i].miScore.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setNick",new string(BaseGame.mWorldRankInfo[i].mStrNickName),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setChar",BaseGame.mWorldRankInfo[i].miChar.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setPet",BaseGame.mWorldRankInfo[i].miPet.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setCountry",BaseGame.mWorldRankInfo[i].miCountryCode.ToString(),SendMessageOptions.DontRequireReceiver);
				instant_button.SendMessage("setLevel",BaseGame.mWorldRankInfo[i].miLevel.ToString(),SendMessageOptions.DontRequireReceiver);
				rankList.Add(instant_button.GetComponent<Rank_script>());
				str = null;
			}
		}
	}
}
