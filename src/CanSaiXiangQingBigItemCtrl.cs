/*
 * Shows a scrollable list of player rows inside a prefab instance. The static show loads the
 * prefab and parents it, then init fills its grid; RefeshContent calls init again with new data.
 * Row controllers are kept in _itemCtrls and reused across calls, so a refresh only creates rows
 * when the data outgrows the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanSaiXiangQingBigItemCtrl : MonoBehaviour
{
    public UIDraggablePanel dragPanel;
    public UIGrid Grid;
    /// <summary>
    /// Pool of row controllers. Nothing in this class removes entries, so surplus rows are only
    /// hidden.
    /// </summary>
    List<kuafu_playerItemCtrl> _itemCtrls = new List<kuafu_playerItemCtrl>();
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static CanSaiXiangQingBigItemCtrl show(Transform parent, List<KF_PlayerItemData> datas, KFProGress stage)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_CanSaiXiangQingItem")) as GameObject;
        Transform goTran = go.transform;
        goTran.parent = parent;
        goTran.localPosition = Vector3.zero;
        goTran.localScale = Vector3.one;
        CanSaiXiangQingBigItemCtrl ctrl = go.GetComponent<CanSaiXiangQingBigItemCtrl>();
        ctrl.init(datas, stage);
        return ctrl;
    }
    private void init(List<KF_PlayerItemData> datas, KFProGress stage)
    {
        Transform Grid_tran = Grid.transform;
        int dataCount = datas.Count;
        int ctrlCount = _itemCtrls.Count;

        // Example: with 5 pooled rows and 3 entries, rows 0-2 are refreshed and rows 3-4 are
        // hidden. A later call with 7 entries reactivates all 5 and creates 2 more through
        // kuafu_playerItemCtrl.show.
        if (ctrlCount >= dataCount)
        {
            #region
            for (int i = 0; i < dataCount; i++)
            {
                _itemCtrls[i].gameObject.SetActive(true);
                _itemCtrls[i].InitAndRefresh(datas[i], stage);
            }

            for (int i = dataCount; i < ctrlCount; i++)
            {
                _itemCtrls[i].gameObject.SetActive(false);
            }
            #endregion
        }
        else if (ctrlCount < dataCount)
        {
            #region
            for (int i = 0; i < ctrlCount; i++)
            {
                _itemCtrls[i].gameObject.SetActive(true);
                _itemCtrls[i].InitAndRefresh(datas[i], stage);
            }
            for (int i = ctrlCount; i < dataCount; i++)
            {
                kuafu_playerItemCtrl ctrl = kuafu_playerItemCtrl.show(Grid_tran, datas[i], stage);
                _itemCtrls.Add(ctrl);
            }
            #endregion
        }
        // Lays out the grid after the rows change, then scrolls the panel back to its start.
        Grid.Reposition();
        dragPanel.ResetPosition();
    }

    public void RefeshContent(List<KF_PlayerItemData> datas, KFProGress stage)
    {
        init(datas, stage);
    }
}
