/*
 * Holds a single network connection and runs one request at a time against it. SendDataAsync
 * stamps common fields onto the request, stores it as the one pending packet and sends it with a
 * 15 s response timer. OnNetJsonRead clears the packet and parks the reply in _readData for a
 * poller to take via PopReadData. Timeouts, failed connects and unconnected sends all go through
 * SetTimerReconnect, which reconnects after 2 s for up to two attempts and then sets
 * ConnectedError. On reconnect, OnNetConnected resends the pending packet once. Most state is
 * static, so the single instance and the statics act together.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using System;
using FenteNo;
using DataResource;
using EDGameDataTables;
using System.Linq;
using EDJson;

public class DataHelper : FenteNo.INetDelegate
{
    /// <summary>Main commands of the game modes; the fief requests go under the player command.</summary>
    public static class GameTypes { public const ushort GameFiefType = NetDef.MAIN_PLAYER; }

    /// <summary>
    /// SetTimerReconnect gives up once the count exceeds this value: the first and second failures
    /// each schedule a reconnect, and the third sets ConnectedError.
    /// </summary>
    private const int MaxReconnectCount = 2;

    /// <summary>
    /// Chunk size in characters for UploadBattleRecord.
    /// </summary>
    private const int _kSplitLength = 2000;
    
    public static bool kickOut = false;

    public static Dictionary<string, object> dicRechargeSuccuss = null;

    public static Dictionary<string, object> dicPlayerState = null;

    private DataHelper()
    {

    }

    public delegate void ConnectedResult();
    public delegate void OnRequestError();
    public delegate void OnRequestSuccess(ushort mainCmd, ushort subCmd, Dictionary<string, object> dicRst);
    public delegate void OnRpcSuccuss(string rpcCmd, Dictionary<string, object> dicRst);
    public delegate void ReadData(NetReadJsonEventArgs arg);


    void INetDelegate.OnNetConnected(object sender, NetConnectedEventArgs arg)
    {
        // A successful connect resets the failure count, so the next failure starts again at one.
        _countReConnect = 0;
        Debug.Log("DataHelper.OnNetConnected :   connected success!");
        if (timerWaitConnect != null)
        {
            timerWaitConnect.Stop();
            timerWaitConnect.Close();
        }
        else
        {
            Debug.LogError("error! timerWaitConnect == null");
        }

        if (_dataPacketToSend.IsValide)
        {
            // The pending packet is resent only once. NeedResend is cleared here, so if the
            // connection drops again before a reply, the next successful connect takes the else
            // branch and reports ConnectedError.
            if (_dataPacketToSend.NeedResend == true)
            {
                _dataPacketToSend.NeedResend = false;
                ReSendDataAsync();
            }
            else
            {
                _netState = NetState.ConnectedError;
                _dataPacketToSend.InvalideSendDataPacket();
            }
        } 
        else
        {
            // Only a plain connect with no pending packet raises _isConnected, which PopConnected
            // reports once.
            _netState = NetState.Idle;
            _isConnected = true;
        }
    }

    void INetDelegate.OnNetConnectedError(object sender, NetConnectedErrorEventArgs arg)
    {
        Debug.Log("DataHelper.OnNetConnectedError :   connected failed!");
        SetTimerReconnect();
    }

    void INetDelegate.OnNetDisConnected(object sender, NetDisConnectedEventArgs arg)
    {
        Debug.Log("DataHelper.OnNetDisConnected :  You have disconnected ! errcode:" + arg.errCode);
    }

    
    void INetDelegate.OnNetJsonRead(object sender, NetReadJsonEventArgs arg)
    {
        // A reply is accepted only while a request is pending. Otherwise it is logged and dropped,
        // so pushed or late messages do not reach _readData.
        if (_dataPacketToSend.IsValide)
        {
            if (timerWaitResponse != null)
            {
                timerWaitResponse.Stop();
                timerWaitResponse.Close();
            }
            _dataPacketToSend.InvalideSendDataPacket();
            _netState = NetState.Idle;
            // The reply is kept until PopReadData takes it. The private SendDataAsync refuses new
            // requests until then.
            _readData.SetReadJsonEventArgs(arg.wMainCmd, arg.wSubCmd, arg.szJson);
        }
        else
        {
            Debug.LogError("ERROR! 收到异常消息！" + arg.szJson);
        }
    }

    public static NetState netState
    {
        get
        {
            return _netState;
        }
    }


    public void KickOut(){
        kickOut = true;
        Disconnect();
    }


    public void RechargeSuccussPush(string sJson)
    {
        // The "as" cast leaves the field null when the JSON is not an object.
        dicRechargeSuccuss = Json.Deserialize(sJson) as Dictionary<string, object>;
    }

    public void PlayerStatePush(string sJson)
    {
        dicPlayerState = Json.Deserialize(sJson) as Dictionary<string, object>;
    }

    public static NetState GetNetState()
    {
        // Reading the state consumes ConnectedError: the caller sees it once, and the state is
        // reset to Idle so new requests are accepted.
        NetState r = _netState;
        if(_netState==NetState.ConnectedError){
            _netState=NetState.Idle;
        }
        return r;
    }

    /// <summary>
    /// Static and bumped in beforeSend, so every outgoing packet gets a new sendid, including those
    /// sent without expecting a reply.
    /// </summary>
    private static int send_id = 1;
    /// <summary>
    /// Keeps overlapping failures from scheduling more than one 2 s reconnect timer.
    /// </summary>
    private static bool _isReconnectTimerRuning = false;
    
    public NetService netService
    {
        get
        {
            return _netService;
        }
    }


    public bool IsConnected
    {
        get
        {
            if (_netService == null)
                return false;
            return _netService.isConnected;
        }
    }

    public NetReadJsonEventArgs PopReadData()
    {
        // Copies the reply out and invalidates the buffer, so each reply is returned once. Returns
        // null when nothing is waiting.
        if (_readData.isValide)
        {
            NetReadJsonEventArgs readData = new NetReadJsonEventArgs(_readData.wMainCmd, _readData.wSubCmd, _readData.szJson);
            _readData.Invalide();
            return readData;
        }
        return null;
    }

    public void JudgeConnectLogonSvr(CallBackVoid cb)
    {
        // Connects when there is no connection or the current server is not the login server.
        // Otherwise the callback runs at once. In both cases a null callback is skipped.
        if (!GetInstance().IsConnected || GetInstance().CurrentSvrInfo != ServerInfoModel.UserServer)
        {
            GetInstance().CreateConnect(ServerInfoModel.UserServer,
                delegate()
                    {
                        if (cb != null)
                            cb();
                    }
            );
        }
        else
        {
            if (cb != null)
                cb();
        }
    }

    public void JudgeConnectCurrentSvr(CallBackVoid cb)
    {
        if (!GetInstance().IsConnected)
        {
            GetInstance().CreateConnect(GetInstance().CurrentSvrInfo,
                delegate()
                    {
                        if (cb != null)
                            cb();
                    }
            );
        }
        else
        {
            if (cb != null)
                cb();
        }
    }

    public static DataHelper GetInstance()
    {
        if (_dataHelper == null)
        {
            // The constructor is private, so this lazily created instance is the only one.
            _dataHelper = new DataHelper();
        }
        return _dataHelper;
    }
    public void Clear()
    {
        // The static callbacks, state, pending packet and both timers are reset before
        // disconnecting, so late timer events find no valid packet to act on.
        onRequestSuccess = null;
        onRequestError = null;
        onConnectedSuccess = null;
        _netState = NetState.Idle;
        _dataPacketToSend.InvalideSendDataPacket();

        if (timerWaitResponse != null)
        {
            timerWaitResponse.Stop();
            timerWaitResponse.Close();
        }
        
        if (timerWaitConnect != null)
        {
            timerWaitConnect.Stop();
            timerWaitConnect.Close();
        }
        
        Disconnect();
        _currentSvr = null;
        dicPlayerState = null;

    }
    public static OnRequestSuccess onRequestSuccess;
    public static OnRequestError onRequestError;

    private Dictionary<string, object> beforeSend(ushort mainCmd, ushort subCmd, Dictionary<string, object> dicJson) {
        // beforeSend returns null to reject a request whose dictionary already holds a reserved
        // field. Both callers then drop the request. A null dictionary is replaced with an empty
        // one.
        if (dicJson == null) {
            dicJson = new Dictionary<string, object>();
        }
        else if (dicJson.ContainsKey("player_id") ||
            dicJson.ContainsKey("platform") ||
            dicJson.ContainsKey("product") ||
            dicJson.ContainsKey("ver") ||
            dicJson.ContainsKey("sendid")) {
            Debug.LogError("mainCmd:" + mainCmd + ", subCmd:" + subCmd + ", json:" + EDJson.Json.Serialize(dicJson));
            Debug.LogError("请求数据中不能含有player_id, platform, ver!");
            return null;
        }

        dicJson["player_id"] = RoleData.Own().PlayerID;
        dicJson["platform"] = LogonBase.inst.platform;

        dicJson["product"] = App.product;
        dicJson["ver"] = App.bundleVersion;
        dicJson["ver_data"] = App.dataVersion;
        // Post-increment: the first packet carries sendid 1 and the counter becomes 2.
        dicJson["sendid"] = send_id++;

        return dicJson;
    }

    public static void Rpc(string rpcCmd, Dictionary<string, object> reqDic, OnRequestSuccess fSuccess, CallBackString fError = null)
    {
        if (reqDic == null)
        {
            reqDic = new Dictionary<string, object>();
        }
        else if (reqDic.ContainsKey("player_id") ||
            reqDic.ContainsKey("socket_id") ||
            reqDic.ContainsKey("gsid") ||
            reqDic.ContainsKey("rpc_cmd"))
        {
            Debug.LogError("请求数据中不能含有player_id, socket_id, gsid, rpc_cmd!");
            return;
        }

        reqDic["rpc_cmd"] = rpcCmd;
        reqDic["guid"] = System.Guid.NewGuid();

        // RPCs travel as command 1000/1000 and are always marked for resend. The reply is treated
        // as a success only when its "errmsg" is empty. Otherwise the message is shown in a mini
        // alert and passed to fError.
        GetInstance().SendDataAsync(1000, 1000, reqDic, true, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            string name = rst["rpc_cmd"].ToString();
            string errmsg = rst["errmsg"].ToString();

            if (string.IsNullOrEmpty(errmsg))
            {
                if (fSuccess != null)
                {
                    fSuccess(m, s, rst);
                }
            }
            else
            {
                AlertManager.ShowMini(errmsg);
                if (fError != null)
                {
                    fError(errmsg);
                }
            }


        });
    }

    public void SendDataAsync(ushort mainCmd, ushort subCmd, Dictionary<string, object> dicJson, bool needResend, OnRequestSuccess fSuccess = null, OnRequestError fError = null)
    {
        dicJson = beforeSend(mainCmd, subCmd, dicJson);
        if (dicJson == null) {
            return;
        }

        string json = EDJson.Json.Serialize(dicJson);
        SendDataAsync(mainCmd, subCmd, json, needResend, fSuccess, fError);
    }

    private void SendDataAsync(ushort mainCmd, ushort subCmd, string json, bool needResend, OnRequestSuccess fSucces, OnRequestError fError)
    {
        // Only one request can be in flight at a time. A request made while connecting,
        // reconnecting, sending, or holding an unread reply is logged and dropped, and its
        // callbacks are not stored.
        if (_netState != NetState.Idle)
        {
            Debug.LogError("ignore this async request, because: _netState != NetState.Idle, waiting for else network actions done !");
            return;
        }
        if (_readData.isValide)
        {
            Debug.LogError("ignore this async request, because: _readData is valide , waiting for NetLoading.Update to pop it !");
            return;
        }

        // The static callbacks are overwritten per request, so they always belong to the current
        // pending packet.
        onRequestSuccess = fSucces;
        onRequestError = fError;
        _dataPacketToSend.ValideSendDataPacket(mainCmd, subCmd, json, needResend);


        BeginSendDataAsync(mainCmd, subCmd, json);
    }
    private void ReSendDataAsync()
    {
        BeginSendDataAsync(_dataPacketToSend.CmdMain, _dataPacketToSend.CmdSub, _dataPacketToSend.Json);
    }
    private void BeginSendDataAsync(ushort mainCmd, ushort subCmd, string json)
    {
        // Clearing _readData and onConnectedSuccess before sending keeps a previous reply or
        // connect callback from being mistaken for this request's.
        _readData.Invalide();

        onConnectedSuccess = null;

        if (_netService != null && _netService.isConnected == true)
        {
            Debug.Log("send async:  Net cmdID = (" + mainCmd + "," + subCmd + ")  data = " + json);
            // The state becomes Sending and the timeout starts before the text goes out.
            BeginWaitResponse();
			_netService.SendText(mainCmd, subCmd, json);
        }
        else
        {
            // When there is no live connection, the packet stays pending and the reconnect path
            // sends it via ReSendDataAsync once connected.
            SetTimerReconnect();
        }
    }

    private void BeginWaitResponse()
    {
        _netState = NetState.Sending;
        if (timerWaitResponse != null)
        {
            timerWaitResponse.Stop();
            timerWaitResponse.Close();
        }
        // A one-shot 15 000 ms timer. Any older response timer is stopped first so only one can
        // fire.
        timerWaitResponse = new System.Timers.Timer(15000);
        timerWaitResponse.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerSendTimeOut);
        timerWaitResponse.AutoReset = false;
        timerWaitResponse.Enabled = true;
    }

    private void OnTimerSendTimeOut(object source, System.Timers.ElapsedEventArgs e)
    {
        // The timer acts only if the packet is still pending. It drops the connection and enters
        // the reconnect path, which counts as one failure.
        if (_dataPacketToSend.IsValide)
        {
            _netService.DisConnect();
            SetTimerReconnect();
        }
    }
    
    public void UpdatePlayerInfoAsync(OnRequestSuccess f = null)
    {
        int userId = RoleData.Own().UserID;
        // Requests stop here if no user is logged in (ID 0) or the connection is still on the
        // login server.
        if (userId == 0)
        {
            Debug.LogError("UpdatePlayerInfoAsync: userid == 0");
            return;
        }
        if(GetInstance().CurrentSvrInfo == ServerInfoModel.UserServer){
            Debug.LogError("UpdatePlayerInfoAsync: 当前在登陆服务器");
            return;
        }


        Dictionary<string, object> _user = new Dictionary<string, object>();
        _user["user_id"] = userId;
        SendDataAsync(2, 220, _user, true, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
			// Player data from the reply is loaded into RoleData before the caller's callback
			// runs, so the callback sees the updated values.
			RoleData.Own().LoadPlayInfo(rst);

            if (f != null)
            {
				f(m, s, rst);
            }

		});
        
    }

    public List<string> SplitOverLengthText(string text, int contentId, int cellLength)
    {
        // Ceiling division. For example, 4500 characters with cellLength 2000 gives 4500/2000 = 2
        // with a remainder, so 3 pieces of 2000, 2000 and 500. Empty text gives no pieces, and a
        // cellLength of 0 throws on the division.
        int totalLength = text.Length;
        int cellNum = totalLength / cellLength;
        if (totalLength % cellLength != 0)
        {
            cellNum++;
        }
        List<string> dataList = new List<string>();
        for (int i = 0; i < cellNum; i++)
        {
            string data = string.Empty;
            // The last piece takes whatever remains instead of a full cell, so Substring stays in
            // range.
            if (cellLength * i + cellLength > text.Length)
            {
                data = text.Substring(cellLength * i, text.Length - cellLength * i);
            }
            else
            {
                data = text.Substring(cellLength * i, cellLength);
            }

            dataList.Add(data);
        }

        return dataList;
    }

    public void UploadBattleRecord(string record, int battleId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        List<string> dataList = SplitOverLengthText(record, battleId, _kSplitLength);

        Debug.LogError("cell number = " + dataList.Count);
        dic.Add("battle_id", battleId);
        dic.Add("frame_id", -1);
        // The record is framed by a "head" and an "end" message, both with frame_id -1, around the
        // chunks numbered from 0. A 4500-character record therefore sends 5 messages.
        dic.Add("battle_record", "head");
        SendDataWithoutBack(9, 901, dic);
        for (int i = 0; i < dataList.Count; i++)
        {
            // The shared dictionary must be cleared before reuse, because beforeSend adds
            // player_id and the other reserved fields, and it would reject the next send if they
            // were still present.
            dic.Clear();
            dic.Add("battle_id", battleId);
            dic.Add("frame_id", i);
            dic.Add("battle_record", dataList[i]);
            SendDataWithoutBack(9, 901, dic);
        }
        dic.Clear();
        dic.Add("battle_id", battleId);
        dic.Add("frame_id", -1);
        dic.Add("battle_record", "end");
        SendDataWithoutBack(9, 901, dic);
    }

    public void ReqReplayLenght(string battleId, OnRequestSuccess fSuccess, OnRequestError fFailed)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["back"] = 1;
        dic["req_type"] = 2309; //GetReplayLength
        dic["is_get_bonus"] = 0;
        dic["with_param"] = battleId;

        SendDataAsync(9, 905, dic, true, fSuccess, fFailed);
    }

    public void DownloadBattleRecord(string battleId, int frameId, OnRequestSuccess fSuccess, OnRequestError fFailed)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["back"] = 1;
        dic["req_type"] = 2309;
        dic["is_get_bonus"] = 0;
        dic["battle_id"] = battleId;
        dic["frame_id"] = frameId;

        SendDataAsync(9, 902, dic, true, fSuccess, fFailed);
    }

    public void RequestCommon(CommonReqType reqType, bool isGetBonus, string withParam, OnRequestSuccess fSuccess, OnRequestError fFailed = null, bool withBack = true)
    {
		Dictionary<string, object> dic = new Dictionary<string, object>();
        // The back flag tells the server whether to reply. With a reply, the request goes through
        // the single-request queue with resend enabled. Without one, it is sent immediately and
        // needs no callbacks.
        dic["back"] = withBack ? 1 : 0;
        dic["req_type"] = (int)reqType;
        dic["is_get_bonus"] = isGetBonus ? 1 : 0;
        dic["with_param"] = withParam;

        if(withBack){
            GetInstance().SendDataAsync(2, 200, dic, true, fSuccess,fFailed);
        }else{
            SendDataWithoutBack(2, 200, dic);
        }

    }

    public void RequestCommonWithoutBack(CommonReqType reqType, string withParam = "")
    {
        RequestCommon(reqType,false,withParam, null, null, false);
    }

    public void UpdatePlayerStateWithoutLoading()
    {
        int userId = RoleData.Own().UserID;
        if (userId == 0)
        {
            Debug.LogError("userid == 0");
            return;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["user_id"] = userId;

        SendDataWithoutBack(2, 221, dic);
    }

    public void SendDataWithoutBack(ushort mainCmd, ushort subCmd, Dictionary<string, object> dicSend)
    {
        // Fire-and-forget sends skip the pending packet, the state check and the timers, so they
        // can go out while a tracked request is waiting. They run the same beforeSend stamping.
        dicSend = beforeSend(mainCmd, subCmd, dicSend);
        if (dicSend == null) {
            return;
        }
        dicSend["back"] = 0;

        if (_netService != null && _netService.isConnected == true)
        {
			var json=EDJson.Json.Serialize(dicSend);
			Debug.Log("SendDataWithoutBack: " + json);
			_netService.SendText(mainCmd, subCmd, json);
        }
        else
        {
            // Without a live connection the message is only logged; it is not queued or retried.
            Debug.LogError("err");
        }
    }

    public void SendOverLengthDataWithoutBack(ushort mainCmd, ushort subCmd, Dictionary<string, object> dicSend, int dataId)
    {
        dicSend = beforeSend(mainCmd, subCmd, dicSend);
        if (dicSend == null) {
            return;
        }
        dicSend["back"] = 0;

        if (_netService != null && _netService.isConnected == true)
        {
            string json = EDJson.Json.Serialize(dicSend);
            Debug.Log("SendDataWithoutBack: " + json);
            // Same as SendDataWithoutBack, but hands the JSON and dataId to the NetService
            // over-length send.
            _netService.SendOverLengthText(mainCmd, subCmd, json, dataId);
        }
        else
        {
            Debug.LogError("err");
        }
    }

    public ServerInfoModel CurrentSvrInfo
    {
        get
        {
            return _currentSvr;
        }
    }
    public int CountReConnect
    {
        get
        {
            return _countReConnect;
        }
    }
    public void CreateConnect(ServerInfoModel svr, ConnectedResult fSuccess, OnRequestError fError = null)
    {
        // Any pending packet is discarded, so a new connection never resends an old request. The
        // failure count is reset, and the state stays Connecting until OnNetConnected or the
        // give-up path changes it.
        _dataPacketToSend.InvalideSendDataPacket();

        onConnectedSuccess = fSuccess;
        onRequestError = fError;
        _currentSvr = svr;
        _countReConnect = 0;
        _netState = NetState.Connecting;
        connect(svr.ip, svr.port);
    }

    public void reconnect()
    {

        connect(_currentSvr.ip, _currentSvr.port);
    }

    private void connect(string ip, int port)
    {
        // Each connect drops the old service and builds a new NetService, then arms the 10 s
        // connect timer before calling Connect.
        Disconnect();

        _netService = new NetService(this);


        Debug.Log("CreateConnect:" + ip + ":" + port);

        BeginWaitConnect();

        _netService.Connect(ip, port);
    }
    public bool Disconnect()
    {
        // Returns false when there is no service. Otherwise it returns the result of DisConnect
        // and forgets the service.
        bool ret = false;
        if (_netService != null)
        {
            ret = _netService.DisConnect();
            _netService = null;
        }
        return ret;
    }

    public ConnectedResult onConnectedSuccess;

    public enum NetState
    {
        Idle,
        Connecting,
        ReConnecting,
        Sending,
        ConnectedError
    }
    private const double WaitConnectTime = 10000;
    private void BeginWaitConnect()
    {
        if (timerWaitConnect != null)
        {
            timerWaitConnect.Stop();
            timerWaitConnect.Close();
        }
        // A one-shot 10 000 ms timer. If it fires while still not connected, the attempt counts as
        // a failure and goes to SetTimerReconnect.
        timerWaitConnect = new System.Timers.Timer(WaitConnectTime);
        timerWaitConnect.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerConnectTimeOut);
        timerWaitConnect.AutoReset = false;
        timerWaitConnect.Enabled = true;
    }
    private void OnTimerConnectTimeOut(object source, System.Timers.ElapsedEventArgs e)
    {
        if (!IsConnected)
        {
            SetTimerReconnect();
        }
    }
    private void InitTimerReconnect()
    {
        if (_netService != null)
        {
            // The socket is dropped and the state set to ReConnecting even when a reconnect timer
            // is already running, so the extra failure only updates state.
            _netService.DisConnect();
        }
        _netState = NetState.ReConnecting;
        if (_isReconnectTimerRuning == true)
        {
            return;
        }

        // A one-shot 2000 ms delay before reconnecting. The flag set below is cleared when the
        // timer fires.
        System.Timers.Timer t = new System.Timers.Timer(2000);
        t.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerReconnect);
        t.AutoReset = false;
        t.Enabled = true;
        _isReconnectTimerRuning = true;
        return;

    }

    //重连计数器加1，当超过最大次数放弃重连
    private void SetTimerReconnect()
    {
        // The counter is bumped before the limit check. Successive failures give 1 and 2, which
        // reconnect, and then 3, which exceeds MaxReconnectCount, so the count resets to 0, the
        // pending packet is dropped and ConnectedError is left for GetNetState.
        _countReConnect++;
        if (_countReConnect > MaxReconnectCount)
        {
            _countReConnect = 0;
            _netState = NetState.ConnectedError;
            _dataPacketToSend.InvalideSendDataPacket();
            if (timerWaitConnect != null)
            {
                timerWaitConnect.Stop();
                timerWaitConnect.Close();
            }
            return;
        }
        InitTimerReconnect();
    }
    private void OnTimerReconnect(object source, System.Timers.ElapsedEventArgs e)
    {
        // The guard flag is cleared before reconnecting so a failure of this attempt can schedule
        // the next one.
        _isReconnectTimerRuning = false;
        reconnect();
    }

    public bool PopConnected
    {
        get
        {
            // Read-and-clear: it returns true once after a plain successful connect and false
            // until the next one.
            bool isConnected = _isConnected;
            _isConnected = false;
            return isConnected;
        }
    }
    //对socket的封装，参数都是直接赋值关系，具体参考C#socket编程
    private static NetState _netState = NetState.Idle;
    private static DataHelper _dataHelper;
    private static NetService _netService;
    /// <summary>
    /// The one pending request shared by every send path. Its validity flag decides whether replies
    /// are accepted and whether timeouts and reconnects act.
    /// </summary>
    private static SendDataPacket _dataPacketToSend = new SendDataPacket();
    private int _countReConnect;

    /// <summary>
    /// Single-slot reply buffer filled by OnNetJsonRead and emptied by PopReadData.
    /// </summary>
    private NetReadJsonEventArgs _readData = new NetReadJsonEventArgs();
    private System.Timers.Timer timerWaitResponse;
    private System.Timers.Timer timerWaitConnect;
    private ServerInfoModel _currentSvr;

    private bool _isConnected = false;
}
