/*
 * Client side of the line-based protocol described below. SrServerConnection logs in over TCP,
 * reads bytes asynchronously, splits them into lines and dispatches commands. A "game" line
 * creates the SrGameConnection handed to the matchmake callback, and a "gamemsg" line switches to
 * collecting a message body until the end marker. Callbacks run on whichever thread completes the
 * socket operation.
 */
using System;
using System.IO;

using System.Text;
using System.Net.Sockets;


/*
 * 
	"login <username>" initial connection - send once only
	"login OK" once you're identified, server sends this
	"login FAIL" otherwise
	 
	"matchmake" to matchmake
	"game client/server <<gameid>> <<othername>> once you're making a game, server sends this
	"gamemsg <<gameid>> <<seq>>
	<<message>> (length unknown)
	//END// indicates close of message
	 
	For gamemsg, you check the seq in the gamemsg message is one more than last seq received,  on the same gameid - else discard these
	"ack <<gameid>> <<seq>>" on receipt of a gamemsg with a valid seq
	 
 */		

namespace serverlib {
	public delegate void SrMatchmakeCallback(SrGameConnection game);
	public delegate void SrCallback();
	public delegate void SrGameMsgCallback(SrGameConnection game,string gamemsg);
	
	public class SrGameConnection {

		public SrServerConnection ServerConnection;

		public string GameId { get; set; }
		public bool IsServer { get; set; }
		public string OtherPlayerName { get; set; }

		public SrGameMsgCallback OnRcvMsg { get; set; }

		/// <summary>
		/// Sending advances mNextSeq and receiving mNextRcvSeq, so each direction numbers its own
		/// messages from 1.
		/// </summary>
		int mNextSeq = 1;
		int mNextRcvSeq = 1;

		/// <summary>
		/// Frames the message as a header line, the body and the //END// marker. A body containing
		/// line breaks is received as several lines, all gathered until the marker.
		/// </summary>
		public void SendGameMsg(string msg)
		{
			ServerConnection.SendMessage("gamemsg " + GameId + " " + mNextSeq);
			ServerConnection.SendMessage(msg);
			ServerConnection.SendMessage("//END//");
			mNextSeq++;
		}

		public void RcvGameMsg(int seq,string msg)
		{
			// Any other sequence number, whether repeated or skipped, is dropped without an ack.
			// OnRcvMsg must be set before messages arrive.
			if (seq == mNextRcvSeq) {
				mNextRcvSeq++;
				ServerConnection.SendMessage("ack " + GameId + " " + seq);
				OnRcvMsg(this,msg);
			}
		}

	}
	
	public class SrServerConnection
	{
		private const string SERVER_ADDRESS = "app.gameserver.example";
		TcpClient mClient;
		NetworkStream mStream;
		string mLoginName;

		SrCallback mConnectSuccessCallback;
		SrCallback mConnectFailureCallback;

		SrMatchmakeCallback mMatchmakeCallback;


		MemoryStream mRcvBuffer = new MemoryStream();

		public SrGameConnection Game { get; set; }

		bool mRcvGameMsgMode;

		int mGameMsgSeq;

		MemoryStream mGameMsgBuffer;

		public SrServerConnection()
		{
		}

		public void Login(string username,SrCallback success,SrCallback failure)
		{
			mConnectSuccessCallback = success;
			mConnectFailureCallback = failure;

			mLoginName = username;
			mClient = new TcpClient(AddressFamily.InterNetwork);
			mClient.BeginConnect(SERVER_ADDRESS, 7071,new System.AsyncCallback(TcpClient_Connected), mClient);
		}

		public SrCallback DisconnectCallback { get; set; }

		/// <summary>
		/// DisconnectCallback is cleared first, so a later OnDisconnect does not call back into the
		/// caller.
		/// </summary>
		public void Disconnect()
		{
			DisconnectCallback = null;
			mStream.Close();
			mClient.Close();
		}

		/// <summary>
		/// Reuses the name given to Login and swaps the success callback, so that after "login OK"
		/// the server is told which game to resume. The failure callback from Login stays in place.
		/// </summary>
		public void Reconnect()
		{
			mConnectSuccessCallback = Reconnect_Callback;
			mRcvBuffer = new MemoryStream();
			mRcvGameMsgMode = false;
			mClient = new TcpClient(AddressFamily.InterNetwork);
			mClient.BeginConnect(SERVER_ADDRESS, 7071,new System.AsyncCallback(TcpClient_Connected), mClient);
		}

		private void Reconnect_Callback()
		{
			//if we're in a game, tell the server
			if (Game != null && Game.GameId !=  null)
				SendMessage("reconnect " + Game.GameId);
		}

		public void Matchmake(SrMatchmakeCallback cb)
		{
			mMatchmakeCallback = cb;
			SendMessage("matchmake");
			
		}

		public void SendMessage(string msg)
		{
			var bytes = Encoding.UTF8.GetBytes(msg + "\n");
			mStream.BeginWrite(bytes,0,bytes.Length,new AsyncCallback(
				delegate (System.IAsyncResult ar) {
					try {
						mStream.EndWrite(ar);
						mStream.Flush();
						ServerDebug.Log("Written " + msg);
					} catch (Exception e) {
						ServerDebug.Log("Write error {0}",e);
					}
				}),null);
		}

