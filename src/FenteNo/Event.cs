/*
 * Defines the EventArgs payloads that the TCP layer raises: a connect notice with no data, a
 * connect failure carrying its exception text, a disconnect carrying an error code, a raw binary
 * packet with its main and sub command, and a JSON packet with its main and sub command. The JSON
 * payload can be changed, reset and refilled, so one instance can be reused. The others cannot be
 * changed once built.
 */
using System;

namespace FenteNo
{

	// 事件
	/// <summary>
	/// 连接服务器事件
	/// </summary>
	public class NetConnectedEventArgs : EventArgs
	{
		public NetConnectedEventArgs()
		{
		}
	}

	/// <summary>
	/// 连接服务器事失败件
	/// </summary>
	public class NetConnectedErrorEventArgs : EventArgs
	{
		public NetConnectedErrorEventArgs(string exceptionString)
		{
			this._exceptionString = exceptionString;
		}

		public string exceptionString{
			get { return this._exceptionString; }
		}
		private string _exceptionString;
		
	}

	/// <summary>
	/// 与服务器断开连接事件
	/// </summary>
	public class NetDisConnectedEventArgs : EventArgs
	{
		public NetDisConnectedEventArgs(uint errCode)
		{
			this._errCode = errCode;
		}

		public uint errCode{
			get { return this._errCode; }
		}
		private uint _errCode;
		
	}

	

	// 1协议 - 数据结构体
    public class NetReadEventArgs : EventArgs
    {
        private ushort _wMainCmd;
        private ushort _wSubCmd;
        private byte[] _cbData;
        /// <summary>
        /// The byte count is stored apart from cbData, and the constructor does not check that it
        /// matches the array length.
        /// </summary>
        private ushort _wDataSize;

        public NetReadEventArgs(ushort wMainCmd,
                                ushort wSubCmd,
                                byte[] cbData,
                                ushort wDataSize)
        {
            this._wMainCmd = wMainCmd;
            this._wSubCmd = wSubCmd;
            this._cbData = cbData;
            this._wDataSize = wDataSize;
        }

        public byte[] cbData
        {
            get { return _cbData; }
        }

        public ushort wDataSize
        {
            get { return _wDataSize; }
        }

        public ushort wMainCmd
        {
            get { return _wMainCmd; }
        }

        public ushort wSubCmd
        {
            get { return _wSubCmd; }
        }
    }

	// 2协议 - JSon结构体
	// 模块号 , 动作号 , 发送收到的内容
    public class NetReadJsonEventArgs : EventArgs
    {
        private ushort _wMainCmd;
        private ushort _wSubCmd;
        private string _szJson;

		public NetReadJsonEventArgs()
		{
			Invalide();
		}
		
		public NetReadJsonEventArgs( ushort wMainCmd, ushort wSubCmd, string szJson )
		{
			SetReadJsonEventArgs( wMainCmd, wSubCmd, szJson );
		}
		
		/// <summary>
		/// Resets both commands to zero and the text to null, which makes isValide false.
		/// </summary>
		public void Invalide()
		{
			_wMainCmd = 0;
			_wSubCmd = 0;
			_szJson = null;
		}
		
		public bool isValide
		{
			get
			{
				// A zero in either command counts as empty, so a message with main command 0 and
				// sub command 5 also reads as invalid.
				if( _wMainCmd == 0 || _wSubCmd == 0 )
				{
					return false;
				}
				return true;
			}
		}
		
		/// <summary>
		/// The three-argument constructor uses this method. It does no validation, so passing zeros
		/// gives an invalid instance.
		/// </summary>
		public void SetReadJsonEventArgs( ushort wMainCmd, ushort wSubCmd, string szJson )
		{
			this._wMainCmd = wMainCmd;
			this._wSubCmd = wSubCmd;
			this._szJson = szJson;
		}
		
        public string szJson
        {
            get { return _szJson; }
			set { _szJson = value; }
        }
		
        public ushort wMainCmd
        {
            get { return _wMainCmd; }
			set { _wMainCmd = value; }
        }

        public ushort wSubCmd
        {
            get { return _wSubCmd; }
			set { _wSubCmd = value; }
        }
    }
}
