/*
 * Opens TCP test connections from a Unity behaviour and logs their network events. Update starts
 * either a burst of countTestOnce connections when needTest is set, or one connection every fifth
 * frame while autoRun is on and fewer than autoCount exist. Each NetService is stored by its tcp
 * module, so callbacks, which get that module as sender, can find it. On connect, an empty request
 * gets common fields from beforeSend, is serialized to JSON and sent as command 1/30.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteNo;
using Jsons = System.Collections.Generic.Dictionary<string, object>;

namespace NetDemo
{
    public class NetDemo : MonoBehaviour, INetDelegate
    {
        public bool needTest;
        public int countTestOnce = 40;
        private int count;

        public bool autoRun = false;
        public int autoCount = 0;


        /// <summary>
        /// Dictionary.Add throws if a tcp module is registered twice.
        /// </summary>
        Dictionary<TcpModule, NetService> dicAllNet = new Dictionary<TcpModule, NetService>();

        #region NetDelegate
        void INetDelegate.OnNetJsonRead(object sender, NetReadJsonEventArgs arg)
        {
            string szMainCMD = arg.wMainCmd.ToString();
            string szSubCMD = arg.wSubCmd.ToString();
            string json = arg.szJson;

            string msg = "szMainCMD:" + szMainCMD + "   szSubCMD:" + szSubCMD + "\njson:" + json;

            Debug.Log(msg);
        }

        void INetDelegate.OnNetConnected(object sender, NetConnectedEventArgs arg)
        {
            // The cast and the indexer below expect sender to be a TcpModule already stored in
            // dicAllNet; otherwise they throw.
            TcpModule tcp = (TcpModule)sender;
            Debug.Log("  OnNetConnect");

            Jsons dataJson = new Jsons(); 
            SendData(dicAllNet[tcp], (ushort)1, (ushort)30, dataJson);
        }

        void INetDelegate.OnNetConnectedError(object sender, NetConnectedErrorEventArgs arg)
        {
            Debug.Log("  OnNetConnectedError:" + arg.exceptionString);
        }

        void INetDelegate.OnNetDisConnected(object sender, NetDisConnectedEventArgs arg)
        {
            string msg = string.Format("\tOnNetDisConnect:{0:D}", arg.errCode);
            Debug.Log(msg);
        }
        #endregion


        #region Test
        private void testf()
        {

            for (int i = 0; i < countTestOnce; i++)
            {
                NetService net = new NetService(this);
                net.Connect("192.168.1.65", 9020);

                dicAllNet.Add(net.tcp, net);
            }
        }

        #endregion

        private void Update()
        {
            if (needTest)
            {
                needTest = false;
                testf();
            }

            if (autoRun && dicAllNet.Count < autoCount)
            {
                // count grows on each frame that passes the check above, so starting from 0,
                // frames 0, 5, 10 and so on each open one connection.
                if (count++ % 5 == 0)
                {
                    NetService test = new NetService(this);
                    test.Connect("192.168.1.65", 9020);
                    dicAllNet.Add(test.tcp, test);
                }
            }

        }

        private void SendData(NetService net, ushort mainCmd, ushort subCmd, Jsons dicSend)
        {
            // 按照要求加入参数
            beforeSend(mainCmd, subCmd, dicSend);

            // When dicSend is not null, beforeSend filled it in place, so the JSON carries
            // player_id, platform, ver, ver_data and sendid.
            string json = EDJson.Json.Serialize(dicSend);

            net.SendText(mainCmd, subCmd, json);
        }

        /// <summary>
        /// 检查请求数据中没有公共参数，并加入公共参数
        /// </summary>
        /// <returns>是否通过检查</returns>
        private bool beforeSend(ushort mainCmd, ushort subCmd, Jsons dicJson)
        {
            // 判断参数是否为空
            if (null == dicJson)
	        {
                // Only the local parameter gets this new dictionary; the caller's reference stays
                // null.
                dicJson = new Jsons();
	        }

            // 判断参数中内容不需要发送
            if (dicJson.ContainsKey("player_id") || dicJson.ContainsKey("platform") || dicJson.ContainsKey("ver") || dicJson.ContainsKey("sendid"))
            {
                // ver_data is not in the rejected keys, so a caller's ver_data is overwritten
                // below instead of refused.
                Debug.LogError("mainCmd:" + mainCmd + ", subCmd:" + subCmd + ", json:" + EDJson.Json.Serialize(dicJson));
                Debug.LogError("请求数据中不能含有player_id, platform, ver!");
                return false;
            }

            // 加入公共参数
            dicJson["player_id"] = 0;
            dicJson["platform"] = string.Empty;
            dicJson["ver"] = string.Empty;
            dicJson["ver_data"] = string.Empty;
            dicJson["sendid"] = 0;

            return true;
        }


    }
}
