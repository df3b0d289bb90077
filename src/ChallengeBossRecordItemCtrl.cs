/*
 * Holds one boss challenge record and renders it as a row. Show instantiates the row prefab under
 * the anchor, raises its depth and calls initUI. initUI fills the boss name, rank and time labels
 * and lays out the award grid. It then looks up the boss in monster_pool_fief.json and shows the
 * first monster card built from that entry in cmAnchor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ChallengeBossRecordData{
	public int bossId;
	public string bossName;
	public int rank;
	public List<AwardData> awards;
	public int time;
	public ChallengeBossRecordData(int bossId,string bossName,int rank,List<AwardData> awards,int time)
	{
		this.bossId=bossId;
		this.bossName=bossName;
		this.rank=rank;
		this.awards=awards;
		this.time=time;
	}
}
public class ChallengeBossRecordItemCtrl : MonoBehaviour {
	public UILabel bossName;
	public UILabel rankLabel;
	public GameObject awardsAnchor;
	public UILabel timeLabel;
	public UILabel awardTitle;

	public Transform cmAnchor;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public static void Show(Transform anchor,int addDepth,ChallengeBossRecordData data)
	{
		GameObject itemGo=GameObject.Instantiate(Resources.Load("ScenePrefabs/Fengdi/challengeBossRecordItem")) as GameObject;
		Transform t=itemGo.transform;
		t.parent=anchor;
		t.localPosition=Vector3.zero;
		t.localScale=Vector3.one;
		Common.AddDepthOfChilds(itemGo,addDepth);
		ChallengeBossRecordItemCtrl ctrl=itemGo.GetComponent<ChallengeBossRecordItemCtrl>();
		ctrl.initUI(data);
	}
	void initUI(ChallengeBossRecordData data)
	{
		int awardIconW=225;
		bossName.text=data.bossName;
		// The localized rank text uses # as a placeholder. With rank 3, every # becomes 3.
		rankLabel.text=Strings._(Strings.Rank).Replace("#",data.rank.ToString());
		// The time is formatted by TimeSystem.ConvertTime, and the result replaces the # in the
		// localized time text.
		timeLabel.text=Strings._(Strings.BossRecordTime).Replace("#",TimeSystem.GetInstance().ConvertTime(data.time));
		awardTitle.text=Strings._(Strings.BossRecordGetAwardTitle);
		AwardItemUICtrl.ShowGrid(data.awards,awardsAnchor,5,100,0,awardIconW,0.8f,true,"Default" ,AwardItemType.TypeDefault,false);
		cereteCardMByBossId(data.bossId);
	}
	void cereteCardMByBossId(int id)
	{
		List<CardModel> monsterCards=getMonsterData(id);
		// An unknown boss id, or an entry that yields no cards, logs an error and leaves cmAnchor
		// as it was.
		if(monsterCards==null||monsterCards.Count==0)
		{
			Debug.LogError("err! 没有这个boss ID: "+id);
			return;
		}
		CardModel monster=monsterCards[0];
		AwardData awardData=new AwardData(monster);
		// Old contents of cmAnchor are cleared before the card is added, so the row shows a single
		// card.
		Common.ClearAllOldContents(cmAnchor,false);
		AwardItemUICtrl.Show (awardData,cmAnchor.gameObject,Vector3.zero,225,0.9f);
	}
	List<CardModel> getMonsterData(int monsterId)
	{
		List<object> serverDataList = new List<object>();
		List<CardModel> monsterCards= new List<CardModel>();
		
		Dictionary<string,object> monsterFull = new Dictionary<string,object>();
		monsterFull=DataService.GetData("monster_pool_fief.json") as Dictionary<string,object>;
		// The monster pool is keyed by the boss id as a string. A missing id leaves serverDataList
		// empty before it is turned into cards.
		if (monsterFull.ContainsKey(monsterId.ToString()))
		{
			List<object> sData = monsterFull[monsterId.ToString()] as List<object>;
			// The whole entry is added as one element, so the list passed on holds at most one
			// entry.
			serverDataList.Add(sData);
		}
		
		monsterCards = CardModel.CreateMonsterCardsByList(serverDataList);
		
		return monsterCards;
	}
}
