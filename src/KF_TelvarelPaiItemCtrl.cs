/*
 * Builds and updates one row of the bid ranking. Show instantiates the row prefab under an anchor,
 * names it by rank and fills it through init, which creates a face widget and a cost widget.
 * refresh later reuses those two widgets for new data, so init must have run first.
 */
using UnityEngine;

public class KF_TelvarelPaiItemCtrl : MonoBehaviour
{

    public UILabel rankLabel;
    public GameObject faceAnchor;
    public GameObject hasCostAnchor;
    private KuaFuFaceCtrl _faceCtrl;
    private AwardItemUICtrl _awardCtrl;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Parents the row under anchor with zero position and unit scale, then raises its child depths
    /// by addDepth. The name pads the rank to four digits, so rank 7 gives item0007 and the names
    /// sort in rank order.
    /// </summary>
    public static GameObject Show(Transform anchor, KFJPaiRankItemData data,int addDepth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KF_TelvarelPaiItem")) as GameObject;
        Transform self = go.transform;
        self.parent = anchor.transform;
        self.localPosition = Vector3.zero;
        self.localScale = Vector3.one;
        go.name = "item" + data.currRank.ToString("#0000");


        Common.AddDepthOfChilds(go, addDepth);
        KF_TelvarelPaiItemCtrl ctrl = go.GetComponent<KF_TelvarelPaiItemCtrl>();
        ctrl.init(data);
        return go;
    }
    private void init(KFJPaiRankItemData data)
    {
        rankLabel.text = data.currRank.ToString();
        GameObject go = KuaFuFaceCtrl.Show(faceAnchor, 1f, 210, data.faceData,"Default",true,null);
        _faceCtrl = go.GetComponent<KuaFuFaceCtrl>();

        // The bid is drawn as a TypeCost award at 0.8 scale, and the controller is kept for
        // refresh.
        GameObject ago = AwardItemUICtrl.Show(data.hasCost, hasCostAnchor, Vector3.zero, 200, 0.8f, true,"Default",AwardItemType.TypeCost,false);
        _awardCtrl = ago.GetComponent<AwardItemUICtrl>();
        
    }
    /// <summary>
    /// Rewrites the rank, face and cost in place instead of creating new widgets.
    /// </summary>
    public void refresh(KFJPaiRankItemData data)
    {
        rankLabel.text = data.currRank.ToString();
        _faceCtrl.refresh(data.faceData);
       _awardCtrl.RefreshAwardItemByData(data.hasCost);
    }
}
