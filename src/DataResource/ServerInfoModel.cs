/*
 * Describes one login or game server and holds static server state. UserServer reads the login
 * server from logon_server.json on first use and keeps it until Reset clears it. InitGameSvrInfo
 * fetches the game server list asynchronously into a static list sorted by orderNum, highest
 * first, which GetGameServerById then searches. That list is cleared when a fetch starts and
 * filled only when the reply arrives, so lookups in between find nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DataResource
{
    public class ServerInfoModel
    {
        #region 数据和变量声明
        /** 服务器ID */
        public int id;
        public string name;
        public string ip;
        public int port;
        public string number;
        public int orderNum;

        public int serverSymbol;
        public int serverStatus;
        
        #endregion

        public ServerInfoModel()
        {
        }

        public ServerInfoModel(int id, string number,string name, string ip, int port, int orderNum, int serverSymbol, int serverStatus)
        {
            this.id = id;
            this.name = name;
            this.ip = ip;
            this.port = port;
            this.number = number;
            this.serverSymbol = serverSymbol;
            this.serverStatus = serverStatus;
            this.orderNum = orderNum;
            Debug.Log("id:" + id + " name:" + name + " ip:" + ip + " port:" + port);
        }

        #region 静态单例属性
        private static ServerInfoModel userServer;
        /// <summary>
        /// Built on the first read and cached; after Reset, the next read loads the file again.
        /// </summary>
        public static ServerInfoModel UserServer
        {
            get
            {
                if (userServer == null)
                {
                    userServer = initUserServerInfo();
                }
                return ServerInfoModel.userServer;
            }
        }

        private static List<ServerInfoModel> _allSvrs=new List<ServerInfoModel>();

        public string svrName
        {
            get
            {
                // For example, number "3" and name "East" give "3:East".
                return number + ":" + name;
            }
        }

        #endregion


        public static void Reset()
        {
            userServer = null;
        }

        /// <summary>
        /// Uses only the first entry of the file: its key becomes the id, its ip and port are read,
        /// and the loop breaks. With an empty file the model gets id 0, an empty ip and port 0.
        /// Number and name are both fixed to "Login1".
        /// </summary>
        private static ServerInfoModel initUserServerInfo()
        {
            Dictionary<string, System.Object> dicGameSvrs = DataService.GetData(@"logon_server.json") as Dictionary<string, System.Object>;

            int id=0;
            string ip=string.Empty;
            int port=0;

            foreach (KeyValuePair<string, System.Object> kv in dicGameSvrs)
            {
                Dictionary<string, System.Object> svrData = kv.Value as Dictionary<string, System.Object>;
                id = Int32.Parse(kv.Key);
                ip = svrData["ip"].ToString();
                port = Int32.Parse(svrData["port"].ToString());
                break;
            }

            Debug.Log("getLoginServerInfo: id:" + id + " ip:" + ip + " port:" + port);
            ServerInfoModel svrModel = new ServerInfoModel(
                id,
                "Login1",
                "Login1",
                ip,
                port,
                0,
                0,
                1);
            return svrModel;
        }

        // 从服务器获取服务器列表
        public static void InitGameSvrInfo(LogonBase.OnGetGameSvrSuccess fSuccess, CallBackString fFailed)
        {
            // Cleared before the request is sent, so callers see an empty list until the reply is
            // handled.
            _allSvrs.Clear();

            Dictionary<string, System.Object> args = new Dictionary<string, System.Object>();
            // Sends the request identified by the pair 1, 30, with no arguments.
            DataHelper.GetInstance().SendDataAsync(1, 30, args, false,
                (ushort m, ushort s, Dictionary<string, System.Object> dicRst) =>
                {
                    // A null reply still calls fSuccess, passing the now empty list.
                    if (dicRst != null)
                    {
                        foreach (String idStr in dicRst.Keys)
                        {
                            Dictionary<string, object> gameSvrVal = dicRst[idStr] as Dictionary<string, object>;
                            int id = Int32.Parse(idStr);
                            string number = (string)gameSvrVal["number"];
                            string ip = (string)gameSvrVal["ip"];
                            string svr_name = (string)gameSvrVal["name"];
                            // The port arrives boxed as a 64-bit integer, so it is unboxed as
                            // Int64 before being narrowed to int.
                            int port = (int)(Int64)gameSvrVal["port"];
                            int symbol = Int32.Parse(gameSvrVal["server_label"].ToString());        //服务器对应的标志，标志又对应资源icon
                            int status = Int32.Parse(gameSvrVal["server_status"].ToString());
                            int order = 0;
                            // order_num is optional; a server without it gets 0 and sorts after
                            // any server with a positive order.
                            if (gameSvrVal.ContainsKey("order_num"))
                                order = Int32.Parse(gameSvrVal["order_num"].ToString());

                            _allSvrs.Add(new ServerInfoModel(id, number, svr_name, ip, port, order, symbol, status));

                        }
                        // List.Sort is not stable, so servers with equal orderNum may end up in
                        // any order.
                        _allSvrs.Sort(SortByOrderNumDesc);
                    }
                    //回调
                    if (fSuccess != null)
                    {
                        fSuccess(_allSvrs);
                    }
                    return;

                },
                () =>
                {
                    //回调
                    if (fFailed != null)
                    {
                        fFailed(Strings._(Strings.GetSvrListError, true));
                    }
                    return;

                });
        }

        /// <summary>
        /// Puts the higher orderNum first: a at 5 and b at 2 gives -1, placing a before b.
        /// </summary>
        public static int SortByOrderNumDesc(ServerInfoModel a, ServerInfoModel b)
        {
            if (a.orderNum > b.orderNum)
                return -1;
            else if (a.orderNum < b.orderNum)
                return 1;
            return 0;
        }

        public static ServerInfoModel GetGameServerById(int id, bool getDefaultIfNull = true)
        {
            // An empty list means no fetch has completed yet; null is returned even when a default
            // was requested.
            if (_allSvrs.Count == 0)
            {
                Debug.Log("服务器未加载！");
                return null;
            }


            ServerInfoModel svr = null;
            foreach (ServerInfoModel s in _allSvrs)
            {
                if (s.id == id)
                {
                    svr = s;
                    break;
                }
            }
            if (svr == null)
            {
                Debug.Log("Can Not Get Game Server By id = [" + id + "]");
                // Falls back to the first server in the sorted list, which is the one with the
                // highest orderNum.
                if (getDefaultIfNull && _allSvrs.Count > 0)
                {
                    Debug.Log("select a default svr!");
                    svr = _allSvrs[0];
                }
            }
            return svr;
        }

    }
}
