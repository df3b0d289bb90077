/*
 * Composes and sends system chat lines about a battle between two players. SetMsg stores in the
 * static msg both nicknames in colour tags around localized text chosen by type, and picks random
 * values for msg_s and msg_b. SendSysMessage sends a given string flagged isSys through
 * DataHelper, then clears msg.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemMessage
{
	public enum msgType{
		lt = 1,
		qc = 2,
	}

	public enum msgS{
		N1,
		N2,
		N3,
		N4,
	}
	public enum msgB{
		N1 = 4,
		N2,
		N3,
		N4,
		N5,
	}
	public static string msg;
	public static int msg_s = 0;
	public static int msg_b = 0;


	public static void SetMsg(string ownNickName,string enemyNickName,string msg_,msgType type){
		switch(type){
		case msgType.lt:
			// Integer Random.Range excludes its upper bound, so msg_s falls in 0 to 3, matching
			// msgS. Likewise msg_b falls in 4 to 8, matching msgB.
			msg_s = Random.Range(0, 4);
			msg_b = Random.Range(4, 9);
			msg = "[00ff00]" + ownNickName + "[-]" + Strings._(Strings.SystemMes[0]) + "[00ff00]" + enemyNickName + "[-]" + "!";
			break;
		case msgType.qc:
			msg_s = Random.Range(0, 4);
			msg_b = Random.Range(4, 9);
			// The qc line puts localized text between the names and after the enemy name, while
			// the lt line ends with "!".
			msg = "[00ff00]" + ownNickName + "[-]" + Strings._(Strings.SystemMes[1]) + "[00ff00]" + enemyNickName +"[-]" + Strings._(Strings.SystemMes[2]) + "";
			break;
		default:break;
		}
	}
	public static void SendSysMessage(string msg_,msgType type = msgType.qc){
		Dictionary<string ,object> data = new Dictionary<string,object>();
		data.Add("msg",msg_);
		data.Add("isSys",1);
		DataHelper.GetInstance().SendDataWithoutBack(6,6120,data);
		// msg is cleared after sending, whatever string was passed in.
		msg = string.Empty;
	}

}
