/*
 * Holds ids, a nickname and an end time; IsExpired reports true once no time remains.
 */
using UnityEngine;

public class YuanJunData
{	
	public int pcId;

	public int endTime;

	public int playerId;

	public string nickName;

	public bool IsExpired()
	{
		return 0 >= TimeSystem.GetInstance().RemainTime(endTime);
	}
}
