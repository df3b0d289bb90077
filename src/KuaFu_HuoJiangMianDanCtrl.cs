/*
 * Opens the winners list dialog and fills its grid with one row per winning ticket. show keeps the
 * dialog frame so OnClickClose can destroy it. init builds each row from the same index of the
 * three lists, then asks the grid to reposition.
 */
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_HuoJiangMianDanCtrl : MonoBehaviour
{
    public UIGrid grid;
    public GameObject title;
    CommonDialogFrameCtrl _frameCtrl;
    void Start()
    {

    }
    void Update()
    {

    }

    public static void show(List<KF_CaiQuanData> ZhongJiangCaiPiaoList, List<AwardData> zhongJiangAwardList, List<KuaFuFaceData> zhongJiangFaceList)
    {
        CommonDialogFrameCtrl cdCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KuaFu_HuoJiangMingDan", 1, 200);
        KuaFu_HuoJiangMianDanCtrl ctrl = cdCtrl.GetComponentInChildren<KuaFu_HuoJiangMianDanCtrl>();
        ctrl._frameCtrl = cdCtrl;
        ctrl.init(ZhongJiangCaiPiaoList, zhongJiangAwardList, zhongJiangFaceList);
    }

    public void init(List<KF_CaiQuanData> ZhongJiangCaiPiaoList, List<AwardData> zhongJiangAwardList, List<KuaFuFaceData> zhongJiangFaceList)
    {
        TextureLoader.BeginLoad(title, "Language/kf_txt_hjmd.png");

        // The ticket list sets the row count, so the award and face lists need at least as many
        // entries.
        for (int i = 0; i < ZhongJiangCaiPiaoList.Count; i++)
        {
            KuaFu_HJMDItemData data = new KuaFu_HJMDItemData();
            data.award = zhongJiangAwardList[i];
            data.luckNum = ZhongJiangCaiPiaoList[i];
            data.faceData = zhongJiangFaceList[i];

            KuaFu_HuoJiangMianDanItemCtrl.show(grid.transform, data);
        }
        grid.repositionNow = true;
    }

    public void OnClickClose()
    {
        // Does nothing when no frame was stored, as happens when init is called directly.
        if (this._frameCtrl)
        {
            _frameCtrl.DestoryDialog();
        }
    }
}
