/*
 * Runs a claim panel whose state comes from the server. ShowSendLiangCao instantiates the prefab,
 * hides both status images in InitUI, then sends request 217. When the reply arrives, it fills the
 * tip and amount labels and sets the status through RefreshStatusAndUI, which updates the status
 * images, the button and the menu red point. OnClickReceive sends request 215 only in the
 * CanReceive state, and a successful reply moves the panel to HaveReceived.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SengLiangCaoCtrl : MonoBehaviour {
    public UILabel tipTop;
    public UILabel tipDown;
    public UILabel liangCaoLabel;
    public GameObject people;
    public GameObject canReceiveGo;
    public GameObject hasReveiveGo;

    public GameObject btnReceiveBg;
    public UILabel btnReceiveLabel;
    public GameObject btnReceive;

    /// <summary>
    /// Values are cast straight from the server's numeric msg field, so declaration order matters:
    /// 0 is CanReceive, 1 HaveReceived, 2 TimeNotReach and 3 LiangcaoFull.
    /// </summary>
    private enum ReceiveStatu {
        CanReceive,
        HaveReceived,
        TimeNotReach,
        LiangcaoFull,
    }

    /// <summary>
    /// The last status applied by RefreshStatusAndUI; OnClickReceive branches on it.
    /// </summary>
    private ReceiveStatu receiveStatus;

    private ActivityScene _activityCtrl;
    private ActivityTitleItemCtrl _titleCtrl;

    // Use this for initialization
    void Start() {
        LoadTexture();
    }

    // Update is called once per frame
    void Update() {
    }

    public static SengLiangCaoCtrl ShowSendLiangCao(GameObject parent, ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/SendLiangCao")) as GameObject;
        Transform childTf = childGo.transform;
        childTf.parent = parent.transform;
        childTf.localScale = Vector3.one;

        SengLiangCaoCtrl laigncaoCtrl = childGo.GetComponent<SengLiangCaoCtrl>();
        laigncaoCtrl.InitUI(activityCtrl, titleCtrl);

        // The method returns before this reply arrives; the callback works on the new instance
        // captured in laigncaoCtrl.
        DataHelper.GetInstance().SendDataAsync(2, 217, new Dictionary<string, object>(), true,
            delegate(ushort m, ushort n, Dictionary<string, object> rst) {
                string tip = rst["activitymsg"].ToString();
                int liangcao = int.Parse(rst["addliangcao"].ToString());
                // Here msg holds a status number, unlike the receive reply, where msg is a refusal
                // text.
                ReceiveStatu receiveStatus = (ReceiveStatu)int.Parse(rst["msg"].ToString());

                laigncaoCtrl.InitTipUI(tip, liangcao);
                laigncaoCtrl.RefreshStatusAndUI(receiveStatus);
            }
        );
        return laigncaoCtrl;
    }

    private void InitUI(ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl) {
        _activityCtrl = activityCtrl;
        _titleCtrl = titleCtrl;

        tipTop.text = Strings.@_(Strings.SendLiangCaoTip);

        // Both status images stay hidden until the server reply decides which one to show.
        canReceiveGo.SetActive(false);
        hasReveiveGo.SetActive(false);
    }

    private void InitTipUI(string tip, int liangcao) {
        liangCaoLabel.text = Strings.@_(Strings.SendLiangCaoCount).Replace("#", liangcao.ToString());
        tipDown.text = tip;
    }

    /// <summary>
    /// Stores the status and redraws everything from it. The menu red point is lit for CanReceive
    /// and LiangcaoFull, so a full ration still flags the menu.
    /// </summary>
    private void RefreshStatusAndUI(ReceiveStatu receiveStatus) {
        this.receiveStatus = receiveStatus;
        bool isCanReceive = false;
        if (receiveStatus == ReceiveStatu.CanReceive) {
            isCanReceive = true;
        }

        canReceiveGo.SetActive(isCanReceive);
        // Every status other than CanReceive shows the has-received image.
        hasReveiveGo.SetActive(!isCanReceive);

        // button refresh
        RefreshBtnReceive(receiveStatus);

        // menu refresh
        _titleCtrl.SetAndRefreshRedpoint((receiveStatus == ReceiveStatu.CanReceive || receiveStatus == ReceiveStatu.LiangcaoFull));
    }

    private void RefreshBtnReceive(ReceiveStatu receiveStatus) {
        bool isCanReceive = false;
        if (receiveStatus == ReceiveStatu.CanReceive) {
            isCanReceive = true;
        }

        if (receiveStatus == ReceiveStatu.TimeNotReach) {
            btnReceiveLabel.text = Strings.@_(Strings.TimeNotOn);
        }
        else if (receiveStatus == ReceiveStatu.HaveReceived) {
            btnReceiveLabel.text = Strings.@_(Strings.HasReceive);
        }
        else if (receiveStatus == ReceiveStatu.LiangcaoFull) {
            btnReceiveLabel.text = Strings.@_(Strings.FullLiangCao);
        }
        else if (receiveStatus == ReceiveStatu.CanReceive) {
            btnReceiveLabel.text = Strings.@_(Strings.Receive);
        }

        // The gray background covers every status except CanReceive, while the button itself stays
        // visible in all states.
        btnReceiveBg.SetActive(!isCanReceive);
        btnReceive.SetActive(true);
    }

    private void OnClickReceive() {
        if (receiveStatus == ReceiveStatu.CanReceive) {
            // The flag is raised for the length of this request and cleared in
            // OnReceiveLiangCaoSuccess.
            NetLoading.needShowAwardsDialog = true;
            DataHelper.GetInstance().SendDataAsync(2, 215, new Dictionary<string, object>(), true, OnReceiveLiangCaoSuccess);
            return;
        }

        if (receiveStatus == ReceiveStatu.TimeNotReach) {
            AlertManager.ShowMini(Strings.@_(Strings.TimeNotOn));
            return;
        }

        if (receiveStatus == ReceiveStatu.HaveReceived) {
            AlertManager.ShowMini(Strings.@_(Strings.HasReceive));
            return;
        }

        if (receiveStatus == ReceiveStatu.LiangcaoFull) {
            AlertManager.ShowMini(Strings.@_(Strings.LiangcaoFull));
            return;
        }
    }

    private void OnReceiveLiangCaoSuccess(ushort m, ushort n, Dictionary<string, object> dicRst) {
        NetLoading.needShowAwardsDialog = false;
        string msg = dicRst["msg"].ToString();
        // A non-empty msg is a refusal text, shown as-is, and the status stays unchanged. An empty
        // msg means the claim went through.
        if (!string.IsNullOrEmpty(msg)) { // reject
            AlertManager.ShowMini(msg);
            return;
        }

        RefreshStatusAndUI(ReceiveStatu.HaveReceived);
    }

    private void LoadTexture() {
        TextureLoader.BeginLoad(people, "Persons/person_6.png",
            rst => {
                if (rst.gameObject != null) {
                    // The zero-length tween sets alpha to 0 at once, then the second tween fades
                    // it in to 1 over 0.4 seconds.
                    TweenAlpha.Begin(rst.gameObject, 0f, 0f);
                    TweenAlpha.Begin(rst.gameObject, 0.4f, 1f);
                }
            });
    }
}
