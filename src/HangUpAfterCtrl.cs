/*
 * Shows the page for a finished idle run, where the player claims the rewards. Init is called by
 * the owning HangUpCtrl. It shows the page, builds two reward items and fills them with the copper
 * and experience totals that controller holds. Clicking the receive button sends the claim
 * request, and its callback closes the dialog frame and removes the home-scene idle marker. After
 * a successful claim, another click asks HangUpCtrl to query the server state again instead of
 * sending a second claim.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂机结束领取对话框
/// </summary>
public class HangUpAfterCtrl : BaseUICtrl
{
    public UILabel headName;
    public UILabel tipLabel;
    public UIButton btnBonus;
    public UILabel labelBonus;

    // 挂机控制器
    public HangUpCtrl manager;

    // 铜钱奖励的锚点
    public GameObject tongqianAwardAnchor;

    // 经验奖励的锚点
    public GameObject expAwardAnchor;

    // 铜钱奖励物品
    private AwardItemUICtrl tongqianAward;

    // 经验奖励物品
    private AwardItemUICtrl expAward;

    // 是否已经成功领取
    private bool _hasReceived;

    /// <summary>
    /// 初始化函数
    /// </summary>
    void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        base.Start();

        // manager is replaced by the controller that manages this one. Init and the click handlers
        // read the reward totals and the frame through it.
        manager = (HangUpCtrl)ctrlManagedMe;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 初始化奖励物品
    /// </summary>
    private void InitAward()
    {
        // Both items are created with zero amounts at their anchors. Their depth is taken from the
        // deepest child of the anchor's parent, so they draw above it. Init writes the real
        // amounts into labelNum afterwards.
        tongqianAward = AwardItemUICtrl.Show(new AwardData(AwardType.Tongqian, 0, 0), tongqianAwardAnchor, Vector3.zero,
            Common.GetMaxDepthOfChilds(tongqianAwardAnchor.transform.parent.gameObject), 1.0f,
            false, "Default").GetComponent<AwardItemUICtrl>();

        expAward = AwardItemUICtrl.Show(new AwardData(AwardType.Exp, 0, 0), expAwardAnchor, Vector3.zero,
            Common.GetMaxDepthOfChilds(expAwardAnchor.transform.parent.gameObject), 1.0f,
            false, "Default").GetComponent<AwardItemUICtrl>();
    }
    
    /// <summary>
    /// 领取奖励
    /// </summary>
    private void OnClickGetBonus()
    {
        if (_hasReceived)
        {
            // A claim already succeeded, so the state is asked for again and the matching page is
            // shown. No second claim is sent.
            manager.RequestStateAndJudgeShow();
        }
        else
        {
            RequestGetBonus();
        }
    }

    /// <summary>
    /// 请求领取奖励
    /// </summary>
    private void RequestGetBonus()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["type"] = 1;
        // The flag is raised just before this request and lowered in its callback, so it only
        // covers the claim reply.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusHangup, true, string.Empty,
            delegate(ushort msgid, ushort action, Dictionary<string, object> dicRst)
            {
                _hasReceived = true;
                manager.frameCtrl.OnClickClose();
                NetLoading.needShowAwardsDialog = false;

                // The home-scene idle marker is destroyed and the static field set to null, so
                // later checks against it see null.
                if (HomeScene.rpHangUpRp != null)
                {
                    HomeScene.rpHangUpRp.DestoryGo();
                    HomeScene.rpHangUpRp = null;
                }
            }, null, true);
    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    public void Init()
    {
        this.gameObject.SetActive(true);

        InitAward();

        labelBonus.text = Strings._(Strings.Receive);

        // This is reset on every Init, so a reopened page sends the claim again instead of only
        // re-querying the state.
        _hasReceived = false;

        tongqianAward.labelNum.text = manager.TongqianCanAward.ToString();
        expAward.labelNum.text = manager.ExpCanAward.ToString();
    }
}
