/*
 * Builds one purchasable protection-time entry inside the add-protection dialog, and buys it when
 * clicked. Show creates the entry under an anchor, links it to the parent dialog controller and an
 * optional callback, then InitUI fills it from a PreventFightItemData. A click passes through
 * OnClickAddPreventFight, which asks the parent whether the extra hours would go over the limit.
 * If they would, a confirmation modal runs first; if not, ConfirmBuy runs at once. On success,
 * ConfirmBuy sends the returned protect_time to the parent's countdown and then to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One purchase option parsed from a cost_info entry. Id comes from the dictionary key, CostData
/// and PreventTime from the first two list elements, and imageName from an optional third element
/// (empty when there is none); PreventTime is in hours, since CheckPreventLimit multiplies it by
/// 3600.
/// </summary>
public class PreventFightItemData
{
    public int Id;
    public int PreventTime;
    public string CostData;
    public string imageName;
}

public class ShiliXD_AddPreventFightItemCtrl : MonoBehaviour {
    /// <summary>
    /// The value passed is the protect_time from the server response, which the countdowns then
    /// decrease by one each second.
    /// </summary>
    public delegate void OnAddPreventFight(int protectTime);
    public OnAddPreventFight onAddPreventFight;
    public GameObject PreventIcon;
    public GameObject CostAnchor;
    public UILabel PreventTimeLabel;
    public UILabel BuyBtnLabel;
    public GameObject Image;

    private ShiliXD_AddPreventFightTimeCtrl _parentCtrl;
    private PreventFightItemData _data;

    public static void Show(ShiliXD_AddPreventFightTimeCtrl parentCtrl, Transform anchorTrans, PreventFightItemData data = null, OnAddPreventFight addPreventFight = null)
    {
        GameObject goCtrl = GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliXD_AddPreventFightItem")) as GameObject;
        Transform goTrans = goCtrl.transform;

        goTrans.parent = anchorTrans;
        goTrans.localScale = Vector3.one;
        goTrans.localPosition = Vector3.zero;

        ShiliXD_AddPreventFightItemCtrl ctrl = goCtrl.GetComponent<ShiliXD_AddPreventFightItemCtrl>();
        // The parent and the callback are assigned before InitUI, so the entry is fully wired by
        // the time it can be clicked.
        ctrl._parentCtrl = parentCtrl;
        ctrl.onAddPreventFight = addPreventFight;
        Common.AddDepthOfChilds(goCtrl, 200);
        ctrl.InitUI(data);
    }

    private void InitUI(PreventFightItemData data)
    {
        _data = data;

        ShowLabelContent();

        // CostData is parsed into award entries, but only the first one is shown as the price.
        List<AwardData> awardDatas = AwardSystem.GetAwardListByTypeIdAndNum(_data.CostData);
        AwardItemUICtrl.ShowCost(awardDatas[0], CostAnchor, Vector3.zero, 200);

        // The "#" in the hour template is replaced by the option's hours. For PreventTime 8, the
        // label reads "+" followed by the template with 8 in it.
        PreventTimeLabel.text = "+" + Strings._(Strings.Hourstr).Replace("#", _data.PreventTime.ToString());

        // An image is loaded only when the cost_info list had a third element.
        if (!string.IsNullOrEmpty(_data.imageName))
        {
            TextureLoader.BeginLoad(Image, "Language/" + _data.imageName);
        }
    }
    
    private void ShowLabelContent()
    {
        BuyBtnLabel.text = Strings._(Strings.Buy);
    }

    void ConfirmBuy()
    {
        // The item Id is sent as a string. A null response does nothing, result 0 applies the new
        // time, and results 1 and 1001 show their own mini alerts; any other code is ignored.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestAddPreventFightTime, false, _data.Id.ToString(), (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            if (rst != null)
            {
                int result = int.Parse(rst["result_out"].ToString());
                if (result == 0)
                {
                    int protectTime = int.Parse(rst["protect_time"].ToString());
                    // The dialog's own countdown restarts first, then the callback lets the screen
                    // that opened the dialog restart its countdown with the same value.
                    _parentCtrl.RefreshPreventFightTime(protectTime);
                    if (onAddPreventFight != null)
                    {
                        onAddPreventFight(protectTime);
                    }
                }
                else if (result == 1)
                {
                    AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
                }
                else if (result == 1001)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
                }
            }
        });
    }

    void OnClickAddPreventFight()
    {
        // The limit in hours is read ahead of the check because the confirmation text puts it in
        // place of "#".
        int hourStrNum = _parentCtrl.GetLimitHour();

        // True when the remaining seconds plus this option's hours go past the limit. ConfirmBuy
        // is then the confirm action and cancelling does nothing.
        if (_parentCtrl.CheckPreventLimit(_data.PreventTime))
        {
            AlertManager.ShowModal(
                Strings._(Strings.BuyPreventTimeTip).Replace("#", hourStrNum.ToString()),
                ConfirmBuy,
                null,
                "Default",
                2,
                Strings._(Strings.Certain),
                Strings._(Strings.Cancel));
        }
        else
        {
            ConfirmBuy();
        }
    }
}
