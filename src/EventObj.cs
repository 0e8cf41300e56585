/*
 * Connects to the ranking server through a TWSocket, decodes received packet payloads and hands
 * the results to whoever assigned the public callback fields. Instance finds or creates the single
 * EventObj. Awake creates the socket object and registers this GameObject with it through
 * SetSenderObj. Connect, IsConnected and Close forward to the socket. ConnectSocket, CloseSocket
 * and RecvPacket are not called inside this class; they turn socket events into callback
 * invocations. RecvPacket dispatches on the packet ID, and the two rank-list handlers fill mMyRank
 * and mRankInfo before raising onRankingList.
 */
using UnityEngine;

public class EventObj : MonoBehaviour
{	
	public TWSocket mSocket;	
	static EventObj _instance;
	
	bool mbConnected = false;
	/// <summary>
	/// Replaced by a new object on each rank-list packet, so anyone holding the old reference keeps
	/// the old values.
	/// </summary>
	public tagRank mMyRank;
	
	/// <summary>
	/// Holds 50 entries after a global rank list and 52 after a level rank list, and is null until
	/// the first list arrives.
	/// </summary>
	public tagRankInfo[] mRankInfo;
	
	public int tGiftInfoCount = 0;
	
	
	#region class
	public class tagRank
	{
		public	int		miMyScore;
		public int		miMyRank;
	}
	
	public class tagRegistUser
	{
		public	int	yn;
		public	long	id;				
	}
	
	public class tagRankInfo
	{
		public	int	miScore;
		public	char[]	mStrNickName;	
		public	int	miCountryCode;	
		public	int	miChar;		
		public	int	miPet;			
		public	int	miLevel;
	}
	#endregion
	
    public delegate void delegateConnect();
	
    public delegate void delegateConnectError();
	
    public delegate void delegateDisconnect();
	
    public delegate void delegateRegistUser(tagRegistUser usr);
	
    public delegate void delegateRankingList();
	
    public delegate void delegateRegistRankComplete();
	
    public delegate void delegateSendLevel(int ret);
	
    public delegate void delegateSendLevelUp(int ret);
	
    public delegate void delegateSendScore(int ret);

    public delegate void delegateBuyItem(int ret);


    /// <summary>
    /// Each callback is a single delegate field, so assigning with = replaces any earlier handler.
    /// Every invocation is guarded by a null check, so an unassigned callback is simply skipped.
    /// </summary>
    public delegateConnect onConnect;

    public delegateConnect onConnectError;

    public delegateDisconnect onDisconnect;

    public delegateRegistUser onRegistUser;

    public delegateRankingList onRankingList;

    public delegateRegistRankComplete onRegistRank;

    public delegateSendLevel onSendLevel;

    public delegateSendLevelUp onSendLevelUp;

    public delegateSendScore onSendScore;

    public delegateBuyItem onBuyItem;
	
	public static EventObj Instance
	{
		get
		{
			// Unity's bool conversion treats a destroyed component as false, so a destroyed
			// instance is looked up again or recreated.
			if(!_instance)
			{
				_instance = FindObjectOfType(typeof(EventObj)) as EventObj;
				if(!_instance)
				{
					GameObject container  = new GameObject();
					container.name = "EventObj";
					// AddComponent runs Awake immediately, so mSocket exists before Instance
					// returns. Only an instance created here is marked to survive scene loads; one
					// found in the scene is not.
					_instance = container.AddComponent(typeof(EventObj)) as EventObj;
					DontDestroyOnLoad(_instance);
				}
			}
			return _instance;
		}
	}
	
