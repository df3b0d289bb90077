/*
 * Builds one row of the winners list: a face, the award shown as a cost, and the single winning
 * ticket, each at its own depth.
 */
using System.Collections.Generic;
using UnityEngine;


public class KuaFu_HJMDItemData
{
    public KuaFuFaceData faceData;
    public KF_CaiQuanData luckNum;
    public AwardData award;
}
public class KuaFu_HuoJiangMianDanItemCtrl : MonoBehaviour
{
    public GameObject faceAnchor;
    public UIGrid luckNumAnchor;
    public GameObject awardAnchor;

    void Start()
    {

    }
    void Update()
    {

    }

    public static void show(Transform anchor, KuaFu_HJMDItemData data)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_HuoJiangMingDanItem")) as GameObject;
        // Names the row 10000000 minus the award amount, padded to eight digits, so larger awards
        // get smaller names. For example, 500 gives 09999500 and 2000 gives 09998000, which sorts
        // first.
        go.name = (10000000 - data.award.num).ToString("00000000");
        Transform trans = go.transform;
        trans.parent = anchor;
        trans.localPosition = Vector3.one;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, 200);
        KuaFu_HuoJiangMianDanItemCtrl ctrl = go.GetComponent<KuaFu_HuoJiangMianDanItemCtrl>();
        ctrl.init(data);
    }

    void init(KuaFu_HJMDItemData data)
    {
        KuaFuFaceCtrl.Show(faceAnchor, 1, 250, data.faceData);
        AwardItemUICtrl.ShowCost(data.award, awardAnchor, Vector3.zero, 250);
        List<KF_CaiQuanData> listTemp = new List<KF_CaiQuanData>();
        listTemp.Add(data.luckNum);
        KuaFu_CaiQuanCtrl.showCaiQuan(luckNumAnchor, listTemp, 280, 0.4f, 0.6f);
    }


}
