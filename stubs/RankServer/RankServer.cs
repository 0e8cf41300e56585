// Stands in for the game's ranking server: the TCP server that TWSocket and EventObj talk to
// (src/TWSocket.cs writes the requests, src/EventObj.cs reads the replies). It keeps its data in
// memory and computes every reply from what clients have sent. Run it as a program
// (`dotnet run --project stubs/RankServer [port]`) or start it in-process with new RankServer(port).
//
// Packets, both ways, little-endian: a 16-byte header (int32 body length, uint32 0xA0CDDC0B,
// int32 packet id, int32 spare), then the body. Each request 2000..2006 gets one reply 3000..3006.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>One registered player as the server holds it.</summary>
public record RankUser(long Id, string Udid, string Nickname, int Country, int Score, int Character, int Pet, int Level);

/// <summary>One BuyItem report (packet 2005).</summary>
public record RankBuyItem(long UserId, int Item);

public class RankServer : IDisposable
{
	public const int DefaultPort = 22931;
	public const uint Magic = 0xA0CDDC0B;
	public const int HeaderLength = 16;
	/// <summary>TWSocket's receive buffer; a longer body is refused on both sides.</summary>
	public const int MaxBody = 40920;
	/// <summary>Records in a 3003 reply (EventObj.RecvRankList reads 50).</summary>
	public const int WorldListSize = 50;
	/// <summary>Records in a 3004 reply (EventObj.RecvLevelRankList reads 52).</summary>
	public const int LevelListSize = 52;
	/// <summary>Level of a newly registered player (the game starts every player at level 1).</summary>
	public const int StartLevel = 1;

	public const int CheckVer = 2000, RegistUser = 2001, RegistScore = 2002, RankList = 2003,
		LevelRankList = 2004, BuyItem = 2005, LevelUP = 2006;
	/// <summary>A reply's id is the request's id plus this.</summary>
	public const int ReplyOffset = 1000;

	readonly object mLock = new object();
	readonly List<RankUser> mUsers = new List<RankUser>();
	readonly List<RankBuyItem> mBuys = new List<RankBuyItem>();
	readonly List<TcpClient> mClients = new List<TcpClient>();
	TcpListener mListener;
	Thread mAcceptThread;
	int mPort;
	int mConnections;

	/// <summary>Port 0 picks a free port; Port tells which after Start.</summary>
	public RankServer(int port = DefaultPort)
	{
		mPort = port;
	}

	/// <summary>When set, one line per request and connection is written here.</summary>
	public TextWriter Log { get; set; }

	public int Port { get { lock(mLock) return mPort; } }

	/// <summary>The address listened on: the game's setting RANK_SERVER_HOST, 127.0.0.1 without it.</summary>
	public static IPAddress Address { get { return IPAddress.Parse(Environment.GetEnvironmentVariable("RANK_SERVER_HOST") ?? "127.0.0.1"); } }

	public bool IsRunning { get { lock(mLock) return mListener != null; } }

	/// <summary>Connections accepted since this object was made.</summary>
	public int ConnectionCount { get { lock(mLock) return mConnections; } }

	/// <summary>Connections open right now (closed ones drop out once the server sees the close).</summary>
	public int OpenConnections { get { lock(mLock) return mClients.Count; } }

	/// <summary>A copy of the players, in id order.</summary>
	public IReadOnlyList<RankUser> Users { get { lock(mLock) return mUsers.ToArray(); } }

	/// <summary>A copy of the BuyItem reports, in the order they came.</summary>
	public IReadOnlyList<RankBuyItem> BuyItems { get { lock(mLock) return mBuys.ToArray(); } }

	/// <summary>The player with this id, or null.</summary>
	public RankUser FindUser(long id)
	{
		lock(mLock)
		{
			int i = IndexOf(id);
			return i < 0 ? null : mUsers[i];
		}
	}

	/// <summary>Adds a player the way RegistUser does, with optional starting values; gives the new id.</summary>
	public long AddUser(string nickname, int country = 0, string udid = "", int score = 0, int character = 0, int pet = 0, int level = StartLevel)
	{
		lock(mLock)
		{
			long id = mUsers.Count + 1;
			mUsers.Add(new RankUser(id, udid ?? "", nickname ?? "", country, score, character, pet, level));
			return id;
		}
	}

	public void Start()
	{
		lock(mLock)
		{
			if(mListener != null)
				throw new InvalidOperationException("RankServer is already running");
			TcpListener listener = new TcpListener(Address, mPort);
			listener.Start();
			mPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			mListener = listener;
			mAcceptThread = new Thread(() => AcceptLoop(listener));
			mAcceptThread.IsBackground = true;
			mAcceptThread.Name = "RankServer accept";
			mAcceptThread.Start();
		}
		Write("listening on " + Address + ":" + Port);
	}

