/*
 * Builds one group card in the group list and handles the player's pick for it. Show instantiates
 * the normal or final-round prefab, and init fills it. init adds a face for each player with a
 * checkbox whose toggle calls onCheckChange, ticks the faces the server already selected, and
 * picks the button, cost and status panels from the group's state. onCheckChange keeps checkedList
 * within checkCount, and showTip tells how many picks remain. OnClickTelvarelCai sends the picked
 * ids by RPC. On success the card locks its checkboxes; in TelvarelCai mode it also flies the cost
 * icon to the effect anchor after the ticket dialog closes, and OnFinishFly then plays an effect
 * and refreshes the pool value stored from the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Built per group by KuaFu_FenzuCtrl. checkCount is how many players may be ticked, SelectgpIds
/// holds the comma-separated ids already submitted, and checkedList holds the faces ticked on this
/// card in tick order.
/// </summary>
public class KuaFuFenZuItemData
{
    public string name;
    public int id;
    public List<KuaFuFaceData> players;
    public AwardData cost;
    public int selfId;
    public TelvarelCaiState state;
    public int checkCount;
    public string SelectgpIds;
    public List<KuaFuFaceCtrl> checkedList = new List<KuaFuFaceCtrl>();
}
public class KuaFu_FenzuItemCtrl : MonoBehaviour
{
    public UILabel title;
    public GameObject costAnchor;
    public UIGrid faceAnchor;
    public UILabel btnLabel;
    public GameObject btnGo;
    public GameObject cantTelvarelCaiTipGo;
    public GameObject fanhuanAnchor;
    public GameObject yijingTelvarelCai;
    public UILabel TelvarelCaiLabel;
    public UILabel checkTip;
    public UILabel selfInGroup;
    KuaFuFenZuItemData _currData;
    /// <summary>
    /// Incremented on every tick and decremented only when an unticked face was in checkedList.
    /// </summary>
    int _checkedCount;
    kuafu_showCaiPiaoCtrl _caipiaoCtrl;
    AwardItemUICtrl _awardGO;
    Transform _effctTran;
    /// <summary>
    /// Pool value from the last successful reply, applied to the pool display when the cost icon's
    /// flight ends.
    /// </summary>
    string _awardPool;
    /// <summary>
    /// Stays true until the first tick, so unticks before any tick show no tip.
    /// </summary>
    bool _isFirstCheck = true;

    void Start()
    {

    }
    void Update()
    {

    }

    //isJueSai 是否决赛分组 播放动画 
    public static void Show(Transform anchor, KuaFuFenZuItemData data, bool isJueSai, kuafu_showCaiPiaoCtrl caipiaoCtrl, Transform effcetTran)
    {
        string itemPath = isJueSai ? "ScenePrefabs/KuaFu/KuaFu_JueSaiFenzuItem" : "ScenePrefabs/KuaFu/KuaFu_FenzuItem";
        GameObject go = Instantiate(Resources.Load(itemPath)) as GameObject;
        Transform trans = go.transform;
        trans.parent = anchor;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        // Pads the id to four digits, for example 7 becomes item0007, so the names sort in id
        // order.
        go.name = "item" + data.id.ToString("#0000");
        KuaFu_FenzuItemCtrl ctrl = go.GetComponent<KuaFu_FenzuItemCtrl>();
        ctrl.init(data, caipiaoCtrl, effcetTran);
    }


    void init(KuaFuFenZuItemData data, kuafu_showCaiPiaoCtrl caipiaoCtrl, Transform effcetTran)
    {
        _currData = data;
        _effctTran = effcetTran;
        _caipiaoCtrl = caipiaoCtrl;
        checkTip.text = string.Empty;
        TelvarelCaiLabel.text = Strings._(Strings.KF_YiTelvarelCai);
        title.text = _currData.name;
        btnLabel.text = Strings._(Strings.TelvarelCai);
        if (_currData.players != null)
        {
            GameObject parent = faceAnchor.gameObject;
            List<KuaFuFaceData> list = _currData.players;
            //服务器选中元素
            string[] selectGpids = null;
            // An empty SelectgpIds leaves the selection list empty; any other value is split on
            // commas.
            if (_currData.SelectgpIds != string.Empty)
            {
                selectGpids = _currData.SelectgpIds.ToString().Split(',');
            }
            //转成list
            List<string> selectedlist = new List<string>();
            if (selectGpids != null)
            {
                for (int j = 0; j < selectGpids.Length; j++)
                {
                    selectedlist.Add(selectGpids[j]);
                }
            }
            // The panel setup in this loop does not depend on i. With no players it never runs,
            // and the panels keep their prefab state.
            for (int i = 0; i < list.Count; i++)
            {
                //复数选中
                GameObject go = KuaFuFaceCtrl.Show(parent, 1, 10, list[i], "3DUI", true, delegate(UnityEngine.Object faceCtrl)
               {
                   onCheckChange(faceCtrl);
               });
                //选中状态
                if (_currData.state == TelvarelCaiState.stateHaveJingcai) //已经选中
                {
                    btnGo.SetActive(false);
                    costAnchor.SetActive(false);
                    yijingTelvarelCai.SetActive(true);
                    setEnable();
                }
                else if (_currData.state == TelvarelCaiState.stateNotJingcai)
                {
                    if (isSelfInCurrentGroup())
                    {
                        btnGo.SetActive(false);
                        selfInGroup.text = Strings._(Strings.KF_CaiSaiXiaoZu);
                        cantTelvarelCaiTipGo.SetActive(true);
                    }
                    else//不是自己的分组
                    {
                        cantTelvarelCaiTipGo.SetActive(false);
                        btnGo.SetActive(true);
                    }
                }
                bool isSelectedFlag = false;
                //选中标记
                if (selectedlist.Contains(list[i].gpId))
                {
                    isSelectedFlag = true;
                }
                else
                {
                    isSelectedFlag = false;
                }
                // Members get false as the first argument; the second argument ticks faces whose
                // gpId was in the server's selection.
                go.GetComponent<KuaFuFaceCtrl>().SetCheckBoxInfo(!isSelfInCurrentGroup(), isSelectedFlag, Strings._(Strings.KuaFuTelvarelCaitip));//渠道相关 是否是自己的分组也在这里做了判断，渠道系统隐藏复选框
                faceAnchor.repositionNow = true;
            }
        }
        AwardData award = _currData.cost;
        GameObject awardGO = AwardItemUICtrl.Show(award, costAnchor, Vector3.zero, 5);
        // With a null cost, init stops after the alert, so _awardGO stays unset.
        if (award == null)
        {
            AlertManager.ShowMini("Error! awards = null");
            return;
        }
        // A zero amount hides the cost icon and moves the button to a fixed spot.
        if (award.num == 0)
        {
            awardGO.SetActive(false);
            btnGo.transform.localPosition = new Vector3(297, -20, 0);
        }

        _awardGO = awardGO.GetComponent<AwardItemUICtrl>();
        _checkedCount = 0;


    }

    //点击竞猜
    void OnClickTelvarelCai()
    {
        // The ticked ids go as one comma-separated string, built by checkSelect in tick order.
        Dictionary<string, object> winDic = new Dictionary<string, object>();
        winDic["groupid"] = _currData.id;
        winDic["selected"] = checkSelect();
        DataHelper.Rpc("cross.logic_playergroups.on_jingcai", winDic, (m, s, rst) =>
        {
            Dictionary<string, object> resultDic = rst["rst"] as Dictionary<string, object>;
            if (resultDic != null)
            {
                // An empty errmsg means success: the ticket joins the shared pool display and the
                // card is locked. In TelvarelCai mode, locking and the cost-icon flight wait for
                // the ticket dialog to close. In the other mode the card locks at once and nothing
                // flies, so _awardPool is stored but never shown.
                if (string.IsNullOrEmpty(resultDic["errmsg"].ToString()))
                {

                    KF_CaiQuanData caipiao = new KF_CaiQuanData(int.Parse(resultDic["ticketId"].ToString()));

                    Dictionary<string, object> JuBaoPengDic = resultDic["awardPoolAndMyTickets"] as Dictionary<string, object>;
                    _awardPool = JuBaoPengDic["awardPool"].ToString();

                    _caipiaoCtrl.addCaipiao(caipiao);
                    if (KuaFu_ShouYeCtrl.IsNeedShowTelvarelCaiSystem == true)
                    {
                        List<KF_CaiQuanData> listTemp = new List<KF_CaiQuanData>();
                        listTemp.Add(caipiao);
                        KuaFu_GetCaiQuanDialogCtrl.show(listTemp, () =>
                        {
                            if (_awardGO.awardSpriteGo_cost != null)
                            {
                                copyGameObjectAndFly(_awardGO.awardSpriteGo_cost, _effctTran);
                            }
                            btnGo.SetActive(false);
                            costAnchor.SetActive(false);
                            yijingTelvarelCai.SetActive(true);
                            setEnable();
                        });
                    }
                    else
                    {
                        btnGo.SetActive(false);
                        costAnchor.SetActive(false);
                        yijingTelvarelCai.SetActive(true);
                        setEnable();
                    }
                }
                else
                {
                    AlertManager.ShowMini(resultDic["errmsg"].ToString());
                }
                // Runs for both success and error replies.
                NetLoading.JudgeSubAwards(resultDic);
            }
        }, null);
    }

    public void onCheckChange(UnityEngine.Object face)
    {
        // A tick appends the face, and once the count passes checkCount the oldest tick is
        // cleared. For example, with checkCount 2, ticking A, B and then C clears A's box.
        KuaFuFaceCtrl checkedFace = (KuaFuFaceCtrl)face;
        if (checkedFace.checkBox.isChecked)
        {
            _isFirstCheck = false;
            _currData.checkedList.Add(checkedFace);
            _checkedCount++;
            if (_checkedCount > _currData.checkCount)//超出可选数量 取消第一个
            {
                _currData.checkedList[0].checkBox.isChecked = false;
            }
        }
        else
        {
            // Unticking a face that is not in checkedList leaves the count unchanged.
            if (_currData.checkedList.Contains(checkedFace))
            {
                _currData.checkedList.Remove(checkedFace);
                _checkedCount--;
            }
        }
        if (_isFirstCheck == false)
        {
            showTip();
        }
    }

    public void showTip()
    {
        // Clears the tip when the ticks equal checkCount. Otherwise every # in the localized text
        // becomes checkCount minus ticks, so 3 allowed with 1 ticked shows 2.
        int checkedCount = _checkedCount;
        if (_currData.checkCount == checkedCount)
        {
            checkTip.text = string.Empty;
        }
        else
        {
            checkTip.text = Strings._(Strings.KF_CheckTip2).Replace("#", (_currData.checkCount - checkedCount).ToString());
        }
    }

    public void setEnable()
    {
        // Disables the checkbox of each face found under this card, so the pick can no longer
        // change.
        KuaFuFaceCtrl[] faces = gameObject.GetComponentsInChildren<KuaFuFaceCtrl>();
        foreach (KuaFuFaceCtrl face in faces)
        {
            face.checkBox.enabled = false;
        }
    }

    string checkSelect()
    {
        // Joins the ids in tick order with commas between them; an empty list gives an empty
        // string.
        string gpids = string.Empty;
        for (int i = 0; i < _currData.checkedList.Count; i++)
        {
            KuaFuFaceCtrl currFace = _currData.checkedList[i];
            gpids += currFace.getServerIdAndPlayerId();
            if (i < _currData.checkedList.Count - 1)
            {
                gpids += ",";
            }
        }
        return gpids;
    }

    bool isSelfInCurrentGroup()
    {
        // The player counts as a member when any entry's selfGpId equals its own gpId.
        for (int i = 0; i < _currData.players.Count; i++)
        {
            if (_currData.players[i].selfGpId == _currData.players[i].gpId)
            {
                return true;
            }
        }
        return false;
    }


    GameObject copyGameObjectAndFly(GameObject copyModel, Transform receiver)
    {
        // Clones the icon where it sits and reparents it under receiver's parent, keeping its
        // world position. It then tweens the clone to receiver's local position in 0.01 seconds.
        GameObject copyGo = Instantiate(copyModel) as GameObject;
        Transform receiverTrans = copyGo.transform;
        Transform trans = copyModel.transform;
        receiverTrans.parent = trans.parent;
        receiverTrans.localScale = trans.localScale;
        receiverTrans.localPosition = trans.localPosition;


        receiverTrans.parent = receiver.parent;

        TweenPosition.Begin(copyGo, 0.01f, receiver.localPosition).onFinished = OnFinishFly;
        return copyGo;
    }


    void OnFinishFly(UITweener tween)
    {
        // Spawns the effect where the icon arrived, at scale 80 by 80, and destroys the icon. It
        // then schedules the effect's removal after two seconds and refreshes the pool with
        // _awardPool.
        GameObject effect = Instantiate(Resources.Load("Art/EffectUI/ef_shili_win/prefab/ef_shili_xianjin_b")) as GameObject;
        Transform effectTrans = effect.transform;
        effectTrans.parent = tween.transform.parent;
        effectTrans.localPosition = tween.transform.localPosition;
        effectTrans.localScale = new Vector3(80, 80, 1);
        StartCoroutine(destroyEffect(effect));
        Destroy(tween.gameObject);

        _caipiaoCtrl.RefreshAwardPool(_awardPool);
    }

    IEnumerator destroyEffect(GameObject effect)
    {
        yield return new WaitForSeconds(2);
        Destroy(effect);
    }


}
