/*
 * Builds the level-gift list. InitData requests the level bonus data once and turns each level
 * entry in out_s_awards into a SetLevelPacksData with its awards and a received flag taken from
 * the comma list in gained. It sorts them by ascending level, adds one LevelPacksItemCtrl row per
 * entry and, after repositioning the grid, scrolls the panel toward the first level whose gift is
 * not yet received. Start also loads and fades in the person picture.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPacksCtrl : MonoBehaviour
{
	public GameObject people;
	public GameObject itemAnchor;
	public UIDraggablePanel dragCtrl;
	
	static TextureLoader.OnLoadFinished so;
	
	/// <summary>
	/// Guards InitData, which both ShowLevelPacks and Start call, so the request is sent only once
	/// per instance.
	/// </summary>
	private bool dataRequested = false;

	// Use this for initialization
	void Start ()
	{
		TextureLoader.BeginLoad(people,"Persons/person_1.png",delegate(StTxtResponse rst) {
			
			if(rst.gameObject != null){
				// Sets alpha to 0 at once, then fades it to 1 over 0.4 seconds.
				TweenAlpha.Begin(rst.gameObject,0f,0f);
				TweenAlpha.Begin(rst.gameObject,0.4f,1f);
			}
		},false,false,string.Empty);
		InitData();
	}
	
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public static LevelPacksCtrl ShowLevelPacks(GameObject parent,ActivityScene activityCtrl){
		GameObject go = Instantiate (Resources.Load ("ScenePrefabs/LevelGift/LevelPacksItem"))as GameObject;
		Transform trans = go.transform;
		trans.parent = parent.transform;
		trans.localScale = Vector3.one;
		
		LevelPacksCtrl script = go.GetComponent<LevelPacksCtrl>();
		script.InitData();
		
		return script;
	}
	
	private static int SortByTotalRechargeNum(SetLevelPacksData a, SetLevelPacksData b)
	{
		if (a.level > b.level)
		{
			return 1;
		}
		else if (a.level == b.level)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
	
	private void InitData(){
		if(dataRequested){
			return;
		}
		dataRequested = true;
		DataHelper.GetInstance().RequestCommon(CommonReqType.SearchLevelBonus,false,string.Empty,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			
			UIGrid grid = itemAnchor.GetComponent<UIGrid>();
			grid.sorted = true;
			
			List<SetLevelPacksData> datas = new List<SetLevelPacksData>();
			Dictionary<string, object> allData = rst["out_s_awards"] as Dictionary<string, object>;
			List<int> gained = ParsingString(rst["gained"].ToString());
			
			foreach (KeyValuePair<string, object> categroy in allData)
			{
				int recordLevel = int.Parse(categroy.Key.ToString()); 
				List<object> al = categroy.Value as List<object>;
				// Only the first element of each level's list is read as its award data.
				Dictionary<string, object> p = al[0] as Dictionary<string, object>;
				
				List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(p, false, "s_awards_yl");
				
				bool hasRecevire = false;
				for(int i = 0;i < gained.Count;i ++){
					int level = gained[i];
					if(level == recordLevel){
						hasRecevire = true;
					}
				}
				
				SetLevelPacksData data = new SetLevelPacksData();
				data.awards = awards;
				data.level = recordLevel;
				data.hasRecevied = hasRecevire;
				datas.Add(data);
			}
			
			// Sorted ascending by level, so row order and the scroll index below follow level
			// order.
			datas.Sort(SortByTotalRechargeNum);
			int firstUnLockLevel = -1;
			for(int i = 0;i < datas.Count;i ++){
				
				//记录到第几级返回
				if(firstUnLockLevel == -1 ){
					if(!datas[i].hasRecevied){
						firstUnLockLevel = i;
					}
				}
				
				LevelPacksItemCtrl.ShowLevelPacksItemCtrl(itemAnchor.transform,datas[i]);
			}
			
			grid.Reposition();
			
			// Scrolls only when the first unreceived row is at index 2 or later, leaving one row
			// above it; e.g. index 4 with a cell height of 100 moves the panel up by 300. If every
			// gift is received the index stays -1 and nothing scrolls.
			if(firstUnLockLevel >= 2){
				float cellH = itemAnchor.GetComponent<UIGrid>().cellHeight;
				float showY = cellH * (firstUnLockLevel - 1);
				Vector3 pos = dragCtrl.transform.localPosition + new Vector3(0,showY,0);
			
				SpringPanel.Begin(dragCtrl.gameObject,pos,2f);
			}
		},null,true);
	}
		
	
	/// <summary>
	/// Splits a comma list into integers, e.g. "10,20" gives [10, 20]; an empty string gives an
	/// empty list, and a non-numeric part throws.
	/// </summary>
	private List<int> ParsingString(string str){
		List<int> recevied = new List<int>();
		if(str != string.Empty){
			string[] strs = str.Split(',');

			for(int i = 0;i < strs.Length;i ++){
				int value = int.Parse(strs[i]);
				recevied.Add(value);
			}
		}
		
		return recevied;
	}
}
