/*
 * Checks a login token against a verification server in one TCP exchange. BeginVerify opens the
 * connection and starts a 15-second timeout. Connected sends a header struct followed by the
 * token's UTF-8 bytes and starts receiving. RecvData collects bytes until exactly one reply header
 * plus a 512-byte body has arrived. On success the body, wrapped in braces, goes to the success
 * callback; any error, timeout or bad reply sends a numeric code to the failure callback. Both
 * outcomes close the socket and timer and clear both callbacks. Timer and socket callbacks arrive
 * on worker threads, not on Unity's main thread.
 */
using UnityEngine;

public class VerifyLogonPP{
	
		
		/// <summary>
		/// Clearing these callbacks after the first outcome is what silences later timer or socket
		/// events.
		/// </summary>
		private CallBackString _onVerifySuccess;
		private CallBackInt _onVerifyFail;
		System.Timers.Timer _timerTimeOut;
	
        /// <summary>
        /// Capacity of the receive buffer in bytes; the expected reply has to fit within it.
        /// </summary>
        uint m_dwRecvBuffer = 5000;
        System.Net.Sockets.Socket m_socket;

        /// <summary>
        /// Bytes received so far in this attempt; it is the offset for each BeginReceive and is
        /// reset only in CloseSocketAndTimer.
        /// </summary>
        protected ushort m_wRecvSize; //变长数据缓冲区的有效数据长度
        /// <summary>
        /// 接收缓冲区字节变量
        /// </summary>
        protected byte[] m_cbRecvBuf; //变长数据缓冲区 


        /// <summary>
        /// Kept for Connected, which fails with code 1030 if it is null or empty.
        /// </summary>
        string _token;



        public VerifyLogonPP()
        {

           
        }