	// Use this for initialization
	void Start () 
	{		
		
	}	
	void Awake()
	{
		// A socket assigned in the Inspector is kept. Otherwise a separate GameObject carrying a
		// new TWSocket is created and pointed at this GameObject.
		if(mSocket == null)
		{
			GameObject	tObj	=	new GameObject();
			tObj.name	=	"TWSocket";
			tObj.AddComponent<TWSocket>();
			mSocket	=	tObj.GetComponent<TWSocket>();
			if(mSocket == null) 
			{
				Debug.Log("Socket is null");
			}
			
			mSocket.SetSenderObj(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	public void Connect()
	{			
		Debug.Log("Connect");
        // The host comes from the RANK_SERVER_HOST environment variable when it is set and falls
        // back to the built-in default otherwise. The port is fixed.
        mSocket.Connect(System.Environment.GetEnvironmentVariable("RANK_SERVER_HOST") ?? "203.0.113.10", 22931);		
	}	
	
	public bool IsConnected()
	{
		return mSocket.IsConnected();
	}
	
	public void Close()
	{
		mSocket.Close();
	}
	
	// 접속 ///////////////////////////////////
	void ConnectSocket(bool bConnect)
	{		
		// Success sets mbConnected and raises onConnect. Failure raises onConnectError and leaves
		// mbConnected unchanged.
		if(bConnect)
		{		
			Debug.Log("Connect Success");
			mbConnected	=	true;
			if (onConnect != null)
			{
				onConnect();				
			}				
			
		}
		else
		{
			Debug.Log("Connect Fail");
			if(onConnectError != null)
			{
				onConnectError();					
			}					
		}
		
	}
	
	
	// 접속 해제/////////////////////////////////////
	void CloseSocket(bool bConnect)
	{
		// The parameter is ignored: the socket is closed and onDisconnect is raised in every case.
		mSocket.Close();
		if(onDisconnect != null)
		{
			onDisconnect();					
		}						
	}

	

	/// <summary>
	/// The buffer is read with BitConverter in the machine's byte order. It starts with two ints,
	/// the player's score at offset 0 and rank at offset 4. Then come 50 records of 52 bytes each:
	/// a score int, a 32-byte nickname, and country, char, pet and level ints. That makes 2608
	/// bytes in all. Record 2, for example, starts at 8 + 2*52 = 112, with its nickname at bytes
	/// 116 to 147. A shorter buffer throws partway, leaving mRankInfo partly filled and
	/// onRankingList not raised.
	/// </summary>
	void RecvRankList(byte[] buf)
	{
		int	iOffset	=	0;
		int	i;
		
		if(mMyRank != null)
		{
			mMyRank	=	null;
		}
		mMyRank	=	new tagRank();
		
		mMyRank.miMyScore	=	System.BitConverter.ToInt32(buf, iOffset);	iOffset	+=	sizeof(int);
		mMyRank.miMyRank	=	System.BitConverter.ToInt32(buf, iOffset);	iOffset	+=	sizeof(int);
		
		Debug.Log("Bricks - mMyRank.miMyScore" + mMyRank.miMyScore);
		Debug.Log("Bricks - mMyRank.miMyRank" + mMyRank.miMyRank);
	
		
		mRankInfo	=	null;
		int iMaxRank = 50;
		
		mRankInfo	=	new tagRankInfo[iMaxRank];
		for(i=0; i < iMaxRank; i++)
		{
			mRankInfo[i] = new tagRankInfo();		
			mRankInfo[i].miScore		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			
			byte[]	tBuf	=	new byte[32];
			for(int j=0;j<32;j++)
			{
				tBuf[j]	=	buf[iOffset];
				iOffset++;
			}
		
			// ASCII decoding keeps the zero padding as '\0' characters and turns bytes above 127
			// into '?', so every nickname array is 32 chars long.
			mRankInfo[i].mStrNickName	=	System.Text.Encoding.ASCII.GetString(tBuf).ToCharArray();
			mRankInfo[i].miCountryCode = System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miChar		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miPet			=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miLevel		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);	
			// The top entry is also copied into BaseGame's target fields. Its nickname string
			// keeps any trailing '\0' padding.
			if(i == 0)
			{
				BaseGame.targetCountry = mRankInfo[i].miCountryCode;
				BaseGame.targetNick = new string(mRankInfo[i].mStrNickName);
				BaseGame.targetScore = mRankInfo[i].miScore;  
			}
		}
		
		
		if (onRankingList != null)
		{
			onRankingList();							
		}			
	}
	
	/// <summary>
	/// Uses the same layout as RecvRankList, but with 52 records (8 + 52*52 = 2712 bytes) and
	/// without updating BaseGame's target fields.
	/// </summary>
	void RecvLevelRankList(byte[] buf)
	{
		int	iOffset	=	0;
		int	i;
		
		if(mMyRank != null)
		{
			mMyRank	=	null;
		}
		mMyRank	=	new tagRank();
		
		mMyRank.miMyScore	=	System.BitConverter.ToInt32(buf, iOffset);	iOffset	+=	sizeof(int);
		mMyRank.miMyRank	=	System.BitConverter.ToInt32(buf, iOffset);	iOffset	+=	sizeof(int);
		
		Debug.Log("Bricks - mMyRank.miMyScore" + mMyRank.miMyScore);
		Debug.Log("Bricks - mMyRank.miMyRank" + mMyRank.miMyRank);
		
		
		mRankInfo	=	null;
		int iMaxRank = 52;
		mRankInfo	=	new tagRankInfo[iMaxRank];
		for(i=0; i < iMaxRank; i++)
		{
			mRankInfo[i] = new tagRankInfo();		
			mRankInfo[i].miScore		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			
			byte[]	tBuf	=	new byte[32];
			for(int j=0;j<32;j++)
			{
				tBuf[j]	=	buf[iOffset];
				iOffset++;
			}
			
			mRankInfo[i].mStrNickName	=	System.Text.Encoding.ASCII.GetString(tBuf).ToCharArray();
			mRankInfo[i].miCountryCode = System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miChar		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miPet			=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);
			mRankInfo[i].miLevel		=	System.BitConverter.ToInt32(buf, iOffset);		iOffset	+=	sizeof(int);	
			
		}
		
		
		if (onRankingList != null)
		{
			onRankingList();							
		}			
	}
	
	/// <summary>
	/// Needs a GameObject named myRanking in the scene. Score and country are sent as strings, rank
	/// as an int.
	/// </summary>
	public void setMyRank(int score, int rank)
	{
		Debug.Log("setMyRank");
		GameObject _myRanking = GameObject.Find("myRanking");
		
		_myRanking.transform.localPosition = new Vector3(0,-175,0);
				
		_myRanking.SendMessage("setRank", rank, SendMessageOptions.DontRequireReceiver);
		_myRanking.SendMessage("setScore", score.ToString(), SendMessageOptions.DontRequireReceiver);
		_myRanking.SendMessage("setNick", SaveLoad.instance.nickname, SendMessageOptions.DontRequireReceiver);
		// Unlike the other messages, this one uses the default option, so Unity logs an error if
		// nothing on myRanking handles setCountry.
		_myRanking.SendMessage("setCountry", SaveLoad.instance.countryCode.ToString());
		_myRanking.SendMessage("setMyRank", null, SendMessageOptions.DontRequireReceiver);
	}
	
	void RecvPacket(TWSocket.TPacket tPacket)
	{	
		Debug.Log("RecvPacket :" +tPacket.miPacketLen);
		Debug.Log("miPacketID :" +tPacket.miPacketID);
		
		Debug.Log("tPacket.mpBuf.len :" +tPacket.mpBuf.Length);
		
		// Packet IDs not listed here get no handling, and the buffer reference is dropped at the
		// end either way.
		switch(tPacket.miPacketID)
		{		
			/// 네트웍 타임 체크 
			case TWSocket.TPACKETID.nNetworkTimeNo :
				/// 아무것도 안함. 받은 상태 확인을 파악하기 위한 coding #1
				break;
			
			// 유저 등록
			case TWSocket.TPACKETID.nRegistUerNo :
				int iOffset = 0; 
				
				tagRegistUser	tRegistUser	=	null;
				tRegistUser		=	new tagRegistUser();
				
				// The payload is an int flag at offset 0 followed by a 64-bit id at offset 4, 12
				// bytes in all.
				tRegistUser.yn	=	System.BitConverter.ToInt32(tPacket.mpBuf, iOffset);	iOffset	+=	4;
				tRegistUser.id	=	System.BitConverter.ToInt64(tPacket.mpBuf, iOffset);	iOffset	+=	8;
				
				// The id reaches the object tagged ID_INPUT_PANEL before onRegistUser runs.
				GameObject.FindWithTag("ID_INPUT_PANEL").SendMessage("onRegistUser", tRegistUser.id, SendMessageOptions.DontRequireReceiver);
				
				if(onRegistUser != null)
				{
					onRegistUser(tRegistUser);
				}
				
				break;
			// 랭킹리스트 
			case TWSocket.TPACKETID.nRankingInfoNo :			
				RecvRankList(tPacket.mpBuf);			
				break;
			
			// 레벨랭킹리스트 
			case TWSocket.TPACKETID.nLevelRankingInfoNo :			
				RecvLevelRankList(tPacket.mpBuf);			
				break;
			
			// 순위등록 
			case TWSocket.TPACKETID.nRegistRankingNo :
				// The int read from offset 0 is passed on as the argument of onSendScore.
				int score = System.BitConverter.ToInt32(tPacket.mpBuf, 0);
				Debug.Log("Recv RegistScore => " + score);
				if(onSendScore != null)
				{
					onSendScore(score);
				}
				break;	
			
			// 레벨등록 
			case TWSocket.TPACKETID.nSendLevelNo :
				// This packet raises onSendLevelUp, not onSendLevel.
				int level = System.BitConverter.ToInt32(tPacket.mpBuf, 0);
				Debug.Log("Recv Level Up => " + level);
				if(onSendLevelUp != null)
				{
					onSendLevelUp(level);
				}
				break;
			
			// 아이템 구입
			case TWSocket.TPACKETID.nBuyItemNo :
				int ret = System.BitConverter.ToInt32(tPacket.mpBuf, 0);
				if(onBuyItem != null)
				{
					onBuyItem(ret);
				}
				break;
		}
		
		// Clears the packet's buffer field, so the payload can no longer be read from this packet
		// object.
		tPacket.mpBuf	=	null;
		tPacket			=	null;
	}
}
