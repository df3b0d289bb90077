/*
 * Wraps one TcpModule for the game. The constructor routes the module's JSON, connect,
 * connect-error and disconnect events to the given INetDelegate, and the other members forward
 * connect, disconnect, send and counter calls to the module. SendOverLengthText splits a long
 * string into numbered pieces framed by head and end messages, and sends each as its own text
 * packet under the same command pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FenteNo
{
	 // 网络发送接收模块
    public class NetService
    {
        public NetService(FenteNo.INetDelegate netDelegate)
        {
            _tcp = new TcpModule();
            this._netDelegate = netDelegate;
			
            // With a null delegate no events are wired, so nothing is told of reads or connection
            // changes; only an error is logged.
            if (_netDelegate != null)
            {
                _tcp.NetJsonRead += new NetReadJsonEventHandler(_netDelegate.OnNetJsonRead);
                _tcp.DisConnectedServer += new NetDisConnectedEventHandler(_netDelegate.OnNetDisConnected);
                _tcp.ConnectedServer += new NetConnectedEventHandler(_netDelegate.OnNetConnected);
                _tcp.ConnectedError += new NetConnectedErrorEventHandler(_netDelegate.OnNetConnectedError);
            }
            else
            {
                Debug.LogError("_netDelegate == null");
            }
        }

        public FenteNo.TcpModule tcp
        {
            get
            {
                return _tcp;
            }
        }

        public bool isConnected
        {
            get
            {
                return _tcp.isConnected;
            }
        }

		// 联网
        public bool Connect(string ip, int port)
        {
            return _tcp.Connect(ip, port);
        }

		// 断开网络连接
        public bool DisConnect()
        {
            // Passes error code zero to the module's disconnect.
            return this._tcp.DisConnect(0u);
        }

		// 主要函数 发送动作
		// wMainCmdID 模块号 , wSubCmdID 动作号
        public bool SendText(ushort wMainCmdID, ushort wSubCmdID, string text)
        {
            return this._tcp.SendText(wMainCmdID, wSubCmdID, text);
        }
		
		
		const int _kSplitLength = 2000;
		public void SendOverLengthText(ushort wMainCmdID, ushort wSubCmdID, string text, int contentId) {
			int length = text.Length;
			
			// This is ceiling division: 4500 characters give 2 full pieces plus a remainder, so
			// count becomes 3.
			int count = length / _kSplitLength;
			if( length % _kSplitLength != 0 ) count += 1;
			
			List<string> submits = new List<string>();
			
			//head
			submits.Add(contentId.ToString()+",head");
			
			for (int i = 0; i < count; ++i) {
				string submit = string.Empty;
				// The last piece takes whatever is left, so with 4500 characters piece 2 is
				// Substring(4000, 500).
				if( _kSplitLength * i + _kSplitLength > text.Length)
					submit = text.Substring(_kSplitLength * i, text.Length - _kSplitLength * i);
				else
					submit = text.Substring(_kSplitLength * i, _kSplitLength);
				
				// Each piece is prefixed with the content id and its zero-based index, for example
				// "7,1," followed by that piece's text.
				submits.Add(contentId.ToString()+","+i.ToString()+","+submit);
			}
			
			//end
			submits.Add(contentId.ToString()+",end");
			
			// Sends the head, then count pieces, then the end, in that order. Empty text gives
			// count 0 and sends only the head and end.
			for (int i = 0; i < count + 2; ++i) {

				_tcp.SendText(wMainCmdID, wSubCmdID, submits[i]);
			}
		}

        //获取数据包
        public bool SendData(ushort wMainCmdID, ushort wSubCmdID)
        {
            return this._tcp.SendData(wMainCmdID, wSubCmdID);
        }

        //带数据请求
        public bool SendData(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, ushort wDataSize)
        {
            return this._tcp.SendData(wMainCmdID, wSubCmdID, cbData, wDataSize);
        }

		// 统计信息
        public uint GetSendPacketCount()
        {
            return this._tcp.GetSendPacketCount();
        }

		// 统计信息
        public uint GetRecvPacketCount()
        {
            return this._tcp.GetRecvPacketCount();
        }

        private FenteNo.TcpModule _tcp;
        private INetDelegate _netDelegate;
    }
}
