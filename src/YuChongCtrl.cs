/*
 * Shows a pre-recharge activity panel: ShowYuChong instantiates it under a parent and returns the
 * component. Init, run from Start, fills the tip texts, loads two textures, and shows the player's
 * total recharge along with a returned amount of twice that, rounded up. The claim button only
 * shows a tip.
 */
using UnityEngine;

//预充活动控制类
public class YuChongCtrl : MonoBehaviour
{
    //领取按钮
    public UIButtonMessage btnYuChong;

    //已经充值多少元宝
    public UILabel firstRechargeNum;

    //返送多少元宝
    public UILabel firstRechargeAwardBackNum;

    //元宝图标贴图1
    public GameObject yuanbaoTexGo1;

    //元宝图标贴图2
    public GameObject yuanbaoTexGo2;

    public UILabel preRechargeTip1;
    public UILabel preRechargeTip2;


    // Use this for initialization
    void Start()
    {
        // The fields fill on Start, not in ShowYuChong, so they stay unset until the object's
        // first frame.
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static YuChongCtrl ShowYuChong(GameObject parent)
    {
        GameObject go = Instantiate(Resources.Load(@"ScenePrefabs/Promotion/YuChong")) as GameObject;
        Transform tran = go.transform;
        tran.parent = parent.transform;
        tran.localScale = Vector3.one;

        YuChongCtrl ins = go.GetComponent<YuChongCtrl>();
        return ins;
    }

    private void OnClickGainGift()
    {
        AlertManager.ShowMini(Strings._(Strings.GainYuChongTip));
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        preRechargeTip1.text = Strings._(Strings.preRechargeTip1);
        preRechargeTip2.text = Strings._(Strings.preRechargeTip2);
        TextureLoader.BeginLoad(yuanbaoTexGo1, @"OtherTextures/activity_picture_yb1.png");
        TextureLoader.BeginLoad(yuanbaoTexGo2, @"OtherTextures/activity_picture_yb2.png");

        firstRechargeNum.text = RoleData.Own().totalRechargeNum.ToString();
        // Example: a total recharge of 15 shows 30 as the returned amount.
        int yubao = Mathf.CeilToInt(RoleData.Own().totalRechargeNum * 2f);
        firstRechargeAwardBackNum.text = yubao.ToString();
    }
}
