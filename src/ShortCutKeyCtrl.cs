/*
 * Opens the shortcut-key dialog inside a common frame and adds one row per shortcut entry whose
 * system passes the level-open check. The dialog closes through the stored frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortCutKeyCtrl : MonoBehaviour
{
    CommonDialogFrameCtrl _frameCtrl;
    public UIGrid itemAnchorGrid;
    public UILabel title;
    #region unity functions
    void Start()
    {
        title.text = Strings._(Strings.ShortCutKey);
    }

    void Update()
    {
       
    }
    #endregion

    public static void Show()
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/main/ShortcutKey", 0.5f, 200, true, 0, 0, 0.8f);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin, 0.3f);
        var ctrl = frameCtrl.GetComponentInChildren<ShortCutKeyCtrl>();
        List<PCShortcutItemData> datas = PCShortcutItemCtrl.getDatas();
        // The frame is stored here because DestoryDialog closes the dialog through it.
        ctrl._frameCtrl = frameCtrl;
        ctrl.initUI(datas);
    }

    void initUI(List<PCShortcutItemData> _datas)
    {
        UIGrid grid = itemAnchorGrid.GetComponent<UIGrid>();
        Transform anchorTran = this.itemAnchorGrid.transform;
        for (int i = 0; i < _datas.Count; i++)
        {
            // Rows are created only for entries that pass needOpenByLv. Reposition runs once,
            // after all rows are added, so the grid lays them out together.
            if (LevelOpenSystem.needOpenByLv(_datas[i].sysId, false, null, false))
                PCShortcutItemCtrl.Show(this.itemAnchorGrid.transform, _datas[i], 200);
        }
        grid.Reposition();
    }

    public void DestoryDialog()
    {
        _frameCtrl.OnClickClose();
    }
}
