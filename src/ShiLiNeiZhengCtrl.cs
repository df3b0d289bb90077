/*
 * Runs the tab bar of a faction's internal-affairs panel: Show instantiates the prefab under an
 * anchor and hands it the parent manage controller, and each of four checkbox callbacks clears the
 * shared content anchor and opens one sub-view into it. The member-check and manage tabs start
 * hidden in Awake and are revealed by SetBtnsStatus from the player's management grade. OnClickTab
 * steps the selection through however many tabs are visible, using _curCheckIndex, which each tab
 * callback sets to its own position. A red point per tab is created or removed from the player's
 * role flags, and the opened tab's point is removed right after.
 */
using UnityEngine;

public class ShiLiNeiZhengCtrl : MonoBehaviour
{
    //界面各组件
    public Transform itemContentAnchor;
    public GameObject checkBoxBuildShiLi;
    public GameObject checkBoxShiLiMember;
    public GameObject checkBoxCheckMember;
    public GameObject checkBoxShiliManage;
    /// <summary>
    /// Indexed in the same order as the positions the tab callbacks write into _curCheckIndex: 0
    /// build, 1 member, 2 member check, 3 manage.
    /// </summary>
    public UICheckbox[] checkBoxs;
    public UILabel shiliBuildTitle;
    public UILabel shiliMemberTitle;
    public UILabel memberCheckTitle;
    public UILabel shiliManageTitle;
    public GameObject rpNzBuildAnchor;
    public GameObject rpNzMemberAnchor;
    public GameObject rpNzMemberCheckAnchor;
    public GameObject rpNzManageAnchor;

    //其他
    private RedPointDialogCtrl _rpNzBuild;
    private RedPointDialogCtrl _rpNzMember;
    private RedPointDialogCtrl _rpNzMemberCheck;
    private RedPointDialogCtrl _rpNzManage;
    /// <summary>
    /// Position of the tab last opened; OnClickTab adds one to it before wrapping it by the number
    /// of visible tabs.
    /// </summary>
    private int _curCheckIndex;
    /// <summary>
    /// Reset on every OnClickTab to 2, 3 or 4 from which optional tabs are active, so it always
    /// matches the tabs currently shown.
    /// </summary>
    private int CheckBoxCount;
    private ShiLiManageCtrl _parentCtrl;

    private void initAwake()
    {
        shiliBuildTitle.text = Strings._(Strings.ShiliBuild);
        shiliMemberTitle.text = Strings._(Strings.ShiliMember);
        memberCheckTitle.text = Strings._(Strings.MemberCheck);
        shiliManageTitle.text = Strings._(Strings.ShiliManage);
    }

    void Awake()
    {
        // Both optional tabs start hidden so that a player with no management grade sees only the
        // first two until SetBtnsStatus says otherwise.
        checkBoxCheckMember.SetActive(false);
        checkBoxShiliManage.SetActive(false);
        initAwake();
    }

	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    /// <summary>
    /// tab菜单栏点击
    /// </summary>
    public void OnClickTab()
    {
        // The three branches cover both shown, only member check shown, and neither shown; with
        // only the manage tab shown no branch runs and the selection does not move, a state
        // SetBtnsStatus never produces.
        if (checkBoxCheckMember.activeSelf && checkBoxShiliManage.activeSelf)
        {
            CheckBoxCount = 4;
            // Pre-increment then wrap: with three tabs and _curCheckIndex 2 this checks
            // checkBoxs[3 % 3], the first tab; the matching option callback, when it fires, then
            // writes that tab's own position back.
            checkBoxs[++_curCheckIndex % CheckBoxCount].isChecked = true;
        }
        else if (checkBoxCheckMember.activeSelf && !checkBoxShiliManage.activeSelf)
        {
            CheckBoxCount = 3;
            checkBoxs[++_curCheckIndex % CheckBoxCount].isChecked = true;
        }
        else if (!checkBoxCheckMember.activeSelf && !checkBoxShiliManage.activeSelf)
        {
            CheckBoxCount = 2;
            checkBoxs[++_curCheckIndex % CheckBoxCount].isChecked = true;
        }
    }

