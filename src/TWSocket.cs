/*
 * Runs a TCP client for the game server. Connect starts an asynchronous connect, each Send method
 * writes a 16-byte header and a fixed-layout body synchronously, and a chain of asynchronous
 * callbacks reads every reply header and then its body into one shared buffer. The callbacks run
 * off the main thread, so they only set miMsgState, mbSendMsg and mtMsgPacket. Update, on the main
 * thread, sees the flag and reports to mEventObj by SendMessage as ConnectSocket, RecvPacket or
 * CloseSocket, so mEventObj must be set, by SetSenderObj or in the inspector, before any result
 * arrives.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Runtime;


public class TWSocket : MonoBehaviour {
	
	#region //SOCKET
	
	public class TPacket
	{
		public int miPacketLen;
		public int miPacketID;
		public int miPacketValid;
		public int miSpare;
		
		public byte[] mpBuf;
		
		public TPacket()
		{
			
		}
	}
	
	
	private NetworkStream			mStream;
	public TcpClient				mClient;
	public GameObject 				mEventObj;
	
	TPacket		mtPacket;
	TPacket		mtMsgPacket;
	
	
	int			miGameVer;
	
	
	/// <summary>
	/// Shared receive buffer for headers and bodies alike; its size, set in Awake to 40920 bytes,
	/// is the largest body length the header check accepts.
	/// </summary>
	byte[]		mBuf ;
	
	
	StreamReader	mStreamReader;
	
	
	int			miRecvedByte;
	
	bool		mbConnect;
	bool		mbSendMsg;
	
	int			miMsgState = (int)MCState.SOCK_CONNECT;
	int			miReadState = (int)MCState.SOCK_CONNECT;
	/// <summary>
	/// Written as the second header integer and checked on every received header; the cast to Int32
	/// for writing keeps the same bits, and the received value is cast back to UInt32 to compare.
	/// </summary>
	UInt32 VALID_PACKET = 0xA0CDDC0B;
	int HEADER_LEN = 16;
	
	
	// 패킷 ID
	public enum ePacketID 
	{
		//====================================================================
		// CLIENT -> SERVER 
		//====================================================================
		_eCSCheckVer = 2000,
		/// <summary>
		/// Each later member counts up by one, so _eCSRegistUser is 2001 and _eCSLevelUP is 2006;
		/// the server IDs likewise run from 3000 to 3006.
		/// </summary>
		_eCSRegistUser,
		_eCSRegistScore,
		_eCSRankList,
		_eCSLevelRankList,
		_eCSBuyItem,
		_eCSLevelUP,
		
		//====================================================================
		// SERVER -> CLIENT 
		//====================================================================
		_eSCCheckVer=3000,
		_eSCRegistUser,
		_eSCRegistScore,
		_eSCRankList,
		_eSCLevelRankList,
		_eSCBuyItem,
		_eSCLevelUP,
        
	}
	public enum ePacketAgent
	{
		//====================================================================
		// CLIENT -> SERVER 
		//====================================================================
		_eCSGetServerInfo = 10,
		
		//====================================================================
		// SERVER -> CLIENT 
		//====================================================================
		_eSCGetServerInfo = 100,
	}
	
	// Server-to-client IDs as int constants, for case labels on miPacketID.
	public class TPACKETID
	{
		public const int nNetworkTimeNo			= (int)ePacketID._eSCCheckVer;
		public const int nRegistUerNo			= (int)ePacketID._eSCRegistUser;
		public const int nRegistRankingNo		= (int)ePacketID._eSCRegistScore;
		public const int nRankingInfoNo			= (int)ePacketID._eSCRankList;
		public const int nLevelRankingInfoNo	= (int)ePacketID._eSCLevelRankList;
		public const int nBuyItemNo				= (int)ePacketID._eSCBuyItem;
		public const int nSendLevelNo			= (int)ePacketID._eSCLevelUP;
	}
	
	public void SetSenderObj(GameObject sender)
	{	
		this.mEventObj = sender ;
	}


	
	
	
	// Use this for initialization
	void Start () {
	}	 

	void Awake()
	{
		if(mClient == null)
		{
			mClient = new TcpClient();			
		}
		if(mBuf == null)
		{
			mBuf = new byte[40920];
		}
		if(mtPacket == null)
		{
			mtPacket = new TPacket();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(mbSendMsg)
		{
			// Cleared before the handlers run, since a handler may send a request whose reply sets it again.
			mbSendMsg = false;
			Debug.Log("Bricks - miMsgState : " + miMsgState);
			if(miMsgState == (int)MCState.SOCK_CONNECT)
			{
				mEventObj.SendMessage("ConnectSocket", mbConnect);	
			}
			else if(miMsgState == (int)MCState.SOCK_RECV)
			{
				if(mtMsgPacket == null)
				{
					mbSendMsg = false;
					return;	
				}
				
				// The packet is taken in one step before the receiver runs, so a reply that the network
				// thread stores meanwhile is kept.
				TPacket tPacket = System.Threading.Interlocked.Exchange(ref mtMsgPacket, null);
				mEventObj.SendMessage("RecvPacket", tPacket);
			}
			else if(miMsgState == (int)MCState.SOCK_CLOSED)
			{				
				mEventObj.SendMessage("CloseSocket", mbConnect);
				// SOCK_START matches no branch above, so later flags report nothing until a
				// connect or a received packet sets the state again.
				miMsgState = (int)MCState.SOCK_START;
			}
		}
	}
	
	/// <summary>
	/// Writes four 4-byte integers in BitConverter's host byte order: body length with the header
	/// excluded, marker, packet ID and miGameVer. GetStream works only while connected, so every
	/// Send method needs a completed Connect.
	/// </summary>
	void WriteHeader(int iID, int iLen)
	{
 		mClient.GetStream().Write(BitConverter.GetBytes(iLen), 0,4);
		mClient.GetStream().Write(BitConverter.GetBytes((Int32)VALID_PACKET), 0,4);
		mClient.GetStream().Write(BitConverter.GetBytes(iID), 0,4);
		mClient.GetStream().Write(BitConverter.GetBytes(miGameVer), 0,4);
	}
	
	/// <summary>
	/// Starts a connect only when not already connected, and DoConnect finishes it on another
	/// thread; a new TcpClient is made here when Close has discarded the old one.
	/// </summary>
	public void Connect(string strIP, short  iPort)
	{
		if(mClient == null)
		{
			mClient = new TcpClient();
			
		}
		
		if(!mClient.Connected)
		{
			miMsgState = (int)MCState.SOCK_CONNECT;
			mClient.BeginConnect(strIP, iPort, new AsyncCallback(DoConnect), mClient);
		}
	}
	
	
	
	public bool IsConnected()
	{
		if(mClient == null)
		{
			return false;	
		}
		return mClient.Connected;
	}	
	
	/// <summary>
	/// Leaves the state at SOCK_CONNECT and drops any pending report, so the next Connect starts
	/// from a fresh client.
	/// </summary>
	public void Close()
	{
		Debug.Log("Close()--1");
		if(mClient != null)
		{
			// GetStream throws once the client is no longer connected, so the stream is closed
			// only while connected; mClient.Close releases the socket either way.
			if(mClient.Connected)
			{
				mClient.GetStream().Flush();
				mClient.GetStream().Close();
			}
			mClient.Close();
			mClient = null;
		}
		
		mbSendMsg = false;		
		miMsgState = (int)MCState.SOCK_CONNECT;
		
	}
	
	#endregion
	
	
	
	#region //PACKET FUNC
	
	
	/// <summary>
	/// Encodes str as ASCII into exactly length bytes, cutting extra characters and padding with
	/// zeros; "abc" with length 5 gives the three letters and two zero bytes. A string of length or
	/// more characters leaves no zero byte at the end.
	/// </summary>
	static byte[] StringToByteArray(string str, int length)
    {
        byte[] r = new byte[length];
        byte[] enc = System.Text.Encoding.ASCII.GetBytes(str);

        for (int i = 0; i < r.Length; ++i)
        {
            if (i < enc.Length)
            {
                r[i] = enc[i];
            }
            else
            {
                r[i] = 0;
            }
        }

        return r;
    }

	public void SendRegistUser(int iCountryCode, string udid, string nickName)
	{
		byte[] idByte = StringToByteArray(udid, 42);
		byte[] nickByte = StringToByteArray(nickName, 32);
        
        // Body length is 4 + 42 + 32 = 78 bytes: the country code, then the two fixed-width text
        // fields.
        WriteHeader((int)ePacketID._eCSRegistUser, 4 + idByte.Length + nickByte.Length);
        
        mClient.GetStream().Write(BitConverter.GetBytes(iCountryCode), 0,4);
        
        mClient.GetStream().Write(idByte, 0, idByte.Length);
        mClient.GetStream().Write(nickByte, 0, nickByte.Length);
        
        mClient.GetStream().Flush();
        
        idByte = null;
        nickByte = null;
        
		Debug.Log("SendRegistUser:"+udid);
	}
	
	public void SendRankList()
	{
		Debug.Log("SendRankList:"+SaveLoad.instance.userId);
		WriteHeader((int)ePacketID._eCSRankList, 8);
		mClient.GetStream().Write(BitConverter.GetBytes((UInt64)(SaveLoad.instance.userId)), 0,8);
		mClient.GetStream().Flush();
	}
	
	public void SendLevelRankList()
	{
		Debug.Log("SendLevelRankList:"+SaveLoad.instance.userId);
		WriteHeader((int)ePacketID._eCSLevelRankList, 8);
		mClient.GetStream().Write(BitConverter.GetBytes((UInt64)(SaveLoad.instance.userId)), 0,8);
		mClient.GetStream().Flush();
	}
	
	public void SendRegistScore(int iScore)
	{
		Debug.Log("SendRegistScore:"+iScore);
		// Body of 20 bytes: the 8-byte user id, then score, selected character and selected pet,
		// written as 4 bytes each.
		WriteHeader((int)ePacketID._eCSRegistScore, 8+4+4+4);
		mClient.GetStream().Write(BitConverter.GetBytes((UInt64)(SaveLoad.instance.userId)), 0,8);
		mClient.GetStream().Write(BitConverter.GetBytes(iScore), 0,4);
		
		mClient.GetStream().Write(BitConverter.GetBytes(SaveLoad.instance.selectchr), 0,4);
		mClient.GetStream().Write(BitConverter.GetBytes(SaveLoad.instance.selectpet), 0,4);
		Debug.Log("char:"+SaveLoad.instance.selectchr+ "   pet:"+SaveLoad.instance.selectpet);
		mClient.GetStream().Flush();
	}
	
	public void SendLevelUP(int iLevel)
	{
		WriteHeader((int)ePacketID._eCSLevelUP, 8+4);
		mClient.GetStream().Write(BitConverter.GetBytes((UInt64)(SaveLoad.instance.userId)), 0,8);
		mClient.GetStream().Write(BitConverter.GetBytes(iLevel), 0,4);
		mClient.GetStream().Flush();
	}
	
	public void SendBuyItem(int iItem)
	{
		WriteHeader((int)ePacketID._eCSBuyItem, 8+4);
		mClient.GetStream().Write(BitConverter.GetBytes((UInt64)(SaveLoad.instance.userId)), 0,8);
		mClient.GetStream().Write(BitConverter.GetBytes((Int32)iItem), 0,4);
		mClient.GetStream().Flush();
	}
	
	
	
	
	#endregion
	#region NETWORK FUNC
	
	/// <summary>
	/// A read may return fewer bytes than asked, so counts are added up until they reach
	/// miPacketLen. For a 100-byte body, a first read of 60 leaves miRecvedByte at 60 and asks for
	/// the other 40 at offset 60; when they arrive, 40 + 60 equals 100 and the packet is complete.
	/// </summary>
	private void DoRecvBody(IAsyncResult ar)
	{
		
		
		try
		{
			
			int recvBytes = mClient.GetStream().EndRead(ar) ;
			if( (recvBytes + miRecvedByte) == mtPacket.miPacketLen)
			{
				#region MSG
				// The body is copied out of mBuf because the next header read below reuses mBuf
				// from offset 0.
				mtMsgPacket = new TPacket();
				mtMsgPacket.miPacketID = mtPacket.miPacketID ;
				mtMsgPacket.miPacketLen = mtPacket.miPacketLen ;
				mtMsgPacket.miPacketValid = mtPacket.miPacketValid ;
				mtMsgPacket.miSpare = mtPacket.miSpare ;
				mtMsgPacket.mpBuf = new byte[mtPacket.miPacketLen ];
				Array.Copy(mBuf, 0, mtMsgPacket.mpBuf, 0, mtPacket.miPacketLen);
				
				
				miMsgState = (int)MCState.SOCK_RECV;
				mbSendMsg = true ;
				
				
				
				
				#endregion
				miRecvedByte = 0 ;
				
				
				
				mClient.GetStream().BeginRead(mBuf,0 ,HEADER_LEN,new AsyncCallback(DoRecvHeader), this);
			}
			else
			{
				// A zero-length body never reaches here: its read returns 0, which already equals
				// the length in the test above, so it counts as a complete packet.
				if(recvBytes == 0)
				{
					//이 경우는 접속이 끊어진 경우
					miMsgState = (int)MCState.SOCK_CLOSED;
					mbSendMsg = true;
					return;
				}
				miRecvedByte += recvBytes;
				mClient.GetStream().BeginRead(mBuf,miRecvedByte ,mtPacket.miPacketLen - miRecvedByte,new AsyncCallback(DoRecvBody), this);
			}
			
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
			// A read error means the connection is gone; a read that Close cuts short throws
			// another exception and is not reported.
			if(e is IOException)
			{
				miMsgState = (int)MCState.SOCK_CLOSED;
				mbSendMsg = true;
			}
		}
	}
	
	
	/// <summary>
	/// Once the header is whole, the marker and length are checked before exactly miPacketLen body
	/// bytes are requested; a bad header reports the socket as closed and ends the read chain.
	/// </summary>
	private void DoRecvHeader(IAsyncResult ar)
	{		
		Debug.Log("Bricks - DoRecvHeader");
		try 
		{
			
			int iRecvBytes = mClient.GetStream().EndRead(ar) ;
			if(iRecvBytes == 0)
			{
				//이 경우는 접속이 끊어진 경우
				miMsgState = (int)MCState.SOCK_CLOSED;
				mbSendMsg = true;
				
				return;
			}
			
			Debug.Log("Read Header => "+iRecvBytes);
			// A header can arrive in pieces, so it is gathered across several calls until all 16
			// bytes are in mBuf, as the body is.
			if((iRecvBytes + miRecvedByte) == HEADER_LEN)
			{
				miRecvedByte = 0 ;
				mtPacket.miPacketLen = BitConverter.ToInt32(mBuf,0);                
                mtPacket.miPacketValid= BitConverter.ToInt32(mBuf,4);
                mtPacket.miPacketID= BitConverter.ToInt32(mBuf,8);
                mtPacket.miSpare = BitConverter.ToInt32(mBuf,12);
				
				if((UInt32)mtPacket.miPacketValid != VALID_PACKET
					|| mtPacket.miPacketLen < 0
					|| mtPacket.miPacketLen > mBuf.Length)
				{
					Debug.Log("Invalid Header => len:" + mtPacket.miPacketLen);
					miMsgState = (int)MCState.SOCK_CLOSED;
					mbSendMsg = true;
					
					return;
				}
				
				Debug.Log("Read Header");
				mClient.GetStream().BeginRead(mBuf,0 ,mtPacket.miPacketLen,new AsyncCallback(DoRecvBody), this);
				
			}
			else
			{
				miRecvedByte += iRecvBytes;
				mClient.GetStream().BeginRead(mBuf,miRecvedByte ,HEADER_LEN - miRecvedByte,new AsyncCallback(DoRecvHeader), this);
			}
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
			if(e is IOException)
			{
				miMsgState = (int)MCState.SOCK_CLOSED;
				mbSendMsg = true;
			}
		}		
	}
	
	
	
	
	/// <summary>
	/// Receives the TcpClient passed as state to BeginConnect. mbConnect stays false unless the
	/// connection is made, and mbSendMsg is set on every path, failure included, so Update always
	/// reports ConnectSocket; on success the first header read begins.
	/// </summary>
	private void DoConnect(IAsyncResult ar)
	{
		Debug.Log("DoConnect");
		TcpClient sock = (TcpClient)ar.AsyncState;
		
		mbConnect = false;
		
		try
		{
			sock.EndConnect(ar);
			
			if(sock.Connected)
			{	
				Debug.Log("sock.Connected");
				mbConnect = true;
				miRecvedByte = 0;
				mClient.GetStream().BeginRead(mBuf, 0, HEADER_LEN, new AsyncCallback(DoRecvHeader), this);
			}
			else
			{
				Debug.Log("sock.notConnected");
			}
		}
		catch(Exception)
		{
			Debug.Log("Exception");
		}
		mbSendMsg = true;
	}
	
	
	#endregion
}