	/// <summary>Stops listening and closes every open connection; the data is kept.</summary>
	public void Stop()
	{
		TcpListener listener;
		Thread thread;
		TcpClient[] clients;
		lock(mLock)
		{
			listener = mListener;
			thread = mAcceptThread;
			mListener = null;
			mAcceptThread = null;
			clients = mClients.ToArray();
			mClients.Clear();
		}
		if(listener == null)
			return;
		listener.Stop();
		foreach(TcpClient c in clients)
			c.Close();
		thread.Join(2000);
		Write("stopped");
	}

	public void Dispose()
	{
		Stop();
	}

	void AcceptLoop(TcpListener listener)
	{
		while(true)
		{
			TcpClient client;
			try
			{
				client = listener.AcceptTcpClient();
			}
			catch(Exception)
			{
				return;	// Stop closed the listener
			}
			lock(mLock)
			{
				if(mListener != listener)
				{
					client.Close();
					return;
				}
				mClients.Add(client);
				mConnections++;
			}
			client.NoDelay = true;
			Thread t = new Thread(() => Serve(client));
			t.IsBackground = true;
			t.Name = "RankServer connection";
			t.Start();
		}
	}

	/// <summary>Answers requests one after another until the client closes the connection.</summary>
	void Serve(TcpClient client)
	{
		Write("connection opened");
		try
		{
			NetworkStream stream = client.GetStream();
			byte[] head = new byte[HeaderLength];
			while(ReadFull(stream, head))
			{
				BinaryReader h = new BinaryReader(new MemoryStream(head));
				int len = h.ReadInt32();
				uint magic = h.ReadUInt32();
				int id = h.ReadInt32();
				int spare = h.ReadInt32();
				if(magic != Magic || len < 0 || len > MaxBody)
				{
					Write("bad header (magic " + magic.ToString("X8") + ", length " + len + "), closing");
					break;
				}
				byte[] body = new byte[len];
				if(!ReadFull(stream, body))
					break;
				byte[] reply = Answer(id, spare, body);
				if(reply == null)
				{
					Write("unknown packet " + id + ", closing");
					break;
				}
				stream.Write(reply, 0, reply.Length);
			}
		}
		catch(Exception e)
		{
			// The peer went away, Stop closed the socket, or a body was too short.
			if(!(e is IOException || e is SocketException || e is ObjectDisposedException))
				Write("error: " + e);
		}
		finally
		{
			lock(mLock)
				mClients.Remove(client);
			client.Close();
			Write("connection closed");
		}
	}

	/// <summary>Fills buf; false when the connection ends first.</summary>
	static bool ReadFull(Stream s, byte[] buf)
	{
		int got = 0;
		while(got < buf.Length)
		{
			int n = s.Read(buf, got, buf.Length - got);
			if(n <= 0)
				return false;
			got += n;
		}
		return true;
	}

	/// <summary>The whole reply (header and body) to one request, or null for an unknown id.</summary>
	byte[] Answer(int id, int spare, byte[] body)
	{
		BinaryReader r = new BinaryReader(new MemoryStream(body));
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		switch(id)
		{
			case CheckVer:
			{
				// Nothing in the game sends it; EventObj ignores the reply. It echoes the version
				// the client put in the header's spare word.
				w.Write(spare);
				Write("2000 CheckVer version=" + spare);
				break;
			}
			case RegistUser:
			{
				int country = r.ReadInt32();
				string udid = Ascii(ReadBytes(r, 42));
				string nick = Ascii(ReadBytes(r, 32));
				long userId = AddUser(nick, country, udid);
				w.Write(1);
				w.Write(userId);
				Write("2001 RegistUser id=" + userId + " nick=" + nick + " country=" + country + " udid=" + udid);
				break;
			}
			case RegistScore:
			{
				long userId = (long)r.ReadUInt64();
				int score = r.ReadInt32();
				int character = r.ReadInt32();
				int pet = r.ReadInt32();
				int held = 0;
				lock(mLock)
				{
					int i = IndexOf(userId);
					if(i >= 0)
					{
						RankUser u = mUsers[i];
						mUsers[i] = u with { Score = Math.Max(u.Score, score), Character = character, Pet = pet };
						held = mUsers[i].Score;
					}
				}
				w.Write(held);
				Write("2002 RegistScore id=" + userId + " score=" + score + " chr=" + character + " pet=" + pet + " -> " + held);
				break;
			}
			case RankList:
			case LevelRankList:
			{
				long userId = (long)r.ReadUInt64();
				WriteRanking(w, userId, id == LevelRankList);
				Write((id == LevelRankList ? "2004 LevelRankList" : "2003 RankList") + " id=" + userId);
				break;
			}
			case BuyItem:
			{
				long userId = (long)r.ReadUInt64();
				int item = r.ReadInt32();
				lock(mLock)
					mBuys.Add(new RankBuyItem(userId, item));
				w.Write(1);
				Write("2005 BuyItem id=" + userId + " item=" + item);
				break;
			}
			case LevelUP:
			{
				long userId = (long)r.ReadUInt64();
				int level = r.ReadInt32();
				int held = 0;
				lock(mLock)
				{
					int i = IndexOf(userId);
					if(i >= 0)
					{
						mUsers[i] = mUsers[i] with { Level = level };
						held = level;
					}
				}
				w.Write(held);
				Write("2006 LevelUP id=" + userId + " level=" + level + " -> " + held);
				break;
			}
			default:
				return null;
		}
		w.Flush();
		byte[] payload = m.ToArray();

		MemoryStream packet = new MemoryStream();
		BinaryWriter p = new BinaryWriter(packet);
		p.Write(payload.Length);
		p.Write(Magic);
		p.Write(id + ReplyOffset);
		p.Write(0);
		p.Write(payload);
		p.Flush();
		return packet.ToArray();
	}

