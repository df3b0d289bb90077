/*
 * Runs a TCP client: Connect starts an asynchronous connect, and once it succeeds a background
 * thread loops on Receive and feeds the bytes to a Packet.Reader, which hands each whole packet to
 * OnCommand. OnCommand handles kernel, notice, kick-out, recharge, one player push and chat
 * commands itself, and raises NetJsonRead for the rest with their data decoded as text. The
 * _socket field marks the current connection. Callbacks and the read thread compare their own
 * socket with it and drop their work once it has been cleared or replaced. Sends are serialized by
 * _lockSend, and DisConnect raises DisConnectedServer only when the connection had completed.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using SocketAgent;

namespace FenteNo
{
	public delegate void NetReadJsonEventHandler(object sender, NetReadJsonEventArgs e);
	public delegate void NetConnectedEventHandler(object sender, NetConnectedEventArgs e);
	public delegate void NetDisConnectedEventHandler(object sender, NetDisConnectedEventArgs e);
	public delegate void NetConnectedErrorEventHandler(object sender, NetConnectedErrorEventArgs e);

	/// <summary>
	/// The TCP client under NetService. Connecting and reading run on the socket's own thread and
	/// the events are raised there; the handlers (DataHelper) only park the result for NetLoading's
	/// FixedUpdate to dispatch on the frame loop. The packet format is SocketAgent.Packet's.
	/// Kernel commands (detect, shut down), notices, kick out and recharge pushes are handled here;
	/// every other command's data is text in _encoding and goes out as NetJsonRead.
	/// </summary>
	public class TcpModule
	{
		public event NetReadJsonEventHandler NetJsonRead;
		public event NetConnectedEventHandler ConnectedServer;
		public event NetDisConnectedEventHandler DisConnectedServer;
		public event NetConnectedErrorEventHandler ConnectedError;

		private Socket _socket;
		private bool _isConnected;
		private Packet.Reader _reader = new Packet.Reader();
		private TcpEncoding _encoding = new TcpEncoding(TcpEncoding.EncodingMothord.UTF8);
		private object _lockSend = new object();
		private uint _sendPacketCount;
		private uint _recvPacketCount;

		public bool isConnected
		{
			get { return _isConnected; }
		}

		/// <summary>
		/// Starts connecting and returns at once; ConnectedServer or ConnectedError follows.
		/// </summary>
		public bool Connect(string ip, int port)
		{
			// A second Connect is refused until DisConnect clears _socket, even while the first
			// connect is still pending.
			if (_socket != null)
			{
				Debug.LogError("TcpModule.Connect: already connected or connecting");
				return false;
			}
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			socket.NoDelay = true;
			// Set before BeginConnect so that OnConnectDone can tell whether this attempt is still
			// the current one when it finishes.
			_socket = socket;
			try
			{
				socket.BeginConnect(ip, port, OnConnectDone, socket);
			}
			catch (Exception ex)
			{
				_socket = null;
				socket.Close();
				OnConnectedError(ex.Message);
				return false;
			}
			return true;
		}

		private void OnConnectDone(IAsyncResult ar)
		{
			Socket socket = (Socket)ar.AsyncState;
			try
			{
				socket.EndConnect(ar);
			}
			catch (Exception ex)
			{
				// The error is reported only if this attempt is still current; after a DisConnect
				// the failure is dropped silently.
				if (_socket == socket)
				{
					_socket = null;
					socket.Close();
					OnConnectedError(ex.Message);
				}
				return;
			}
			// The connect succeeded but DisConnect ran in the meantime, so the socket is closed
			// without raising ConnectedServer.
			if (_socket != socket)
			{
				socket.Close();
				return;
			}
			// ConnectedServer is raised on the connect callback's thread, before the read thread
			// starts.
			USConnected();
			Thread thread = new Thread(ReadLoop);
			// A background thread does not keep the process alive on exit.
			thread.IsBackground = true;
			thread.Start(socket);
		}

		private void ReadLoop(object state)
		{
			Socket socket = (Socket)state;
			byte[] buffer = new byte[Def.SOCKET_BUFFER];
			uint errCode = 0;
			try
			{
				while (true)
				{
					int count = socket.Receive(buffer);
					// A zero count means the peer closed the connection. The codes passed to
					// DisConnect are 1 for a peer close, 2 for an exception and 0 for the server's
					// shut-down command.
					if (count <= 0)
					{
						errCode = 1;
						break;
					}
					// Checked after each Receive, so bytes that arrive after a DisConnect are not
					// parsed.
					if (_socket != socket)
					{
						return;
					}
					USRecvData(buffer, count);
				}
			}
			catch (Exception ex)
			{
				if (_socket != socket)
				{
					return;
				}
				Debug.LogError("TcpModule read: " + ex.Message);
				errCode = 2;
			}
			// Only the current socket's loop calls DisConnect, so an old loop cannot close a newer
			// connection.
			if (_socket == socket)
			{
				DisConnect(errCode);
			}
		}

		/// <summary>
		/// Closes the connection; DisConnectedServer is raised if it was connected.
		/// </summary>
		public bool DisConnect(uint errCode)
		{
			Socket socket = _socket;
			if (socket == null)
			{
				return false;
			}
			// _socket is cleared before Close, so the read thread's exception from Receive sees a
			// mismatch and exits without calling DisConnect again.
			_socket = null;
			bool wasConnected = _isConnected;
			_isConnected = false;
			try
			{
				// Shutdown is called only on a completed connection, and its exceptions are
				// ignored because the socket is closed right after.
				if (wasConnected)
				{
					socket.Shutdown(SocketShutdown.Both);
				}
			}
			catch (Exception)
			{
			}
			socket.Close();
			if (wasConnected)
			{
				USDisConnectedServer(errCode);
			}
			return true;
		}

		public bool SendText(ushort wMainCmdID, ushort wSubCmdID, string text)
		{
			// Null or empty text sends a packet that carries no data.
			if (string.IsNullOrEmpty(text))
			{
				return SendData(wMainCmdID, wSubCmdID);
			}
			byte[] data = _encoding.GetTextBytes(text);
			return Send(wMainCmdID, wSubCmdID, data, data.Length);
		}

		public bool SendData(ushort wMainCmdID, ushort wSubCmdID)
		{
			return Send(wMainCmdID, wSubCmdID, null, 0);
		}

		public bool SendData(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, ushort wDataSize)
		{
			return Send(wMainCmdID, wSubCmdID, cbData, wDataSize);
		}

		/// <summary>
		/// The keep-alive probe sent once a connection is made.
		/// </summary>
		public bool SendDetect()
		{
			return SendData(Def.MDM_KN_COMMAND, Def.SUB_KN_DETECT_SOCKET);
		}

		private bool Send(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, int wDataSize)
		{
			Socket socket = _socket;
			// A send needs a completed connection, not just a pending socket.
			if (socket == null || !_isConnected)
			{
				Debug.LogError("TcpModule.Send: not connected, cmd " + wMainCmdID + "," + wSubCmdID);
				return false;
			}
			try
			{
				// The lock keeps the packets Pack yields for one message together, so another
				// thread's sends cannot interleave with them.
				lock (_lockSend)
				{
					foreach (byte[] packet in Packet.Pack(wMainCmdID, wSubCmdID, cbData, wDataSize))
					{
						socket.Send(packet);
						_sendPacketCount++;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("TcpModule.Send: " + ex.Message);
				// A failed send closes the connection with code 2, but only if it is still the
				// current one.
				if (_socket == socket)
				{
					DisConnect(2);
				}
				return false;
			}
			return true;
		}

		public uint GetSendPacketCount()
		{
			return _sendPacketCount;
		}

		public uint GetRecvPacketCount()
		{
			return _recvPacketCount;
		}

		// The US* members are also the entry points of the iOS native socket (IOSSocketDelegate).
		public void USConnected()
		{
			_isConnected = true;
			if (ConnectedServer != null)
			{
				ConnectedServer(this, new NetConnectedEventArgs());
			}
		}

		public void USConnectedFailed()
		{
			OnConnectedError("connect failed");
		}

		public void USDisConnectedServer()
		{
			USDisConnectedServer(1);
		}

		private void USDisConnectedServer(uint errCode)
		{
			// Reached from DisConnect and also directly from the native socket path.
			_isConnected = false;
			if (DisConnectedServer != null)
			{
				DisConnectedServer(this, new NetDisConnectedEventArgs(errCode));
			}
		}

		public void USRecvData(byte[] data)
		{
			USRecvData(data, data.Length);
		}

		private void USRecvData(byte[] data, int count)
		{
			ushort wMainCmdID;
			ushort wSubCmdID;
			byte[] cbData;
			// The reader keeps partial packets between calls, so one Receive can yield zero, one
			// or several packets.
			_reader.Append(data, 0, count);
			while (_reader.Next(out wMainCmdID, out wSubCmdID, out cbData))
			{
				_recvPacketCount++;
				OnCommand(wMainCmdID, wSubCmdID, cbData);
			}
		}

		private void OnConnectedError(string message)
		{
			if (ConnectedError != null)
			{
				ConnectedError(this, new NetConnectedErrorEventArgs(message));
			}
		}

		private void OnCommand(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData)
		{
			// The data is decoded once for every handler below; empty data gives an empty string.
			string text = cbData.Length == 0 ? string.Empty : _encoding.GetEncodingString(cbData, 0, cbData.Length);
			switch (wMainCmdID)
			{
			case Def.MDM_KN_COMMAND:
				// Other kernel sub-commands are consumed here and never reach NetJsonRead.
				if (wSubCmdID == Def.SUB_KN_SHUT_DOWN_SOCKET)
				{
					DisConnect(0u);
				}
				return;
			case Def.MDM_KN_NOTICE:
				if (wSubCmdID == Def.SUB_KN_NOTICE_ONETIME)
				{
					AnnounceSystem.GetInstance().AddMsgToShowOneTime(text);
				}
				else if (wSubCmdID == Def.SUB_KN_NOTICE_CIRCLE)
				{
					AnnounceSystem.GetInstance().RefreshCircleMsgs(text);
				}
				else if (wSubCmdID == Def.SUB_KN_NOTICE_CIRCLE_CLEAR)
				{
					AnnounceSystem.GetInstance().ClearCircleMsgs();
				}
				return;
			case Def.MDM_KICK_OUT:
				DataHelper.GetInstance().KickOut();
				return;
			case Def.MDM_RECHARGE_SUCCUSS_PUSH:
				DataHelper.GetInstance().RechargeSuccussPush(text);
				return;
			case NetDef.MAIN_PLAYER:
				// The player's state asked for without back (2,221) comes unasked for, as a push.
				if (wSubCmdID == NetDef.REQ_SUB_GET_PLAYER_PASSIVE)
				{
					DataHelper.GetInstance().PlayerStatePush(text);
					return;
				}
				// Other player sub-commands fall through to NetJsonRead.
				break;
			case NetDef.MAIN_CHAT:
				ChatSystem.GetInstance().RecvMsg(wSubCmdID, text);
				return;
			}
			// Reached by player sub-commands other than the push and by main commands no case
			// matches.
			if (NetJsonRead != null)
			{
				NetJsonRead(this, new NetReadJsonEventArgs(wMainCmdID, wSubCmdID, text));
			}
		}
	}
}
