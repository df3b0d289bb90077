/*
 * Keeps received chat messages in one list per type, at most 50 each, behind one lazily created
 * instance. RecvMsg parses incoming JSON, drops ShiLi messages whose id differs from the local
 * role's, removes earlier help requests from the same player, evicts the oldest entry when full,
 * appends, and raises per-type update flags. SendMsg packs outgoing text into a dictionary for the
 * data helper.
 */
using UnityEngine;
using System.Collections.Generic;

//聊天系统
public class ChatSystem
{
	private Dictionary<ChatMessageType, List<ChatMsgData>> 	_msgs = new Dictionary<ChatMessageType, List<ChatMsgData>>();
	private bool _isNeedUpdate ;

	private Dictionary<ChatMessageType,bool> _isMessageNeedUpdate = new Dictionary<ChatMessageType, bool>();
	//构造数据类
	private ChatSystem()
	{
		// Only these four types have lists; RecvMsg and GetMessages log an error for any other
		// type rather than adding one.
		_msgs[ChatMessageType.WorldMessge] = new List<ChatMsgData>();
		_msgs[ChatMessageType.SystemMessage] = new List<ChatMsgData>();
		_msgs[ChatMessageType.ShiLiMessage] = new List<ChatMsgData>();
		_msgs[ChatMessageType.PriviteMessage] = new List<ChatMsgData>();
	}

	private static ChatSystem _instance = null;
	/// <summary>
	/// 聊天系统为单例
	/// </summary>
	private static object _lockSingleton = new object();
	//是否有脏数据,需要更新
	public bool IsNeedUpdate{
		get{
			// Reading clears the flag, so a true value is reported to one read only.
			bool ret = _isNeedUpdate ;
			_isNeedUpdate = false; 
			return ret ;
		}
	}

	//获取聊天系统实例
	public static ChatSystem GetInstance()
	{
		if (_instance == null) 
		{
			lock(_lockSingleton)
			{
				if (_instance == null) 
				{
					_instance = new ChatSystem ();
				}
			}
		}
		return _instance;
	}
	/// <summary>
	///清理各个聊天的信息列表 
	/// </summary>
	public void Init()
	{
		foreach (var item in _msgs) 
		{
			_msgs[item.Key].Clear();
		}
	}

	public Dictionary<ChatMessageType,bool> IsMessageNeedUpdate
	{
		get{

			return _isMessageNeedUpdate;
		}
	}
	/// <summary>
	/// 分类处理聊天信息，每次添加新聊天后，对应的列表都会检测最大数量(50),如超过将移除最早的聊天信息
	/// </summary>
	/// <param name="subCmd">Sub cmd.</param>
	/// <param name="json">Json.</param>
	public void RecvMsg(uint subCmd, string json)
	{
		Debug.Log("收到聊天信息："+subCmd+": "+json);
		// Guards the lists against concurrent receives; SendMsg locks the same instance.
		lock (this) 
		{
			ChatMessageType t = (ChatMessageType)subCmd;
			ChatMsgData recv = new ChatMsgData (t, json);
			if (_msgs.ContainsKey (t))
			{
				if (recv != null) 
				{
					if (!isShiLiChatMsgOwn (recv))
					{
						return;
					}

					List<ChatMsgData> datas = _msgs[t];
					// Runs before the cap check, so a replaced help request frees its slot: with
					// 50 stored and one removed, the new message goes in without evicting the
					// oldest.
					removeOldRequestHelpMsg(datas,recv);
					//缓存表50条上限
					if (datas.Count >= 50) 
					{
						datas.RemoveAt (0);
					}
					datas.Add (recv);
					_isMessageNeedUpdate[recv.type] = true;
					HeadFrameBehaviour.hasNewMsgsDic[t] = true;
				}
				else
				{
					Debug.LogError ("RecvMsg : recv == null!");
				}
			} 
			else 
			{
				Debug.LogError ("_msgs中没有这个key:"+t);
			}
		}
	}

