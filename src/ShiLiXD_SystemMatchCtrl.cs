/*
 * Requests a server match against one enemy faction and lets the player re-roll it or attack it.
 * Show opens the dialog and sets the apply type to 0 for the first request; the change button sets
 * it to 1 and requests again. Each reply rebuilds the enemy card on success, refreshes the attack
 * token count and cost icons, and maps error codes to short alerts. Attacking first checks card
 * setup and the protection end time, then confirms with the server and forwards to member
 * selection with the reply stored in the session.
 */
#region Usings

using System;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class ShiLiXD_SystemMatchCtrl : MonoBehaviour
{
    public Transform AnchorTrans;
    public Transform CostlyAnchor;
    public UILabel ChangeBtnLabel;
    public UILabel TaofaBtnLabel;
    public UILabel TaofaLingTip;
    public UILabel TaofaLingCount;

    /// <summary>
    /// Null until a successful match reply arrives; OnClickTaoFaBtn does nothing while it is null.
    /// </summary>
    private TaoFaShiLiData _curTaoFaShiLiData;
    private CommonDialogFrameCtrl _frameCtrl;
    private int _addDepth;

    /// <summary>
    /// Passed to the enemy card and sent as the third field of the confirm request.
    /// </summary>
    private int _systemMatch;
    /// <summary>
    /// Sent as the request parameter: 0 for the opening match and 1 after the change button is
    /// pressed.
    /// </summary>
    private int _sysApplyType;
    private int _taofalingCount;
    private int _maxTaofalingCount;
    /// <summary>
    /// Protection end time handed in by Show; a positive remaining time makes the attack button ask
    /// for confirmation first.
    /// </summary>
    private int _protectEndTime;
    private ShiliXD_ChuZhengCtrl _parentCtrl;

    #region Init

    /// <summary>
    /// _sysApplyType is reset to 0 so that the first request made by InitUI is the opening match.
    /// </summary>
    public static void Show(ShiliXD_ChuZhengCtrl parentCtrl, int protectEndTime = 0)
    {
        var frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiXD_SystemMatch", 1f, 200);
        var ctrl = frameCtrl.GetComponentInChildren<ShiLiXD_SystemMatchCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl._addDepth = 200;
        ctrl._sysApplyType = 0;
        ctrl._protectEndTime = protectEndTime;
        ctrl.InitUI(parentCtrl);
    }

    private void InitUI(ShiliXD_ChuZhengCtrl parentCtrl)
    {
        ShowLabelContent();
        RefreshUI();
        _parentCtrl = parentCtrl;
    }

    void ShowLabelContent()
    {
        ChangeBtnLabel.text = Strings._(Strings.ChangeBtnStr, true);
        TaofaLingTip.text = Strings._(Strings.ShiLiTaofaTip3, true);
        TaofaBtnLabel.text = Strings._(Strings.TaofaBtnStr, true);
    }

    void RefreshUI()
    {
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestSystemMatch, false, _sysApplyType.ToString(), (m, s, rst) =>
        {
            if (rst != null)
            {
                if (rst != null)
                {
                    // result_out 0 means a match was found. Codes 1, 1001 and 1002 show their
                    // alerts and keep the previous card, since the anchor is only cleared on
                    // success.
                    var resultInAndResultOut = int.Parse(rst["result_out"].ToString());
                    if (resultInAndResultOut == 0)
                    {
                        // The old card is removed before the new one is built so that only one
                        // enemy card sits under AnchorTrans.
                        Common.ClearAllOldContents(AnchorTrans, false);
                        _curTaoFaShiLiData = null;
                        _curTaoFaShiLiData = new TaoFaShiLiData();
                        _curTaoFaShiLiData.EnemyId = int.Parse(rst["enemyId"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData = new ShiLiData();
                        _curTaoFaShiLiData.ShiLiDetailData.Id = int.Parse(rst["shili_id"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.Name = rst["shili_name"].ToString();
                        _curTaoFaShiLiData.ShiLiDetailData.Flag_img = rst["flag_img"].ToString();
                        _curTaoFaShiLiData.ShiLiDetailData.Player_id = int.Parse(rst["junzhu_id"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.Player_level = int.Parse(rst["level"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.Nick_name = rst["nick_name"].ToString();
                        _curTaoFaShiLiData.ShiLiDetailData.Groups_level = int.Parse(rst["groups_level"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.Notice = rst["notice"].ToString();
                        _curTaoFaShiLiData.ShiLiDetailData.Players_now = int.Parse(rst["players_now"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.Players_max = int.Parse(rst["players_max"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.FightPower = int.Parse(rst["fight_capacity"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.People = int.Parse(rst["populace"].ToString());
                        _curTaoFaShiLiData.ShiLiDetailData.lastTaoFaInfo = string.Empty;

                        ShowTaoFaInfo();
                    }
                    else if (resultInAndResultOut == 1)
                    {
                        AlertManager.ShowMini(Strings._(Strings.MoreGoldRequired, true));
                    }
                    else if (resultInAndResultOut == 1001)
                    {
                        AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi, true));
                    }
                    else if (resultInAndResultOut == 1002)
                    {
                        AlertManager.ShowMini(Strings._(Strings.NoneMatchedShili, true));
                    }

                    // This part runs for every non-null reply whatever result_out is, so the token
                    // count and cost refresh even when the match fails.
                    Common.ClearAllOldContents(CostlyAnchor, false);
                    _taofalingCount = int.Parse(rst["TaofaCountNow"].ToString());
                    _maxTaofalingCount = int.Parse(rst["TaofaCountMax"].ToString());
                    TaofaLingCount.text = _taofalingCount + "/" + _maxTaofalingCount;
                    // cost_yl is expanded into award entries, and each entry is shown as a cost
                    // icon under the cleared CostlyAnchor.
                    var costStr = rst["cost_yl"].ToString();

                    var prevAwards = AwardSystem.GetAwardListByTypeIdAndNum(costStr);
                    for (var i = 0; i < prevAwards.Count; i++)
                    {
                        AwardItemUICtrl.ShowCost(prevAwards[i], CostlyAnchor.gameObject, Vector3.zero, _addDepth);
                    }
                }
                else
                {
                    AlertManager.ShowMini(Strings._(Strings.OperateFailed, true));
                }
            }
        });
    }

    void ShowTaoFaInfo()
    {
        var item = ShiLiXD_TaoFaItemCtrl.Show(_frameCtrl, AnchorTrans, _addDepth, false);
        item.SetShiLiItem(_curTaoFaShiLiData, _systemMatch);
    }

    void ConfirmTaofa()
    {
        // Comma-joined faction id, enemy id and match value; for example, faction 12 and enemy 345
        // with match value 0 give "12,345,0".
        string param = _curTaoFaShiLiData.ShiLiDetailData.Id.ToString() + "," + _curTaoFaShiLiData.EnemyId.ToString() + "," + _systemMatch;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ConfirmTaoFaShiLi, false, param, (m, s, rst) =>
        {
            // Codes not listed here show no alert.
            var resultInAndResultOut = int.Parse(rst["result_out"].ToString());
            if (resultInAndResultOut == 0)
            {
                // The reply is left in the session for the member selection scene, and
                // IsTaofaBattle is set to false before forwarding.
                App.Session["shiliXD_taoFaData"] = rst;
                App.Session["IsTaofaBattle"] = false;
                App.Forward(Scenes.ChooseTaoFaMember);
            }
            else if (resultInAndResultOut == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi, true));
            }
            else if (resultInAndResultOut == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.OperateFailed, true));
            }
            else if (resultInAndResultOut == 1003)
            {
                AlertManager.ShowMini(Strings._(Strings.EnemyShiLiNone, true));
            }
            else if (resultInAndResultOut == 1004)
            {
                AlertManager.ShowMini(Strings._(Strings.NoneTaofaMemberInShili, true));
            }
            else if (resultInAndResultOut == 1005)
            {
                AlertManager.ShowMini(Strings._(Strings.NoneTaofaLing, true));
            }
        });
    }

    /// <summary>
    /// Used as the tip box's cancel callback; declining closes the whole match dialog.
    /// </summary>
    void CancelTaofa()
    {
        _frameCtrl.DestoryDialog();
    }

    #endregion

    #region Button Click

    void OnClickReturnBtn()
    {
        if (_frameCtrl)
        {
            _frameCtrl.OnClickClose();
        }
    }

    /// <summary>
    /// Re-rolls the match: this request and any later ones carry apply type 1.
    /// </summary>
    void OnClickChangeBtn()
    {
        _sysApplyType = 1;
        RefreshUI();
    }

    /// <summary>
    /// Checks run in order: every main group must have a card, a match must be loaded, and then
    /// remaining protection time decides between the confirmation box and a direct confirm.
    /// </summary>
    void OnClickTaoFaBtn()
    {
        if (!ShiLiCardSystem.inst.IsAllMainGroupHasCard())
        {
            AlertManager.ShowMini(Strings._(Strings.NoAllGroupHasCard, true));
            return;
        }

        if (_curTaoFaShiLiData == null)
        {
            return;
        }

        var remainTime = TimeSystem.GetInstance().RemainTime(_protectEndTime);
        if (remainTime > 0)
        {
            ShiLiXD_TaoFaTipBoxCtrl.Show(remainTime, ConfirmTaofa, CancelTaofa);
        }
        else
        {
            ConfirmTaofa();
        }
    }

    /// <summary>
    /// Same purchase flow as the history dialog: the bought count is added locally and pushed to
    /// the parent controller.
    /// </summary>
    private void OnClickAddTaoFaLing()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.ShiLiTaoFaLing, (data, rst) =>
        {
            _taofalingCount += data.getCountVale;
            TaofaLingCount.text = _taofalingCount + "/" + _maxTaofalingCount;
            _parentCtrl.RefreshTaofaLingCount(_taofalingCount);
        }, null, false, Strings._(Strings.DuiHuan, true));
    }

    #endregion
}
