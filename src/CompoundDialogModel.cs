/*
 * Builds the card-debris rows from data passed in rather than requested here. CreateDebrisPanle
 * loads debris.json into a static cache that stays until Reset clears it. GetPlayerDebrisSuccess
 * sorts the player's reply against that cache and starts the row-building coroutine by name. The
 * cache must be loaded before a reply is passed in, because SortByNum iterates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompoundDialogModel : BaseUIModel 
{
	private static Dictionary<string, object> debrisDataOfJson;

	public GameObject DebrisInfoParent;
	public GameObject DebrisInfo;
	public UILabel tip;
	public UIDraggablePanel itemPanel;
	public Transform tablesAnchor;

	private void Init()
	{
		if(debrisDataOfJson == null)
		{
			LoadLocalJson();
		}
	}
	
	public static void Reset()
	{
		debrisDataOfJson = null;
	}
	public void CreateDebrisPanle()
	{
		Init ();
	}
	
	private void LoadLocalJson()
	{
		debrisDataOfJson = DataService.GetData("debris.json") as Dictionary<string, object>;
	}

	IEnumerator SetPosition()
	{
		yield return 1;
		DebrisInfoParent.GetComponent<UICenterOnChild>().Recenter();
	}

	public void GetPlayerDebrisSuccess(Dictionary<string, object> dicRst)
	{
		List<CompoundData> lstCompound = SortByNum(dicRst);
		
		// Started by string name so StopStartCor can stop it by the same name. Rows built before
		// the stop stay in place.
		StartCoroutine("CreateDebrisPre", lstCompound);
	}

	public void StopStartCor()
	{
		StopCoroutine("CreateDebrisPre");
	}

	IEnumerator CreateDebrisPre(List<CompoundData> lstCompound)
	{
		int childCount = lstCompound.Count;
		if (childCount <= 0) {
			tip.text = Strings._(Strings.NoDebrisNow, true);
			tip.gameObject.SetActive (true);
		} else {
			tip.gameObject.SetActive (false);
		}
		int lineCount = DebrisInfoParent.GetComponent<UIGrid>().maxPerLine;
		// Background tables are rounded up per grid line, so 9 entries at 4 per line make 3 table
		// items.
		int tableCount = Mathf.CeilToInt((float)childCount/(float)lineCount);
		//创建背景
		for (int i = 0; i < tableCount; i++) {
			GameObject table = Instantiate(Resources.Load("ScenePrefabs/Compound/TableItem"))as GameObject;
			Transform tableTrans = table.transform;
			table.transform.parent = tablesAnchor;
			tableTrans.localPosition = Vector3.zero;
			tableTrans.localScale = new Vector3 (500f, 52f, 1);
			tablesAnchor.GetComponent<UIGrid>().repositionNow = true;
		}

		for (int i = 0; i < lstCompound.Count; i++) {
			GameObject go = Instantiate(DebrisInfo) as GameObject;
			go.transform.parent = DebrisInfoParent.transform;
			go.name = "DebrisInfo_" + i.ToString("#0000");
			go.transform.localScale = Vector3.one;
			
			DebrisInfoParent.GetComponent<UIGrid>().Reposition();
			
			go.GetComponent<DebrisDialogCtrl>().Compound = lstCompound[i];
			// Yields one frame after each eighth row, e.g. rows 8 and 16 of a 20-row list.
			if((i+1)%8 == 0)
			{
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Same ordering as the card-debris controller: entries with enough debris first, then partly
	/// owned ones, both by owned count from high to low, then unowned entries by id from low to
	/// high. A missing reply key counts as 0 owned.
	/// </summary>
	private List<CompoundData> SortByNum(Dictionary<string, object> dicRst)
	{
		int nowNum = 0;
		bool isOwn = true;
		List<CompoundData> lstReturn = new List<CompoundData>();
		List<CompoundData> lstCanCompound = new List<CompoundData>();
		List<CompoundData> lstLessThanOne = new List<CompoundData>();
		List<CompoundData> lstCantCompound = new List<CompoundData>();
		foreach(var item in debrisDataOfJson)
		{
			string key = item.Key;
			Dictionary<string, object> dicJson = item.Value as Dictionary<string, object>;
			nowNum = 0;
			isOwn = true;
			if(dicRst != null && dicRst.ContainsKey(key))
			{
				Dictionary<string, object> dData = dicRst[key] as Dictionary<string, object>;
				nowNum = int.Parse(dData["debris_num"].ToString());
			}

			CompoundData compound = new CompoundData(AwardType.Debris, key, int.Parse(dicJson["debris_num"].ToString()), nowNum);

			// Entries whose id equals DataDef.kMaterialDebrisID are dropped after being built, so
			// they never get a row.
			if(compound.award.id == DataDef.kMaterialDebrisID)
			{
				continue;
			}
			if(compound.award.num >= compound.maxNum)
			{
				lstCanCompound.Add(compound);
			}
			else if(compound.award.num > 0)
			{
				lstLessThanOne.Add(compound);
			}
			else
			{
				lstCantCompound.Add(compound);
			}
			compound = null;
		}
		
		lstCanCompound.Sort(SortByNowCount);
		lstLessThanOne.Sort(SortByNowCount);
		lstCantCompound.Sort(SortByID);
		
		lstReturn.AddRange(lstCanCompound);
		lstReturn.AddRange(lstLessThanOne);
		lstReturn.AddRange(lstCantCompound);
		
		return lstReturn;

	}

	/// <summary>
	/// Returns -1 when a owns more, so larger counts sort first.
	/// </summary>
	private int SortByNowCount(CompoundData a, CompoundData b)
	{
		return a.award.num > b.award.num ? -1 : a.award.num < b.award.num ? 1 : 0;
	}

	private int SortByID(CompoundData a, CompoundData b)
	{
		return a.award.id > b.award.id ? 1 : a.award.id < b.award.id ? -1 : 0;
	}
}
