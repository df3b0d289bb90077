/*
 * Parses one chat message from JSON into a record and renders it as display text with color
 * markup. The constructor fills type, time, sender nick and a body capped at 255 characters.
 * GetShiliData splits a ShiLi body on '$' into text, ShiLi id and player id, rejects ids that
 * differ from the local role's, and builds a colored name prefix. TransformToString builds one
 * colored line for the other types.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//聊天系统数据类，包括3中数据类型
public class ChatMsgData
{
	public ChatMessageType type;
	/// <summary>
	/// unix时间戳
	/// </summary>
	public int    time;
	/// <summary>
	/// 说话者昵称
	/// </summary>
	public string nickSend;
	/// <summary>
	/// 聊天内容
	/// </summary>
	public string msg;

	public ChatMsgData(ChatMessageType type, string json)
	{
		
		var dic = EDJson.Json.Deserialize(json) as Dictionary<string, object>;
		this.type = type;
		// A missing "time" key gives 0; a present one is parsed from its string form, so a
		// non-numeric value throws.
		time = dic.ContainsKey("time") ? int.Parse(dic["time"].ToString()) : 0;
		nickSend = (string)dic["nick"];
		string _msg = (string)dic["msg"];
		// Longer bodies are cut, e.g. a 300-character body keeps its first 255.
		if(_msg.Length > 255)
		{
			msg = _msg.Substring(0,255);
		}
		else
		{
			msg = _msg;
		}
	}

	public ChatShiLiData GetShiliData()
	{
		ChatShiLiData d = new ChatShiLiData ();
		if (type == ChatMessageType.ShiLiMessage)
		{
			//回复：{消息内容}${ShiliId}${playerid}
			string[] msgs = msg.Split ('$');
			// Body "hi$12$34" yields text "hi", id "12" and player 34; a missing id part becomes
			// "0", which the check below rejects.
			string msgC = msgs.Length >= 1 ? msgs[0] : string.Empty;
			string shiliId = msgs.Length >= 2 ? msgs[1] : "0";
			int playerId = msgs.Length >= 3 ? int.Parse (msgs[2].ToString ()) : 0;

			#region 过滤不是自己的世力聊天内容
			string ownShiliId = RoleData.Own ().sParamShiLiId;
			if (shiliId == "0" || ownShiliId == "0" || shiliId != ownShiliId) 
			{
				Debug.Log ("聊天：忽略此信息：sShiliId:" + shiliId + ",sOwnShiliId:" + ownShiliId);
				return null;
			}
			#endregion

			string nickPre = string.Empty;
			string nickName = string.Empty;

			// Help-request bodies lose their marker and take the highlight color; isQYInfo is set
			// only when another player sent it.
			if (msgC.StartsWith (DataDef.kEndingZhiyuan))
			{
				msgC = msgC.Replace (DataDef.kEndingZhiyuan, string.Empty);
				if (playerId != RoleData.Own ().PlayerID)
				{
					nickPre = "[FAD20C][" + nickSend + "][" + Strings._ (Strings.RequestZhiyuan, true) + "]：[-]";
					d.isQYInfo = true;
				}
				else
				{
					nickPre = "[FAD20C][" + nickSend + "][" + Strings._ (Strings.RequestZhiyuan, true) + "]：[-]";

				}
				msgC = "[FAD20C]" + msgC + "[-]";
			}
			else if (nickSend == RoleData.Own ().NickName)
			{
				nickPre = "[FF782E][" + nickSend + "][-]：";
			}
			else
			{

				nickPre = "[DEE290][" + nickSend + "][-]：";
			}
			d.msg = msgC;
			d.shiliId = shiliId;
			d.nickNameToChat = nickPre;
			d.nickName = nickSend;
			d.playerId = playerId;
			d.time = time;
			return d;
		}
		return null;
	}
	public string TransformToString()
	{
		string t = string.Empty ;
		if (type == ChatMessageType.SystemMessage)
		{
			t= "[FAD20C][" + nickSend + "]：[-]"+msg;
		}
		else if(type == ChatMessageType.ShiLiMessage)
		{

		}
		else if (nickSend == RoleData.Own ().NickName)
		{
			t = "[FF782E][" + nickSend + "][-]：" + msg;
		}
		else
		{

			t = "[DEE290][" + nickSend + "][-]：" + msg;
		}

		return t;
	}
}
