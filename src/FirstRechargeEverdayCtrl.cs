/*
 * Shows one daily-recharge activity panel and drives its claim button. RechargeEverdayData holds
 * the recharge and claimed flags, a description and rewards; the panel writes the claimed flag
 * back into it after a successful claim. Show instantiates the prefab and calls init, which fills
 * the text and reward grid, sets the button and loads a title image named by the activity's extra
 * parameters. refreshBtn is called after init and after every claim response so the button matches
 * the current flags.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared state for one daily-recharge entry; hasGetAwards is changed by the panel after a
/// successful claim, so the caller's instance reflects it.
/// </summary>
public class RechargeEverdayData
{
    public bool hasRecharge;
    public bool hasGetAwards;
    public string desc;
    public List<AwardData> awrds;

    public RechargeEverdayData(bool hasRecharge, bool hasGetAwards, string desc, List<AwardData> awards)
    {
        this.hasRecharge = hasRecharge;
        this.hasGetAwards = hasGetAwards;
        this.desc = desc;
        this.awrds = awards;
    }
}


public class FirstRechargeEverdayCtrl : MonoBehaviour
{
    public GameObject titleImg;
    public GameObject people;
    public GameObject awardAnchor;
    public GameObject btnbgGray;
    public UILabel btnLabel;
    public UILabel rechargeDec;

    private FirstRechargeModel rechargeModel;
    private ActivityItemData _titleData;
    private RechargeEverdayData _data;

    #region ntmd
    // Use this for initialization
    void Start()
    {
        TextureLoader.BeginLoad(people, "Persons/person_8.png",null,false,false, string.Empty);
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    public static FirstRechargeEverdayCtrl Show(ActivityItemData titleData,Transform anchor,RechargeEverdayData data)
    {
        GameObject ins = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/FirstRechargeEverday")) as GameObject;
        Transform tr = ins.transform;
        tr.parent = anchor;
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
        FirstRechargeEverdayCtrl ctrl = ins.GetComponent<FirstRechargeEverdayCtrl>();
        ctrl.init(titleData, data);
        return ctrl;
    }

    private void init(ActivityItemData titleData, RechargeEverdayData data)
    {
        _titleData = titleData;
        _data = data;
        rechargeDec.text = _data.desc;
        AwardItemUICtrl.ShowGrid(_data.awrds, awardAnchor, 5, 110, 85,40, 1f, true, "3DUI");
        refreshBtn();
        TextureLoader.BeginLoad(people, "Persons/person_8.png", null, false, false, string.Empty);

        // otherParams is split on semicolons and only the first part is used, as a title image
        // under "Language/", so "banner_a;x" loads "Language/banner_a.png". An empty or missing
        // value loads no title image.
        string[] otherParams = new string[0];
        if (!string.IsNullOrEmpty(_titleData.otherParams))
        {
            otherParams = _titleData.otherParams.Split(';');
        }
        if (otherParams.Length > 0 && !string.IsNullOrEmpty(otherParams[0]))
        {
            TextureLoader.BeginLoad(titleImg, "Language/" + otherParams[0] + ".png", null, false, false, string.Empty);
        }
    }

    private void OnClickBtnGet()
    {
        // Outside the activity window the click only alerts, even if the reward is unclaimed.
        if(!TimeSystem.IsTimeOn(_titleData.beginTime,_titleData.endTime))
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime,true));
            return;
        }

        if (_data.hasRecharge)
        {
            if (_data.hasGetAwards)//已经领取
            {
                AlertManager.ShowMini(Strings._(Strings.GainAlready,true));
            }
            else //未领取
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("activity_id", _titleData.id);
                dic.Add("param", "0");

                // The flag is raised before the request and cleared in the callback, which marks
                // this request's response as one that carries rewards for the loading layer.
                NetLoading.needShowAwardsDialog = true;
                //发送接口
                DataHelper.GetInstance().SendDataAsync((ushort)2,
                    (ushort)241, dic, true,
                    delegate(ushort m, ushort s, Dictionary<string, object> rst)
                    {
                        NetLoading.needShowAwardsDialog = false;
                        // resultMsg 0 means success and marks the reward claimed; any other code
                        // is appended to the error text, so 3 shows the error string followed by
                        // 3. The button is redrawn in both cases.
                        int resultMsg = int.Parse(rst["resultMsg"].ToString());
                        if (resultMsg == 0)
                        {
                            _data.hasGetAwards = true;
                        }
                        else
                        {
                            AlertManager.ShowMini(Strings._(Strings.Err,true) + resultMsg);
                        }

                        refreshBtn();
                });
            }
        }
        else //去充值
        {
            Init.GotoShopWithTag(Init.ShopTag.Recharge);
        }
    }

    private void refreshBtn()
    {
        // The time check comes first, so an expired activity shows the grayed time-not-on state
        // whatever the recharge flags are.
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime))//时间不符合
        {
            btnbgGray.SetActive(true);
            btnLabel.text = Strings._(Strings.TimeNotOn,true);
            return;
        }


        if (!_data.hasRecharge)//没充值
        {
            btnbgGray.SetActive(false);
            btnLabel.text = Strings._(Strings.GoRecharge,true);
        }
        else if (_data.hasGetAwards)//已充值 已领取
        {
            btnbgGray.SetActive(true);
            btnLabel.text = Strings._(Strings.HasReceive,true);
        }
        else//已充值 未领取
        {
            btnbgGray.SetActive(false);
            btnLabel.text = Strings._(Strings.Receive,true);
        }
    }

}
