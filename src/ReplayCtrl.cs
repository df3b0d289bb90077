/*
 * Lists saved battle replays. Start loads the records and shows a tip when there are none;
 * otherwise it builds one ReplayItem row per record under ReplayItemParent and has the grid lay
 * them out. Rows call Reposition after deleting themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BattleLogic;

public class ReplayCtrl : MonoBehaviour
{

    public GameObject ReplayItemParent;

    public UIDraggablePanel dragCtrl;
	public UILabel NoReplayTip;
	public UIGrid grid;
	GameObject _item;
	List<BattleRecord> _replayDataList;

	private void Awake()
	{
		_item = Resources.Load("ScenePrefabs/Replay/ReplayItem") as GameObject;
		NoReplayTip.text = Strings._(Strings.NoReplayTip);
	}

	// Use this for initialization
    void Start()
    {
		ShowBattleRecords();
    }

	static int SortByBattleId(BattleRecord a, BattleRecord b)
	{
		if (a.ReplayLevelModel.BattleId>b.ReplayLevelModel.BattleId)
			return 1;
		else if (a.ReplayLevelModel.BattleId<b.ReplayLevelModel.BattleId )
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Compares tmB to tmA, so newer dates come first. DateTime.Parse throws on an unparsable
	/// RecordDate.
	/// </summary>
	static int SortByRecordDate(BattleRecord a, BattleRecord b)
	{		
		DateTime tmA=DateTime.Parse(a.RecordDate);
		DateTime tmB=DateTime.Parse( b.RecordDate);
		return DateTime.Compare(tmB, tmA);	
	}

	GameObject InstantiateItemNew(GameObject item)
	{
		GameObject go =GameObject.Instantiate(item) as GameObject;
		Transform t = go.transform;
		t.parent = ReplayItemParent.transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		
		go.gameObject.SetActive(true);
		
		return go;
	}
	
	public void RefreshReplayList(int taskID = -1)
	{
		// Old rows are cleared before the new ones are built. The BattleId sort runs last, so it
		// sets the final ascending order.
		Common.ClearAllOldContents(ReplayItemParent.transform, false);
		_replayDataList.Sort(SortByRecordDate);
		_replayDataList.Sort(SortByBattleId);
		for (int i=0; i< _replayDataList.Count; i++ )
		{
			
			GameObject go = InstantiateItemNew(_item);
			// For example, BattleId 12 gives item_0012.
			go.name = "item_" + _replayDataList[i].ReplayLevelModel.BattleId.ToString("#0000");
			ReplayItemCtrl ctrl=go.gameObject.GetComponent<ReplayItemCtrl>();
			ctrl.setData(_replayDataList[i]);
			ctrl.ParentCtrl = this;
			
		}

		grid.repositionNow = true;

		taskID = -1;
	}

	public void Reposition()
	{
		grid.repositionNow = true;
	}

	void ShowBattleRecords()
	{
		_replayDataList = BattleRecord.LoadReplayData();
		// A null or empty list shows only the tip and builds no rows.
		if(_replayDataList == null|| _replayDataList.Count <=0)
		{
			NoReplayTip.gameObject.SetActive(true);
			return;
		}
		NoReplayTip.gameObject.SetActive(false);
		RefreshReplayList();
	}

}