		void OnDisconnect()
		{
			ServerDebug.Log("Disconnected");
			if (DisconnectCallback != null) {
				DisconnectCallback();
			}
		}

		static void CopyStream(Stream input, Stream output)
		{
			byte[] buffer = new byte[32768];
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
				output.Write(buffer, 0, read);
			}
		}

		void HandleRcv(string rcv)
		{
			ServerDebug.Log("Rcv:{0}({1}).",rcv,rcv.Length);

			// In this mode each line's bytes are appended as they are, without their line breaks.
			// At the end marker the text is decoded and passed to the game with the header's
			// sequence number.
			if (mRcvGameMsgMode) {
				if (rcv == "//END//") {
					mGameMsgBuffer.Position = 0;
					var str = new StreamReader(mGameMsgBuffer).ReadToEnd();
					Game.RcvGameMsg(mGameMsgSeq,str);
					mRcvGameMsgMode = false;
				} else {
					var bytes = System.Text.Encoding.UTF8.GetBytes(rcv);
					mGameMsgBuffer.Write(bytes,0,bytes.Length);
				}
				return;
			}


			var array = rcv.Split(new char[] {' '});
			if (array.Length == 0) {
				ServerDebug.Log("unable to parse " + rcv);
				return;
			}


			string cmd = array[0];
			ServerDebug.Log("Rcv cmd={0}({1}).",cmd,cmd.Length);

			switch (cmd) {
			case "login":
				// A "login" line with no second word throws here; MainLoop_Read catches the
				// exception and treats it as a disconnect.
				if (array[1] == "OK") {
					ServerDebug.Log("logged in");
					mConnectSuccessCallback();
				} else {
					ServerDebug.Log("Login failure");
					mConnectFailureCallback();
				}
				break;
			case "game":
				// "game server 12 rival" gives GameId "12", IsServer true and OtherPlayerName
				// "rival". Matchmake must have set the callback first.
				Game = new SrGameConnection() { ServerConnection = this, GameId = array[2],IsServer = array[1] == "server",OtherPlayerName = array[3]};
				mMatchmakeCallback(Game);
				break;
			case "gamemsg":
				var gameid = array[1];
				mGameMsgSeq = int.Parse(array[2]);
				if (Game.GameId != gameid) {
					ServerDebug.Log("Invalid gameid");
					return;
				}
				mGameMsgBuffer = new MemoryStream();
				mRcvGameMsgMode = true;
				break;
			default:
				ServerDebug.Log("Unable to parse cmd " + cmd + ".");
				break;
			}
		}

		void MainLoop()
		{
			var bytes = new byte[1024];
			// Only one read is outstanding at a time; MainLoop_Read starts the next one when it
			// finishes.
			mStream.BeginRead(bytes,0,bytes.Length,new System.AsyncCallback(MainLoop_Read),bytes);
		}

		void MainLoop_Read(IAsyncResult ar)
		{
			int read = 0;
			try {
				read = mStream.EndRead(ar);
			} catch (Exception e) {
				ServerDebug.Log("Receive error {0}",e);
			}
			if (read <= 0) {
				OnDisconnect();
				return;
			}
			var bytes = ar.AsyncState as byte[];
			// New bytes are appended at the end, and the buffer is then scanned from the start; a
			// trailing partial line stays buffered for the next read.
			mRcvBuffer.Seek(0,SeekOrigin.End);
			mRcvBuffer.Write(bytes,0,read);
			mRcvBuffer.Seek(0,SeekOrigin.Begin);
			while (true) {
				int b = mRcvBuffer.ReadByte();
				if (b ==(int) '\n') {
					// Position sits just past the newline. For "login OK\ngam" the newline is read
					// at Position 9, so the line is 8 bytes long.
					var arr = new byte[mRcvBuffer.Position-1];
					Array.Copy(mRcvBuffer.GetBuffer(),arr,arr.Length);
					ServerDebug.Log("Read {0}",arr.Length);
					string str = Encoding.UTF8.GetString(arr);

					try {
						HandleRcv(str);
					} catch (Exception e) {
						ServerDebug.Log("Receive error {0}",e);
						mStream.Close();
						mClient.Close();
						OnDisconnect();
						return;
					}
					//copy back
					var newbuffer = new MemoryStream();
					CopyStream(mRcvBuffer,newbuffer);
					mRcvBuffer = newbuffer;
					mRcvBuffer.Seek(0,SeekOrigin.Begin);
				} else if (b == -1) {
					break; 
				}
			}
			MainLoop();
		}

		void TcpClient_Connected(IAsyncResult ar)
		{
			try {
				mClient.EndConnect(ar);
			} catch (Exception e) {
				ServerDebug.Log("Connect error {0}",e);
			}

			if (mClient.Connected) {
				ServerDebug.Log("Connected");
				mStream = mClient.GetStream();

				SendMessage("login " + mLoginName);
				MainLoop();
			} else {
				ServerDebug.Log("Error connecting");
				mConnectFailureCallback();
			}
		}

	}
}
