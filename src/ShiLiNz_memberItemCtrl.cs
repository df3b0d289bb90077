/*
 * Drives one row of the faction member list: Show instantiates the row prefab, names it by a
 * zero-padded index and initUI fills its labels from a ShiLiMemBerInfo plus shared data holding
 * the viewing player's own grade. The kick-out button's state is derived from both in
 * setBtnKickOutStatus, and OnClickKickOut opens a modal whose two answers send a kick-out request
 * of the matching type. The server's reply updates the row's own copy of the member data and
 * recomputes the button; a completed kick destroys the row and tells the parent list to re-lay its
 * grid and lower its member count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiNz_memberItemCtrl : MonoBehaviour
{
    //界面各组件
    public UILabel nickName;
    public UILabel vipLabel;
    public UILabel lvLabel;
    public UILabel totalGongXian;   //势力总贡献
    public UILabel gxDesc;
    public UISprite faceImg;
    public UILabel job;             //成员职务
    public GameObject manageJobGo;
    public UILabel manageJob;
    public Transform vipAnchor;
    public GameObject btnKickOut;   //踢人按钮
    public UILabel btnLabel;        //按钮文字    

    //其他数据
    private ShiLiMemBerInfo _currData;           //当前数据
    private ShiLiNZMemberCtrl _parentCtrl;
    private ShiliNzMemberCommonData _commonData; //共同数据
    /// <summary>
    /// One of 0 to 4 as listed on setBtnStatus; OnClickKickOut reads it to choose the modal buttons
    /// or to show only a short message.
    /// </summary>
    private int _currStatus;                    //当前状态
    /// <summary>
    /// Chosen together with the status and shown as the modal text, with "#" replaced by the
    /// member's nickname.
    /// </summary>
    private string _clickKickOutTip;

    void Start()
    {

    }

    void Update()
    {

    }

    public static void Show(ShiLiNZMemberCtrl parentCtrl, Transform parent, ShiLiMemBerInfo data, ShiliNzMemberCommonData commonData, int index)
    {
        var go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNz_memberItem")) as GameObject;
        var tran = go.transform;
        // The index is padded to four digits, so index 5 gives "memberInfo0005" and names compare
        // in index order up to 9999.
        go.name = "memberInfo" + index.ToString("#0000");
        tran.parent = parent;
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;
        var ctrl = go.GetComponent<ShiLiNz_memberItemCtrl>();
        ctrl.initUI(parentCtrl, data, commonData);
    }

    private void initUI(ShiLiNZMemberCtrl parentCtrl, ShiLiMemBerInfo data, ShiliNzMemberCommonData commonData)
    {
        _currData = data;
        _parentCtrl = parentCtrl;
        _commonData = commonData;

        // The viewing player's own row has its nickname drawn in green.
        if (RoleData.Own().PlayerID == data.playerId)
        {
            nickName.color = Color.green;
        }
        nickName.text = data.nickName;
        Common.ClearAllOldContents(vipAnchor);
        VipLvCtrl.ShowVip2(vipAnchor, 6, false, data.vip);
        lvLabel.text = "Lv." + data.playerLv;
        faceImg.spriteName = "king_hs_" + data.playerFaceId;
        job.text = data.job;
        // Only members with a management grade of 1 or more show the management post line.
        if (data.manageJobGrade >= 1)
        {
            manageJob.text = data.manageJob;
            manageJobGo.SetActive(true);
        }
        else
        {
            manageJobGo.SetActive(false);
        }
        
        // The localized templates hold placeholders: "#" takes the total, and in the second line
        // "#" takes yesterday's and "@" today's contribution.
        totalGongXian.text = Strings._(Strings.ShiLiGX).Replace("#", data.totalGongXian.ToString());
        gxDesc.text = Strings._(Strings.GXDesc).Replace("#", data.yestGongXian.ToString()).Replace("@", data.todGongXian.ToString());

        setBtnKickOutStatus();        
    }

    /// <summary>
    /// 设置踢出按钮的状态
    /// </summary>
    private void setBtnKickOutStatus()
    {
        // Grades on the listed member: 1 and above 1 are told apart, and the viewer's grade is
        // read the same way from the shared data.
        var isSelfManager = _currData.manageJobGrade == 1;
        var isGround = _currData.manageJobGrade > 1;
        var hasTouPiao = _currData.hasTouPiao;
        var isBeingKickOut = _currData.isBeingKickOut;

        var isReal = _commonData.selfManageJobGrade == 1;
        var isManager = _commonData.selfManageJobGrade > 1;

        //按钮隐藏条件:角色自己；没有操作权限或管理岗位已满的管理人员,不能操作同职务的地地方管理员
        if (!isReal && (!isManager || !_commonData.isManagerFull)
            || RoleData.Own().PlayerID == _currData.playerId
            || isManager && (isSelfManager || isGround)
            )
        {
             
            setBtnStatus(0);
            return;
        }

        // Without a vote the button offers confirm while a kick-out is already running, start vote
        // to a grade-1 viewer, and impeach vote to anyone else; after voting it shows the
        // submitted state.
        if (!hasTouPiao)    //未投过票
        {
            if (isBeingKickOut)
            {
                setBtnStatus(1);
                _clickKickOutTip = Strings._(Strings.KickOutSLMemberTip);
            }
            else if (isReal)
            {
                setBtnStatus(3);
                _clickKickOutTip = Strings._(Strings.KickOutSLMemberBegin2);
            }
            else
            {
                setBtnStatus(4);
                _clickKickOutTip = Strings._(Strings.KickOutSLMemberBegin);
            }

        }
        else
        {
            setBtnStatus(2);
            _clickKickOutTip = Strings._(Strings.KickOutSLMemberHasIn);
        }

    }

    /// <summary>
    /// 状态标示:0不显示 1确认踢出 2已提交投票 3发起投票 4弹劾投票
    /// </summary>
    /// <param name="status"></param>
    private void setBtnStatus(int status)
    {
        _currStatus = status;
        // Zero or less only hides the button; positive values index KickOutSLMemberBtnLabels, so
        // that array needs entries up to index 4.
        if (status <= 0)
        {
            btnKickOut.SetActive(false);
            return;
        }
        btnLabel.text = Strings._(Strings.KickOutSLMemberBtnLabels[status]);
    }

    private void OnClickKickOut()
    {
        //当状态2点击按钮-提示:已提交投票申请
        if (_currStatus == 2)
        {
            AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberHasIn));
            return;
        }

        string s1 = Strings._(Strings.Certain);
        string s2 = Strings._(Strings.Cancel);

        // While a kick-out is running the modal reads agree and refuse instead of confirm and
        // cancel.
        if (_currStatus == 1)
        {
            s1 = Strings._(Strings.Agree);
            s2 = Strings._(Strings.Refuse);
        }

        // The confirm button sends a vote and the type-2 cancel callback sends a refusal; both go
        // through OnKickout.
        AlertManager.ShowModal(_clickKickOutTip.Replace("#", _currData.nickName), certainKickOut, null,  type: 2, btnOkLabel: s1, btnCancelLabel: s2, fOnCancelType2: refuseKickOut);
    }

    /// <summary>
    /// 提醒：确定踢出
    /// </summary>
    private void certainKickOut()
    {
        OnKickout(KickOutPlayerType.TouPiao);
    }

    /// <summary>
    /// 提醒：我再考虑考虑
    /// </summary>
    private void refuseKickOut()
    {
        OnKickout(KickOutPlayerType.Refuse);
    }

    private void OnKickout(KickOutPlayerType type)
    {
        // The request parameter is the enum's integer value, a comma and the member's id, for
        // example that value followed by ",1234" for player 1234.
        string paramStr = ((int)type) + "," + _currData.playerId;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestKickOutMember, false, paramStr, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            // The reply must carry result_out as an integer string; a code matching none of the
            // branches below leaves the row unchanged.
            int rstParams = int.Parse(rst["result_out"].ToString());

            //投票成功
            if (rstParams == (int)KickOutMemberResult.UserVoteSucess)
            {
                // The vote counts locally at once, so the button switches to the submitted state
                // without reloading the list.
                _currData.hasTouPiao = true;
                setBtnKickOutStatus();
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberSuccess));
                return;
            }

            //成功
            if (rstParams == (int)KickOutMemberResult.Sucess)
            {
                resetStatus(true);
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMembSuccess));
                return;
            }

            //弹劾被拒绝
            if (rstParams == (int)KickOutMemberResult.BeRefused)
            {
                resetStatus(false);
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMembRefused));
                return;
            }

            //无权执行
            if (rstParams == (int)KickOutMemberResult.NoPower)
            {
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberNoPower));
                return;
            }

            //不能生才自己
            if (rstParams == (int)KickOutMemberResult.NotMyself)
            {
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberCantBeSelf));
                return;
            }

            //不能提出国王
            if (rstParams == (int)KickOutMemberResult.IsKing)
            {
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberCantBeKing));
                return;
            }

            //已经投过票
            if (rstParams == (int)KickOutMemberResult.AlreadyVote)
            {
                // A duplicate vote is handled like a fresh one: the row is marked as voted and the
                // button recomputed.
                _currData.hasTouPiao = true;
                setBtnKickOutStatus();
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberHasIn));
                return;
            }

            //限制未达到，不能发起投票
            if (rstParams == (int)KickOutMemberResult.NotReachLimit)
            {
                AlertManager.ShowMini(Strings._(Strings.KickOutSLMemberTip2));
                return;
            }
        });
    }

    private void resetStatus(bool hasBeenKickOut)
    {
        // Both flags are cleared and the button recomputed before anything else, so a refused
        // kick-out returns the row to its pre-vote state.
        _currData.isBeingKickOut = false;
        _currData.hasTouPiao = false;

        setBtnKickOutStatus();

        //如果成功踢出
        if (hasBeenKickOut)
        {
            Destroy(gameObject);
            // The parent's itemAnchor must carry a UIGrid; it is flagged to reposition so the
            // remaining rows close the gap.
            _parentCtrl.itemAnchor.GetComponent<UIGrid>().repositionNow = true;             //布局
            _parentCtrl.RefreshMemberCount(1);                                              //人口减一
            return;
        }
    }
}
