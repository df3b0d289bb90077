/*
 * Shows one recharge-gift activity panel: Show instantiates the prefab under an anchor, and init
 * fills the text, title image and one item row per data entry. A single button follows a fixed
 * state order: outside the activity time, not yet recharged, already claimed, then claimable.
 * refreshBtn displays that state and OnClickRecharge acts on it with the same checks. A successful
 * claim marks _data locally and redraws the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//超值豪礼控制器
public class SuperValueGiftCtrl : MonoBehaviour
{
    //活动标题图片
    public GameObject titleImg;

    //描述文字
    public UILabel desc;

    //列表锚点
    public UIGrid itemAnchor;

    public GameObject btnbgGray;
    public UILabel btnLabel;

    private ActivityItemData _titleData;
    private SuperValueGiftCommonData _data;

    void Start()
    {
    }

    void Update()
    {
    }

    public static void Show(ActivityItemData titleData, SuperValueGiftCommonData commonData, Transform anchor, List<SuperValueGiftItemData> datas)
    {
        // The panel is placed at the anchor's origin with unit scale. init runs right after, and
        // every handler reads the _titleData and _data it stores.
        GameObject go = Instantiate(Resources.Load(@"ScenePrefabs/Promotion/DynamicActivity/SuperValueGift")) as GameObject;
        Transform tran = go.transform;
        tran.parent = anchor;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        SuperValueGiftCtrl ins = go.GetComponent<SuperValueGiftCtrl>();
        ins.init(titleData, commonData, datas);
    }

    private void init(ActivityItemData titleData, SuperValueGiftCommonData data, List<SuperValueGiftItemData> datas)
    {
        _titleData = titleData;
        _data = data;
        desc.text = _data.desc;

        string[] subOtherParams = new string[0];
        // otherParams is ';'-separated and only its first part is used, as a texture name under
        // Language/. Empty params, or an empty first part, load no image.
        if (!string.IsNullOrEmpty(_titleData.otherParams))
        {
            subOtherParams = _titleData.otherParams.Split(';');
        }

        if (subOtherParams.Length > 0 && !string.IsNullOrEmpty(subOtherParams[0]))
        {
            TextureLoader.BeginLoad(titleImg, @"Language/" + subOtherParams[0] + ".png");
        }

        for (int i = 0; i < datas.Count; i++)
        {
            ActivitySuperValueGiftItemCtrl.Show(this, itemAnchor.transform, datas[i], _titleData);
        }

        refreshBtn();
    }

    /// <summary>
    /// The time check comes first, so an expired activity shows TimeNotOn even when the gift could
    /// be claimed.
    /// </summary>
    private void refreshBtn()
    {
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime))
        {
            btnbgGray.SetActive(true);
            btnLabel.text = Strings._(Strings.TimeNotOn);
            return;
        }

        if (!_data.hasRecharge)
        {
            btnbgGray.SetActive(false);
            btnLabel.text = Strings._(Strings.Recharge);
        }
        else
        {
            if (_data.hasGetAward)
            {
                btnbgGray.SetActive(true);
                btnLabel.text = Strings._(Strings.HasReceive);
            }
            else
            {
                btnbgGray.SetActive(false);
                btnLabel.text = Strings._(Strings.Receive);
            }
        }
    }

    private void OnClickRecharge()
    {
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime))
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
            return;
        }

        if (!_data.hasRecharge)
        {
            // Without a recharge, the button sends the player to the recharge shop tab instead of
            // claiming.
            Init.GotoShopWithTag(Init.ShopTag.Recharge);
        }
        else
        {
            if (_data.hasGetAward)
            {
                AlertManager.ShowMini(Strings._(Strings.GainAlready));
            }
            else
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("activity_id", _titleData.id);
                param.Add("param", "0");
                // The flag is raised before the send and lowered in the reply, so it brackets only
                // this claim request.
                NetLoading.needShowAwardsDialog = true;
                DataHelper.GetInstance().SendDataAsync(2, 241, param, true, (m, s, rst) =>
                {
                    NetLoading.needShowAwardsDialog = false;
                    int resultMsg = int.Parse(rst["resultMsg"].ToString());
                    // A result of 0 sets hasGetAward locally, so the button turns to the claimed
                    // state without a reload. Any other code shows Err followed by the number, and
                    // the button is redrawn either way.
                    if (resultMsg == 0)
                    {
                        //成功，优惠活动中的领取
                        _data.hasGetAward = true;
                    }
                    else
                    {
                        AlertManager.ShowMini(Strings._(Strings.Err) + resultMsg);
                    }
                    refreshBtn();
                }
                , null);
            }
        }
    }

    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 0, 1f, true, _data.helpdesc, 0, 0);
    }
}
