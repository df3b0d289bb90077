/*
 * Drives the endless-defense entry screen, showing today's best, the reset counts and one of two
 * main buttons chosen from the server state passed to setData. Clicking begin either opens the
 * card setup scene or, when the free resets are used up, asks the server to buy a reset with
 * yuanbao. The free-reset button asks for a free reset instead. Both replies rewrite the cached
 * EndlessDefenseData, redraw through setData and set EndLessSetCardPanelCtrl.isFirst.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Server state for the entry screen; player_state picks the button layout in setData, and buyCount
/// fills the @ in the reset tip.
/// </summary>
public class EndlessDefenseData
{
    public int battled_count;// 今日最佳
    public int has_count;//拥有的重置次数
    public int player_state;//　状态
    public int buyCount;
    public List<AwardData> buyCost;
}
public class defenseController : MonoBehaviour {

    public UITexture backGround;
    public GameObject beginDefenseBtn;
    public GameObject freeReSetBtn;
    public GameObject todayRankBtn;

    public UILabel defenseNumLable;
    public UILabel beginDefenseBtnLable;
    public UILabel freeReSetBtnLable;
    public UILabel todayRankBtnLable;
    public UISprite begindefenseBg;
    public UISprite hover;
    public UILabel tipCountLabel;
    public GameObject buyCountCostAnchor;

    /// <summary>
    /// When false, the begin button buys a reset instead of opening the setup scene.
    /// </summary>
    private bool CanEnterSetPanel = true;

    private EndlessDefenseData _data = new EndlessDefenseData();
    void Awake()
    {
        string backGroundPath = "OtherTextures/battle_endless_picture.jpg";
        TextureLoader.BeginLoad(backGround.gameObject, backGroundPath);

        todayRankBtnLable.text = Strings._(Strings.TodayRank, true);
        beginDefenseBtnLable.text = Strings._(Strings.BeginDefense, true);
        freeReSetBtnLable.text = Strings._(Strings.FreeReSet, true);
    }

    /// <summary>
    /// With canClk false the begin button is shown for buying. With canClk true the free-reset
    /// button is shown when isFreeReset is set, and the begin button otherwise.
    /// </summary>
    private void setMainBtnState(bool canClk, bool isFreeReset)
    {
        this.CanEnterSetPanel = canClk;
        if (canClk == false)
        {
            beginDefenseBtn.SetActive(true);
            freeReSetBtn.SetActive(false);
        }
        else
        {
            freeReSetBtn.SetActive(isFreeReset);
            beginDefenseBtn.SetActive(!isFreeReset);
        }
    }
    

    public void setData(EndlessDefenseData data)
    {
        this._data = data;
        defenseNumLable.text = Strings._(Strings.TodayBestDefenseNum, true).Replace("#", "[FFF592]" + this._data.battled_count + "[-]");
        tipCountLabel.text = Strings._(Strings.EndlessNewResetCountTip, true).Replace("#", data.has_count.ToString()).Replace("@", data.buyCount.ToString());
        // Any cost icon from the last call is cleared; only state 3 with no resets left draws a
        // new one.
        Common.ClearAllOldContents(buyCountCostAnchor.transform, false);
        switch (_data.player_state)
        {
            // States 0 to 2 all show the begin button, and only state 0 marks the next setup as
            // first. Any other value leaves the buttons and isFirst unchanged.
            case 0:
                EndLessSetCardPanelCtrl.isFirst = true;
                this.setMainBtnState(true, false);
                beginDefenseBtnLable.text = Strings._(Strings.BeginDefense, true);
                break;
            case 1:
                EndLessSetCardPanelCtrl.isFirst = false;
                this.setMainBtnState(true, false);
                beginDefenseBtnLable.text = Strings._(Strings.BeginDefense, true);
                break;
            case 2:
                EndLessSetCardPanelCtrl.isFirst = false;
                this.setMainBtnState(true, false);
                beginDefenseBtnLable.text = Strings._(Strings.BeginDefense, true);
                break;
            // State 3 offers a free reset if has_count is above zero. Otherwise the begin button
            // becomes the paid reset and its cost is shown.
            case 3:
                EndLessSetCardPanelCtrl.isFirst = false;
                if (_data.has_count > 0)
                {
                    this.setMainBtnState(true, true);
                }
                else
                {
                    this.setMainBtnState(false, false);
                    beginDefenseBtnLable.text = Strings._(Strings.YuanBaoReSet, true);
                    showBuyCost(data.buyCost);
                }
                break;
        }
    }

    private void showBuyCost(List<AwardData> cost)
    {
        if (cost != null && cost.Count > 0)
        {
            // 只有一种
            AwardItemUICtrl.ShowCost(cost[0], buyCountCostAnchor, Vector3.zero, 50, 1.0f);
        }
    }

    void OnClkBeginDefenseBtn()
    {
        if (CanEnterSetPanel == false)
        {
            // 使用元宝回复重置次数
            string json = string.Empty;
            // Success (0) copies the new counts from battleinfo, with vip_count going to buyCount,
            // and redraws. isFirst is set to true after setData, overriding what the state switch
            // chose. Codes 1 and 1001 show a message, and any other code does nothing.
            DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessNewResetBuyYuanBao, false, json,
                        delegate(ushort m, ushort s, Dictionary<string, object> rst)
                        {
                            int result_out = int.Parse(rst["result_out"].ToString());
                            if (result_out == 0)
                            {
                                // success;
                                Dictionary<string, object> BattleInfo = rst["battleinfo"] as Dictionary<string, object>;
                                _data.battled_count = int.Parse(BattleInfo["battled_count"].ToString());
                                _data.has_count = int.Parse(BattleInfo["has_count"].ToString());
                                _data.player_state = int.Parse(BattleInfo["player_state"].ToString());
                                _data.buyCount = int.Parse(BattleInfo["vip_count"].ToString());
                                _data.buyCost = AwardSystem.PreviewAwardsByNetRst(BattleInfo, false, "buycost");
                                setData(_data);
                                EndLessSetCardPanelCtrl.isFirst = true;
                            }
                            else
                            {
                                if (result_out == 1)
                                {
                                    // 不足.
                                    AlertManager.ShowMini(Strings._(Strings.ResourceLess, true));
                                }
                                else if (result_out == 1001)
                                {
                                    // 没次数
                                    AlertManager.ShowMini(Strings._(Strings.EndlessNewResetTipNoCount, true));
                                }
                            }

                        },
                        null,
                        true
                    );
        }
        else
        {
            App.Forward(Scenes.EndLessSetCard);
        }
    }
    void OnClkFreeReSet()
    {
        string json = string.Empty;
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessFreeReset, false, json,
                    delegate(ushort m, ushort s, Dictionary<string, object> rst)
                    {
                        // Unlike the paid reset, 1 is the code that applies a reset here: one
                        // count is used locally and the state returns to 0 before redrawing.
                        int result_out = int.Parse(rst["result_out"].ToString());
                        if (result_out == 0)
                        {
                            //重置失败
                        }
                        else if (result_out == 1)
                        {
                            this._data.has_count -= 1;
                            this._data.player_state = 0;
                            setData(this._data);

                            EndLessSetCardPanelCtrl.isFirst = true;
                        }

                    },
                    null,
                    true
                );
    }



    void OnClkTodayRank()
    {
        App.Forward(Scenes.EndLessTodayRank);
    }

    void OnClkHelp()
    {
        HelpCtrl.GetInstance(false, "", 12, 1.0f, true, "", 0f, 0f);
    }

}