    /// <summary>
    /// Loads the prefab from Resources, parents it under the anchor with unit scale and zero
    /// offset, then passes the parent controller in; SetBtnsStatus relies on that controller being
    /// set.
    /// </summary>
    public static void Show(Transform anchor, ShiLiManageCtrl parentCtrl)
    {
        var go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiNeiZheng")) as GameObject;
        var tran = go.transform;
        tran.parent = anchor;
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;
        var ctrl = go.GetComponent<ShiLiNeiZhengCtrl>();
        ctrl.initUI(parentCtrl);
    }

    private void initUI(ShiLiManageCtrl parentCtrl)
    {
        _parentCtrl = parentCtrl;
    }

    public void SetBtnsStatus(int manageJobGrade)
    {
        // The parent's shop button state is refreshed first, on every call, whatever grade
        // follows.
        _parentCtrl.SetBtnShopStatus();

        // Grade 0 shows only the two base tabs, 1 shows all four, 2 adds member check only; any
        // other value leaves the tabs as they already were.
        if (manageJobGrade == 0)
        {
            checkBoxCheckMember.SetActive(false);
            checkBoxShiliManage.SetActive(false);
        }
        else if (manageJobGrade == 1)
        {
            checkBoxCheckMember.SetActive(true);
            checkBoxShiliManage.SetActive(true);
        }
        else if (manageJobGrade == 2)
        {
            checkBoxCheckMember.SetActive(true);
            checkBoxShiliManage.SetActive(false);
        }
    }

    public void RefreshRedpoints()
    {
        var own = RoleData.Own();
        // The build tab collects three role flags, so its point shows when any one of sign-in,
        // sign-in awards or the cash flag equals "1".
        showRedpoint(own.sParamShiliSign == "1" || own.sParamShiliSignAwards == "1" || own.sParamShiliXianjin == "1", rpNzBuildAnchor, ref _rpNzBuild);
        showRedpoint(own.sParamShiliMember == "1", rpNzMemberAnchor, ref _rpNzMember);
        showRedpoint(own.sParamShiliMemberCheck == "1", rpNzMemberCheckAnchor, ref _rpNzMemberCheck);
        showRedpoint(own.sParamShiliManage == "1", rpNzManageAnchor, ref _rpNzManage);
    }

    /// <summary>
    /// Takes the field by ref so creating or removing the point updates the controller's own
    /// reference; creating only when it is null keeps one point per tab across repeated refreshes.
    /// </summary>
    private void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        if (isShow)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, layerTag: "3DUI");
            }
        }
        else
        {
            if (_rp != null)
            {
                // The point is destroyed and the reference set to null together so a later refresh
                // can create a fresh one.
                _rp.DestoryGo();
                _rp = null;
            }
        }
    }

    private void OnClickOptionBuildShiLi(bool isChecked)
    {
        if (isChecked)
        {
            _curCheckIndex = 0;
            // The content anchor is shared by all tabs, so the previous tab's view is cleared
            // before the new one is shown.
            Common.ClearAllOldContents(itemContentAnchor, false);
            ShiliNZBuild.Show(this, itemContentAnchor);
            // All points are recomputed first, then the point on the tab just opened is removed,
            // so only the other tabs keep theirs.
            RefreshRedpoints();
            showRedpoint(false, rpNzBuildAnchor, ref _rpNzBuild);
        }
    }

    private void OnClickOptionShiLiMember(bool isChecked)
    {
        if (isChecked)
        {
            _curCheckIndex = 1;
            Common.ClearAllOldContents(itemContentAnchor, false);
            ShiLiNZMemberCtrl.Show(this, itemContentAnchor);
            RefreshRedpoints();
            showRedpoint(false, rpNzMemberAnchor, ref _rpNzMember);
        }
    }

    private void OnClickOptionMemberCheck(bool isChecked)
    {
        if (isChecked)
        {
            _curCheckIndex = 2;
            Common.ClearAllOldContents(itemContentAnchor, false);
            ShiLiNZ_CheckMemberCtrl.Show(this, itemContentAnchor);
            RefreshRedpoints();
            showRedpoint(false, rpNzMemberCheckAnchor, ref _rpNzMemberCheck);
        }
    }

    private void OnClickOptionShiLiManage(bool isChecked)
    {
        if (isChecked)
        {
            _curCheckIndex = 3;
            Common.ClearAllOldContents(itemContentAnchor, false);
            ShiliNZ_ManageCtrl.Show(this, itemContentAnchor);
            RefreshRedpoints();
            showRedpoint(false, rpNzManageAnchor, ref _rpNzManage);
        }
    }
}
