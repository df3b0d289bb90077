/*
 * Builds the card-debris list inside the compound dialog. Show instantiates the prefab under the
 * given anchor, and Init loads debris.json once into a static cache shared by all instances until
 * ResetInfo clears it. Init then sends an async request with an empty payload. Its success
 * callback merges the reply with the cached table into ordered CompoundData entries, and a
 * coroutine spawns background tables and one row per entry. Each CompoundData pairs an AwardData
 * holding the owned count with maxNum, the count needed to compound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompoundData
{
	public AwardData award;
	public int maxNum;

	/// <summary>
	/// key must be an integer string or int.Parse throws. For example, key "105", need 30 and num
	/// 12 give an award with id 105 and num 12, and maxNum 30.
	/// </summary>
	public CompoundData(AwardType type, string key, int compoundNeedNum, int num = 0)
	{
		int id = int.Parse(key);
		int nowNum = num;
		int maxNum = compoundNeedNum;

		award = new AwardData(type, nowNum, id);
		this.maxNum = maxNum;
	}
}

public class CardDebrisCompoundCtrl : MonoBehaviour 
{
	/// <summary>
	/// Loaded only when null at Init; ResetInfo makes the next Init read the file again.
	/// </summary>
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
	
	public static void ResetInfo()
	{
		debrisDataOfJson = null;
	}

	public static CardDebrisCompoundCtrl Show(Transform anchor, CompoundDialogCtrl parentCtrl)
	{
		GameObject GO = Instantiate(Resources.Load("ScenePrefabs/Compound/CardDebrisCompound")) as GameObject;
		Transform tran = GO.transform;
		tran.parent = anchor;
		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		CardDebrisCompoundCtrl ctrl = GO.GetComponent<CardDebrisCompoundCtrl>();
		ctrl.Init(parentCtrl);
		return ctrl;
	}
	
	private void Init(CompoundDialogCtrl parentCtrl)
	{
		_parentCtrl = parentCtrl;
		if(debrisDataOfJson == null)
		{
			debrisDataOfJson = DataService.GetData("debris.json") as Dictionary<string, object>;
		}

		GetPlayDebris();
	}

	private void GetPlayDebris()
	{

		Dictionary<string, object> postData = new Dictionary<string, object>();
		DataHelper dataHelper = DataHelper.GetInstance();
		dataHelper.SendDataAsync((ushort)2, (ushort)213, 
		                         postData, false, GetPlayerDebrisSuccess, null);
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
		// Entries divided by the grid's maxPerLine, rounded up, so 7 entries at 2 per line make 4
		// background table items.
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
			
			// The grid is repositioned after every added row, so rows built so far are laid out
			// before each frame pause.
			DebrisInfoParent.GetComponent<UIGrid>().Reposition();
			go.GetComponent<DebrisDialogCtrl>().Compound = lstCompound[i];
            //为了优化加载速度而已
			if((i+1)%8 == 0)
            {
                // Pauses one frame after every eighth row, so 20 rows are spread over three
                // frames.
                yield return 0;
            }
        }
	}

	/// <summary>
	/// Every key in the cached table becomes an entry. The need comes from the table's
	/// "debris_num", and the owned count from the reply's "debris_num" for that key, or 0 when the
	/// key is missing or the reply is null. Entries are grouped as enough, some and none. For
	/// example, with need 10 and owned counts A 12, B 3, C 0 and D 15, the order is D, A, B, C.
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
			
			if(compound.award.id == DataDef.kMaterialDebrisID)
			{
				continue;
			}
			
			// An entry that needs 0 with 0 owned also lands in this group, since 0 >= 0.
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
	/// Sorts by owned count, highest first. List.Sort is not stable, so entries with equal counts
	/// can come out in any order.
	/// </summary>
	private int SortByNowCount(CompoundData a, CompoundData b)
	{
		return a.award.num > b.award.num ? -1 : a.award.num < b.award.num ? 1 : 0;
	}
	
	/// <summary>
	/// Sorts by id, lowest first, for entries with nothing owned.
	/// </summary>
	private int SortByID(CompoundData a, CompoundData b)
	{
		return a.award.id > b.award.id ? 1 : a.award.id < b.award.id ? -1 : 0;
	}
}
