/*
 * Holds one row of the endless today-rank list and fills its view. initItem instantiates the row
 * prefab from Resources under the given anchor with zero local position and unit scale. setData
 * then writes the rank, level, name, kill and defense counts, VIP badge and reward grid from a
 * todayRankItemData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class todayRankItemData{
	public int rankId;//排名
	public int defense_max;//防守胜利次数
	public int level;//等级
	public string nick_name;//玩家昵称
	public List<AwardData> award;
	public int vip;
	public int killNum;//神无言击杀次数
}

public class todayrankItemCtrl : MonoBehaviour {
	public UILabel rankValueLable;
	public UILabel roleDataLevelLable;
	public UILabel roleDataName;
	public UILabel roleDataVipLable;
	public UILabel defenseNumLable;
	public UILabel killEnemyNum;

	public UILabel awardTitle;
	public GameObject awardAnchor;
	public Transform vipAnchor;
	public UISprite rankValueBg;
	
	private todayRankItemData _data;

	void Awake () {
		awardTitle.text = Strings._(Strings.award);
		 
	}

	public static GameObject initItem(GameObject Anchor){
	   GameObject obj = Instantiate (Resources.Load ("ScenePrefabs/EndLess-New/todayRankItem"))as GameObject;
		Transform trans = obj.transform;
		trans.parent = Anchor.transform;
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;
		obj.SetActive(true);
		return obj;
	}

	public void setData(endLessNewTodayRankCtrl todayRankCtrl,todayRankItemData data){
		_data = data;
		rankValueLable.text = data.rankId.ToString();
		setRankValueBg(data);
		roleDataLevelLable.text = data.level.ToString();
		roleDataName.text = data.nick_name;
		// The player's own row is found by nickname match and drawn in green, and the same test is
		// passed to VipLvCtrl.ShowVip2.
		if(data.nick_name == RoleData.Own().NickName){
			roleDataName.color = Color.green;
		}
		killEnemyNum.text = Strings._(Strings.EndlessTodayRankKillnum).Replace("#",data.killNum.ToString());
		VipLvCtrl.ShowVip2(vipAnchor,Common.GetMaxDepthOfChilds(rankValueBg.gameObject),data.nick_name == RoleData.Own().NickName,data.vip);

		defenseNumLable.text = Strings._(Strings.bottomDefenseNums).Replace("#",data.defense_max.ToString());

		AwardItemUICtrl.ShowGrid(data.award,awardAnchor,5,100,50,27,0.7f,true);
	}

	private void setRankValueBg(todayRankItemData data){
		// Ranks 1 to 3 get their own sprite (rank 2 becomes rank_no2), and every rank above 3
		// shares rank_no4.
		if(data.rankId>3){
			rankValueBg.spriteName = "rank_no4";
		}else{
			rankValueBg.spriteName = "rank_no#".Replace("#",data.rankId.ToString());
		}
	}
}
