/*
 * Faction territory panel with two toggle tabs, defence and campaign, which swap their page into
 * itemContentAnchor and each carry a red point. The campaign tab builds its page only after
 * ShiLiCardSystem accepts the card group, then keeps the campaign reply in _netRst. The defence
 * tab reads its end time from that stored reply. Red points follow RoleData flags plus the group
 * check, and are cleared when their tab is opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiXiaDiCtrl : MonoBehaviour
{
    public Transform itemContentAnchor;
    public GameObject checkBoxBuFang;
    public GameObject checkBoxChuZheng;
    public UILabel btnBuFangLabel;
    public UILabel btnChuZhengLabel;
    public GameObject rpChuZheng;
    public GameObject rpBuFang;

    /// <summary>
    /// Live red-point controls, null while hidden; showRedpoint keeps each in step with its anchor.
    /// </summary>
    private RedPointDialogCtrl _rpChuZheng;
    private RedPointDialogCtrl _rpBuFang;
    private Dictionary<string, object> _netRst;

    void Awake()
    {
        initAwake();
    }

    void Start()
    {
        RefreshRedpoints();
    }

    void Update()
    {

    }

    void initAwake()
    {
        btnBuFangLabel.text = Strings._(Strings.ShiLiBuFangTitle);
        btnChuZhengLabel.text = Strings._(Strings.ShiLiChuZhengTitle);
    }

    public static void Show(Transform anchor)
    {
        GameObject dlg = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXiaDi")) as GameObject;
        Transform tran = dlg.transform;
        tran.parent = anchor;
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;

        ShiLiXiaDiCtrl ctrl = dlg.GetComponent<ShiLiXiaDiCtrl>();
        ctrl.initUI();
    }

    void initUI()
    {

    }

    public void RefreshRedpoints()
    {
        RoleData own = RoleData.Own();
        // The campaign tab shows a point for its history flag or when the card groups report one;
        // the defence tab shows one only for its own flag.
        showRedpoint(own.sParamShiliHistory == "1" || ShiLiCardGroupEditCtrl.ShiliGroupHasRedPoint(), rpChuZheng, ref _rpChuZheng);
        showRedpoint(own.sParamShiliBuFang == "1", rpBuFang, ref _rpBuFang);
    }

    void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        // Creates a point only when none exists and destroys one only when it does, so repeated
        // calls never stack points; ref writes the new state back into the field.
        if (isShow)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 20, true, "3DUI");
            }
        }
        else
        {
            if (_rp != null)
            {
                _rp.DestoryGo();
                _rp = null;
            }
        }
    }

    void OnClickOptionBuFang(bool isChecked)
    {
        if (isChecked)
        {
            Common.ClearAllOldContents(itemContentAnchor, false);
            // _netRst is filled only by the campaign tab's request; opened first, the defence tab
            // has no end time yet (the defence page asks for its protection itself).
            int leftTime = _netRst != null ? int.Parse(_netRst["endtime"].ToString()) : 0;
            ShiliXD_BuFangCtrl.Show(this, itemContentAnchor, leftTime);
            RefreshRedpoints();
            // RefreshRedpoints can still show the point because the flag is cleared after it, so
            // the explicit hide and the flag reset keep it off from now on.
            showRedpoint(false, rpBuFang, ref _rpBuFang);
            RoleData.Own().sParamShiliBuFang = "0";
        }
    }

    void OnClickOptionChuZheng(bool isChecked)
    {
        if (isChecked)
        {
            RefreshRedpoints();
            showRedpoint(false, rpChuZheng, ref _rpChuZheng);

            // Old content is cleared and the campaign page is built only inside the callback given
            // to JudgeAndCommitGroup.
            ShiLiCardSystem.inst.JudgeAndCommitGroup(string.Empty, delegate()
            {
                Common.ClearAllOldContents(itemContentAnchor, false);
                ShiliXD_ChuZhengCtrl ctrl = ShiliXD_ChuZhengCtrl.Show(this, itemContentAnchor);

                DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiChuZhengData, false, string.Empty,
                    delegate(ushort m, ushort s, Dictionary<string, object> rst)
                    {
                        // The same reply feeds the page and is kept for the defence tab's end
                        // time.
                        ctrl.SetRstDic(rst);
                        _netRst = rst;
                    }, null, true);
            });
        }
    }
}