        public void BeginVerify(string ip,int port,string token,CallBackString onVerifySuccess,CallBackInt onVerifyFail)
        {
            string str = "BeginVerify------";
            Debug.Log(str);


            _onVerifySuccess = onVerifySuccess;
            _onVerifyFail = onVerifyFail;
            _token = token;

            // Closing an earlier socket here invokes no callback; the earlier callbacks were
            // overwritten just above.
            if (m_socket != null)
            {
                CloseSocketAndTimer("init but m_socket!=null");
            }
            

            // The timer starts before connecting, so the 15-second limit covers connect, send and
            // receive together.
            this.BeginTimer();
            try
            {
                m_socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                System.Net.IPEndPoint ip_port = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ip), port);
                m_socket.BeginConnect(ip_port, new System.AsyncCallback(Connected), m_socket);
              
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // Connect errors thrown synchronously here report code 1000; later connect errors
                // arrive in Connected as 1020.
                Debug.LogError("Connect: " + e.ToString());
                this.SafeCallBackFail(1000);
                return;
            }
        }

        /// <summary>
        /// Builds a new one-shot timer for each attempt and replaces the reference to any earlier
        /// one.
        /// </summary>
        void BeginTimer()
        {
            _timerTimeOut = new System.Timers.Timer(15000);//设置间隔时间为15000毫秒   
            _timerTimeOut.Elapsed += new System.Timers.ElapsedEventHandler( OnTimerTimeOut);  //设置到达时间间隔时执行的委托  
            _timerTimeOut.AutoReset = false; //设置是执行一次（false）还是一直执行(true)
            _timerTimeOut.Enabled = true;    //是否执行System.Timers.Timer.Elapsed事件
            

        }
        /// <summary>
        /// Stops and disposes the timer but keeps the reference, so a second call repeats Stop and
        /// Close on the same object.
        /// </summary>
        void ClearTimer()
        {
            if(_timerTimeOut!=null)
            {
                _timerTimeOut.Stop();
                _timerTimeOut.Close();
            }
        }


        void OnTimerTimeOut(object source, System.Timers.ElapsedEventArgs e)
        {          
            // The timeout reports code 2000 only while a callback is still registered; after
            // success or failure both are null, and it just clears the timer.
            if (this._onVerifyFail != null || this._onVerifySuccess != null)
            {
                this.SafeCallBackFail(2000);
            }
            ClearTimer();
        }


        /// <summary>
        /// Shared teardown for every outcome. It stops the timer, resets the received byte count so
        /// the next attempt starts at offset zero, and closes and drops the socket. mark only
        /// labels the log line.
        /// </summary>
        void CloseSocketAndTimer(string mark)
        {
            ClearTimer();

            try
            {
                m_wRecvSize = 0;
                if (m_socket != null)
                {
                    m_socket.Close();
                }
                
            }
            catch (System.Exception ex)
            {
                Debug.LogError("TcpModule Close(): Exception: " + ex.ToString());
            }
            
            m_socket = null;
            Debug.Log("close socekt:" + mark);
        }


        /// <summary>
        /// Tears down first and then invokes the callback, then clears both callbacks so a later
        /// timeout or socket callback finds nothing to call.
        /// </summary>
        void SafeCallBackSuccess(string json)
        {
            CloseSocketAndTimer("0");
            if (this._onVerifySuccess != null)
            {
                this._onVerifySuccess(json);
            }

            this._onVerifySuccess = null;
            this._onVerifyFail = null;
        }

        /// <summary>
        /// Follows the same order as the success path; code names the failing step, such as 1020
        /// for a failed EndConnect or 2000 for a timeout.
        /// </summary>
        void SafeCallBackFail(int code)
        {
            CloseSocketAndTimer(""+code);
            if (this._onVerifyFail != null)
            {
                this._onVerifyFail(code);
            }
			
            this._onVerifySuccess = null;
            this._onVerifyFail = null;
        }
        /**
         * 建立连接成功
         */
        protected void Connected(System.IAsyncResult iar)
        {
            Debug.Log("##Connected");
            // m_socket is null when the attempt has already been torn down, for example by the
            // timeout; the callbacks are cleared by then, so 1010 only runs teardown again.
            if (m_socket == null)
            {
                this.SafeCallBackFail(1010);
                return;
            }

            // This is the socket this connect was started on, taken from AsyncState, which can
            // differ from m_socket if a new attempt has started since.
            System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)iar.AsyncState;

            try
            {
                socket.EndConnect(iar);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.LogError(e.ToString());
                this.SafeCallBackFail(1020);
                return;
            }

          
            // The token is checked only after the connection succeeds, so an empty token still
            // costs one connect.
            if (string.IsNullOrEmpty(_token))
            {
                Debug.LogError("_token == null");
                this.SafeCallBackFail(1030);
                return;
            }
            try
            {
                   // log开始数据接受
				Debug.Log("BeginReceive");
                // Receiving starts before the request is sent. The offset is m_wRecvSize, which is
                // zero for a new attempt.
                m_cbRecvBuf = new byte[m_dwRecvBuffer];
                m_socket.BeginReceive(m_cbRecvBuf, this.m_wRecvSize, (int)(this.m_dwRecvBuffer - this.m_wRecvSize), 0, new System.AsyncCallback(RecvData), m_socket);               
                
                
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.LogError("m_socket: SocketException: " + e.ToString());
                this.SafeCallBackFail(1040);
            }

            try
            {
                // utf8字节数组数据
                FenteNo.TcpEncoding te = new FenteNo.TcpEncoding(FenteNo.TcpEncoding.EncodingMothord.UTF8);
                byte[] utfdata = te.GetTextBytes(_token);
                Debug.Log("_token length:" + utfdata.Length);
                // The token must encode to at most 33 bytes: mixedBytes is sized by lll, so a
                // longer token overruns the copy loop (caught as 1050) and a shorter one leaves
                // zero bytes at the end.
                uint lll = 33;//这个是数据长度,是utfdata.len的长度         注意  因为utf8 token有33个字节长度的                     

                //包头数据初始化
                FenteNo.SendData_PPLogon dpl;
                dpl.command = 0xAA000022u;
                // len is 8 + 33 = 41, a fixed header count plus the token length, and does not
                // depend on the marshaled nSize below.
                dpl.len = 8 + lll;// 注意这里不是sizeof（）而是 8个字节   另外还有一个utf8 长度

                // Marshaling the struct to unmanaged memory and copying it back gives its bytes in
                // marshaled layout; the token bytes then follow at offset nSize.
                int nSize = System.Runtime.InteropServices.Marshal.SizeOf(dpl);
                Debug.Log("marshal size: " + nSize);
                System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(nSize);
                System.Runtime.InteropServices.Marshal.StructureToPtr(dpl, ptr, true);

				byte[] mixedBytes = new byte[nSize+(int)lll];
                System.Runtime.InteropServices.Marshal.Copy(ptr, mixedBytes, 0, nSize);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

                for (int i = 0; i < utfdata.Length; i++)
                {
                    mixedBytes[i + nSize] = utfdata[i];
                }
                this.SendDataBuffer(mixedBytes, (ushort)mixedBytes.Length);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.ToString());
                this.SafeCallBackFail(1050);
                return;
            }

        }


        /// <summary>
        /// Runs for each completed receive. It adds the new bytes to m_wRecvSize and decides
        /// whether the reply is complete, too long, or needs another receive into the rest of the
        /// buffer.
        /// </summary>
        protected void RecvData(System.IAsyncResult iar)
        {

            if (m_socket == null)
            {                
                this.SafeCallBackFail(1060);
                Debug.Log("m_socket == null");
                return;
            }
            System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)iar.AsyncState;
            try
            {
                int iRetCode = socket.EndReceive(iar);
                // A zero return means the peer closed the connection before a full reply arrived.
                if (iRetCode == 0)
                {
                    Debug.LogError("RecvData:iRetCode == 0");
                    this.SafeCallBackFail(1070);
                    return;
                }
                this.m_wRecvSize += (ushort)iRetCode;

                // The reply is expected to be exactly one RstData_PPLogon header followed by a
                // fixed 512-byte body.
                int iDataLen = 512;

                //计算返回数据包头结构体长度
                int iHeadLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FenteNo.RstData_PPLogon));


                //计算接收的数据总长度
                int iTotalLength = iDataLen + iHeadLen;

                // Example: if the header marshals to 12 bytes, the target is 524; after receives
                // of 300 and then 224 bytes, the second call matches exactly.
                if (m_wRecvSize == iTotalLength)
                {
                    //将数据转换成结构体
                    FenteNo.RstData_PPLogon pNetResult = (FenteNo.RstData_PPLogon)BytesToStruct(this.m_cbRecvBuf, typeof(FenteNo.RstData_PPLogon));

                    // The header's own len must equal the total received, state must be 0 and
                    // command must be the reply code; any mismatch is failure 1080.
                    if (pNetResult.len == iTotalLength && pNetResult.state == 0 && pNetResult.command == 0xAA000021u)
                    {
                        //成功读取数据
                        // 客户端验证请求 成功
                        byte[] utfdata = new byte[iDataLen];
                        for (int i = 0; i < iDataLen; i++)
                        {
                            utfdata[i] = this.m_cbRecvBuf[i+iHeadLen];
                        }
                        FenteNo.TcpEncoding te = new FenteNo.TcpEncoding(FenteNo.TcpEncoding.EncodingMothord.UTF8);
                        string verifyData = te.GetEncodingString(utfdata, 0, 512);
                        // The decoded text is wrapped in braces before it goes to the success
                        // callback.
                        verifyData = "{"+verifyData+"}";
                        Debug.Log("##pp verify token success:" + verifyData);

                        this.SafeCallBackSuccess(verifyData);
                    }//成功收到考 验证结果
                    else
                    {
                        //错误
                        Debug.Log("##pp verify token error!");
                        this.SafeCallBackFail(1080);

                    }
                }
                else if (m_wRecvSize > iTotalLength)
                {
                    // More bytes than one reply is treated as failure 1090 and is not parsed.
                    Debug.Log("err! m_wRecvSize > sizeof(RstData_PPLogon)");
                    this.SafeCallBackFail(1090);

                }
                else
                {
                    //继续接受数据
                    m_socket.BeginReceive(m_cbRecvBuf, this.m_wRecvSize, (int)(this.m_dwRecvBuffer - this.m_wRecvSize), 0, new System.AsyncCallback(RecvData), m_socket);

                }

            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.LogError("RecvData: " + e.ToString());
                this.SafeCallBackFail(1100);



            }
            catch (System.ObjectDisposedException e)
            {
                // EndReceive on a socket already closed by teardown throws
                // ObjectDisposedException; code 1110 reaches no one if the callbacks are already
                // cleared.
                this.SafeCallBackFail(1110);
                Debug.LogWarning("RecvData: " + e.ToString());

            }


        }

		/// <summary>
		/// Sends the data buffer.
		/// </summary>
		/// <param name="pBuffer">P buffer.</param>
		/// <param name="wSendSize">W send size.</param>
		public void SendDataBuffer(byte[] pBuffer, ushort wSendSize)
		{
			// Checks the size and buffer, then starts an asynchronous send with no completion
			// callback, so send errors show up here only if they are raised synchronously.
			Debug.Log("senddata1");

			if (wSendSize == 0)
			{
				Debug.LogError("error:wSendSize == 0");		
				this.SafeCallBackFail(1120);
				return;
			}
			if (pBuffer == null)
			{
				Debug.LogError("error:pBuffer == null");
                this.SafeCallBackFail(1130);
				return;
			}

			Debug.Log("senddata2");
			try
			{
				//开始发送数据
				m_socket.BeginSend(pBuffer, 0, wSendSize, 0, null, m_socket);		
			}
			catch (System.Net.Sockets.SocketException e)
			{
				Debug.LogError("SendDataBuff11er:SocketException: " + e.ToString());
                this.SafeCallBackFail(1140);
            }
            catch (System.NullReferenceException e)
            {
                // Raised when m_socket was already set to null by an earlier teardown.
                Debug.LogError("SendDataBuff11er:NullReferenceException: " + e.ToString());
                this.SafeCallBackFail(1150);
            }
		}

        /// <summary>
        /// Copies the first SizeOf(type) bytes into unmanaged memory and marshals them into a boxed
        /// struct of that type, or returns null when the array is shorter. RecvData passes the
        /// 5000-byte receive buffer.
        /// </summary>
        public static object BytesToStruct(byte[] bytes, System.Type type)
        {
            // 得到结构体的大小  
            int size = System.Runtime.InteropServices.Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                Debug.LogError("err! size > bytes.Length");
                return null;
            }
            // 为byte数组申请一块空间  

            System.IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            // 将byte数组拷贝到分配好的内存空间  
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, structPtr, size);
            //			
            // 将内存空间转换为目标结构体  
            object returnObj = System.Runtime.InteropServices.Marshal.PtrToStructure(structPtr, type);
            // 释放内存空间  
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            return returnObj;
	}
}
