/*
 * Plain data holder for a discovery feature. It keeps remaining and total discovery counts with
 * their restore timing, an award list, hero event fields, a refresh cost, and costs, descriptions,
 * names and unlock levels for three tiers. The empty constructor leaves every field at its
 * default, so callers must fill it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscoveryData  {
	public string event_desc;
	public string event_img;
	public string event_name;
	public int discoveryRemainCount; // 发现次数剩余
	public int discoveryTotalCount;// 发现次数总量
	public int discoveryRestoreStartTime; // 发现次数恢复开始时间
	public int discoveryRestoreInternalTime; // 发现次数恢复时间间隔
	public List<AwardData> awardList;
	public int isHeroEvent; // 是否拥有将领事件
	public DiscoveryType discoveryType;
	public int HeroEventId;
	public AwardData refreshCost;
	public AwardData ChunCost;
	public AwardData JunCost;
	public AwardData ZhouCost;
	public string CunDes;
	public string XianDes;
	public string ZhouDes;
	public string CunName;
	public string XianName;
	public string ZhouName;
	public int CunOpenLv;
	public int XianOpenLv;
	public int ZhouOpenLv;
	public int exploreBuyTime;
	public DiscoveryData()
	{
		
		
	}
	
}