	/// <summary>
	/// 3003/3004 body: the asking player's score and zero-based rank (Rank_script.setRank shows
	/// rank + 1, as for the list rows), then the records, zero-filled past the last player.
	/// World: by score, highest first. Level: by level, then score, highest first. Ties go to the
	/// lower id. A player not known gets score 0 and the rank after the last player.
	/// </summary>
	void WriteRanking(BinaryWriter w, long userId, bool byLevel)
	{
		List<RankUser> order;
		lock(mLock)
			order = new List<RankUser>(mUsers);
		order.Sort((a, b) =>
		{
			int c = 0;
			if(byLevel)
				c = b.Level.CompareTo(a.Level);
			if(c == 0)
				c = b.Score.CompareTo(a.Score);
			if(c == 0)
				c = a.Id.CompareTo(b.Id);
			return c;
		});

		int myRank = order.FindIndex(u => u.Id == userId);
		int myScore = myRank < 0 ? 0 : order[myRank].Score;
		if(myRank < 0)
			myRank = order.Count;
		w.Write(myScore);
		w.Write(myRank);

		int size = byLevel ? LevelListSize : WorldListSize;
		for(int i = 0; i < size; i++)
		{
			RankUser u = i < order.Count ? order[i] : null;
			w.Write(u == null ? 0 : u.Score);
			w.Write(AsciiField(u == null ? "" : u.Nickname, 32));
			w.Write(u == null ? 0 : u.Country);
			w.Write(u == null ? 0 : u.Character);
			w.Write(u == null ? 0 : u.Pet);
			w.Write(u == null ? 0 : u.Level);
		}
	}

	int IndexOf(long id)
	{
		for(int i = 0; i < mUsers.Count; i++)
			if(mUsers[i].Id == id)
				return i;
		return -1;
	}

	static byte[] ReadBytes(BinaryReader r, int count)
	{
		byte[] b = r.ReadBytes(count);
		if(b.Length < count)
			throw new EndOfStreamException("body too short");
		return b;
	}

	/// <summary>A fixed-width ASCII field up to its first zero byte.</summary>
	static string Ascii(byte[] b)
	{
		int end = Array.IndexOf(b, (byte)0);
		return Encoding.ASCII.GetString(b, 0, end < 0 ? b.Length : end);
	}

	/// <summary>Like TWSocket.StringToByteArray: cut to length, zero-padded.</summary>
	static byte[] AsciiField(string s, int length)
	{
		byte[] r = new byte[length];
		byte[] enc = Encoding.ASCII.GetBytes(s);
		Array.Copy(enc, r, Math.Min(enc.Length, length));
		return r;
	}

	void Write(string line)
	{
		TextWriter log = Log;
		if(log == null)
			return;
		try
		{
			lock(log)
				log.WriteLine("RankServer: " + line);
		}
		catch(Exception)
		{
			// A test's writer may be gone by the time a connection thread ends.
		}
	}

	/// <summary>Usage: RankServer [port]. Runs until Ctrl+C or the process is ended.</summary>
	static int Main(string[] args)
	{
		int port = DefaultPort;
		if(args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: RankServer [port]   (default " + DefaultPort + ")");
			return 2;
		}
		RankServer server = new RankServer(port);
		server.Log = Console.Out;
		ManualResetEvent done = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
		server.Start();
		done.WaitOne();
		server.Stop();
		return 0;
	}
}