	private bool isShiLiChatMsgOwn (ChatMsgData data)
	{
		// While the local player id is 0 every message is kept unfiltered.
		if (RoleData.Own ().PlayerID == 0)
		{
			return true;
		}
		bool flag = true;
		if (data.type == ChatMessageType.ShiLiMessage)
		{
			//回复：{消息内容}${ShiliId}${playerid}
			string[] msgs = data.msg.Split ('$');
			string msgC = msgs.Length >= 1 ? msgs[0] : string.Empty;
			string shiliId = msgs.Length >= 2 ? msgs[1] : "0";
			int playerId = msgs.Length >= 3 ? int.Parse (msgs[2].ToString ()) : 0;
			#region 过滤不是自己的世力聊天内容
			string ownShiliId = RoleData.Own ().sParamShiLiId;
			if (shiliId == "0" || ownShiliId == "0" || shiliId != ownShiliId)
			{
				Debug.Log ("聊天：忽略此信息：sShiliId:" + shiliId + ",sOwnShiliId:" + ownShiliId);
				flag = false;
			}
			#endregion
		}
		return flag;
	}

	private void removeOldRequestHelpMsg (List<ChatMsgData> datas, ChatMsgData currMsg)
	{
		if (currMsg.type == ChatMessageType.ShiLiMessage)
		{
			string[] msgs1 = currMsg.msg.Split ('$');
			string msgC1 = msgs1.Length >= 1 ? msgs1[0] : string.Empty;
			if (!msgC1.StartsWith (DataDef.kEndingZhiyuan))
			{
				return;
			}
			List<ChatMsgData> msgs = new List<ChatMsgData> ();
			for (int i = 0; i < datas.Count; i ++)
			{
				ChatMsgData item = datas[i];
				string[] msgsTemp = item.msg.Split ('$');
				string msgsTempMsg = msgsTemp.Length >= 1 ? msgsTemp[0] : string.Empty;
				if (!msgsTempMsg.StartsWith (DataDef.kEndingZhiyuan))
				{
					continue;
				}
				//回复：{消息内容}${ShiliId}${playerid}
				int playerId1 = msgs1.Length >= 3 ? int.Parse (msgs1[2].ToString ()) : 0;
				int playerId2 = msgsTemp.Length >= 3 ? int.Parse (msgsTemp[2].ToString ()) : 0;
				if (playerId1 == playerId2)
				{
					msgs.Add (item);
				}
			}

			//移除原有求援聊天
			for (int i = 0; i < msgs.Count; i++)
			{
				datas.Remove (msgs[i]);
			}
		}
	}
	//获取某类型的聊天信息
	public List<ChatMsgData> GetMessages(ChatMessageType type)
	{
		if (!_msgs.ContainsKey (type))
		{
			Debug.LogError ("没有这个聊天KEY:"+type);
			return null;
		}
		
		return _msgs [type];
	}
	/// <summary>
	/// 获取当前最新信息，主要用于更新副本列表聊天区
	/// </summary>
	/// <returns>The last message.</returns>
	public List<ChatMsgData> GetLastMsg(ChatMessageType type = ChatMessageType.WorldMessge )
	{
		List<ChatMsgData> data = _msgs [type];
		List<ChatMsgData> reData = new List<ChatMsgData> ();
		// An empty list throws here. The result is [newest, previous]: stored A,B,C gives [C,B], a
		// single A gives [A,null].
		reData.Add (data [data.Count - 1]);
		if (data.Count == 1) 
		{
			reData.Add (null);
		} 
		else 
		{
			reData.Add (data [data.Count-2]);
		}
		return  reData;
	}
	//发送聊天信息
	public void SendMsg(string msg , ChatMessageType type = ChatMessageType.WorldMessge)
	{
		ChatSystem cs = ChatSystem.GetInstance ();
		lock (cs) 
		{
			Dictionary<string,object> tdic = new  Dictionary<string,object>();
			if (type == ChatMessageType.PriviteMessage) 
			{
				// Private messages carry the local player id and a nick; other types carry isSys
				// 0.
				tdic["player_id"] = RoleData.Own().PlayerID;
				tdic["msg"] = msg;
				tdic["nick"] = "test";
			} 
			else 
			{
				tdic["msg"] = msg;
				tdic["isSys"] = 0;
			}

			// The type's numeric value is sent as the sub-command, the reverse of the cast RecvMsg
			// applies to subCmd.
			DataHelper.GetInstance ().SendDataWithoutBack (6, (ushort)type, tdic);
		}
	}
}
