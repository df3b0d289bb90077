/*
 * Builds the equipment-debris list inside the compound dialog. The needed counts come from
 * equipment_debris_num_need.json in a static cache. That cache is shared by GetEquipDebrisOfJson
 * and Init and cleared by ResetInfo. Init sends the RequestAllEuipDebris request, and its reply is
 * sorted into CompoundData entries. A coroutine then spawns background tables and one
 * EquipCompoundItemCtrl row per entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipDebrisCompoundCtrl : MonoBehaviour 
{
	private static Dictionary<string,object> debrisDataOfJson;
	public UILabel tip;
	public GameObject DebrisInfoParent;
	public Transform tablesAnchor;
	public GameObject DebrisInfo;
	
	private CompoundDialogCtrl _parentCtrl;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Loads the table on first call and returns the cached dictionary, so other code can read
	/// needed counts without opening this panel.
	/// </summary>
	public static Dictionary<string,object> GetEquipDebrisOfJson()
	{
		if(debrisDataOfJson == null)
		{
			debrisDataOfJson = DataService.GetData("equipment_debris_num_need.json") as Dictionary<string, object>;
		}
        return debrisDataOfJson;
	}
	
	public static void ResetInfo()
	{
		debrisDataOfJson = null;
	}

	public static EquipDebrisCompoundCtrl Show(Transform anchor, CompoundDialogCtrl parentCtrl)
	{
		GameObject GO = Instantiate(Resources.Load("ScenePrefabs/Compound/EquipDebrisCompound")) as GameObject;
		Transform tran = GO.transform;
		tran.parent = anchor;
		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		EquipDebrisCompoundCtrl ctrl = GO.GetComponent<EquipDebrisCompoundCtrl>();
		ctrl.Init(parentCtrl);
		return ctrl;
	}
	
	private void Init(CompoundDialogCtrl parentCtrl)
	{
		_parentCtrl = parentCtrl;
		if(debrisDataOfJson == null)
		{
			// Same load as GetEquipDebrisOfJson, so whichever runs first fills the cache for the
			// other.
			debrisDataOfJson = DataService.GetData("equipment_debris_num_need.json") as Dictionary<string, object>;
		}
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestAllEuipDebris
		                                       , false,
		                                       string.Empty, 
		                                       GetPlayerDebrisSuccess);
	}
	
	private void GetPlayerDebrisSuccess(ushort m, ushort n, Dictionary<string, object> rst)
	{
		List<CompoundData> lstCompound = SortByNum(rst);
		StartCoroutine("CreateDebrisPre", lstCompound);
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
		// Rounded up per grid line, so 5 entries at 2 per line make 3 background tables.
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

        for (int i = 0; i < lstCompound.Count; i++)
        {
            GameObject go = Instantiate(DebrisInfo) as GameObject;
            go.transform.parent = DebrisInfoParent.transform;
            go.name = "DebrisInfo_" + i.ToString("#0000");
            go.transform.localScale = Vector3.one;

            DebrisInfoParent.GetComponent<UIGrid>().Reposition();
			// Setting Compound on the row redraws it at once through its setter.
			go.GetComponent<EquipCompoundItemCtrl>().Compound = lstCompound[i];
           
			if((i+1)%8 == 0)
			{
				yield return 0;
			}
        }
    }

	/// <summary>
	/// Unlike the card-debris sort, no id is skipped, so every table key gets a row. Entries with
	/// owned &gt;= needed come first, then partly owned ones, each by owned count from high to low,
	/// then unowned ones by id from low to high.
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
			// Each table value is the needed count itself, and each reply value is the owned count
			// itself, not nested dictionaries as in debris.json.
			int needNum = int.Parse(item.Value.ToString());
			nowNum = 0;
			isOwn = true;
			if(dicRst != null && dicRst.ContainsKey(key))
			{
				nowNum = int.Parse(dicRst[key].ToString());
			}
			
			CompoundData compound = new CompoundData(AwardType.EquipMentDebris, key, needNum, nowNum);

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
	/// Larger owned counts sort first; ties can come out in any order because List.Sort is not
	/// stable.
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
