/*
 * Sign-up stage panel of the cross-server home page. Show instantiates the prefab under an anchor
 * and calls init. init fills the server list, title, date range and last arena rank from the
 * common and notApply parts of the reply, then starts CountDown. Awake has already run inside
 * Instantiate, so the button text and countdown template are ready before init. When both
 * countdowns run out, the panel asks its parent to refresh the home page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class KuaFu_SYBaoMinCtrl : MonoBehaviour
{
    public GameObject titleTxt;
    public UIGrid serverGrid;
    public UILabel lastArenaRankLabel;
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel btnLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;

    private KuaFu_ShouYeCtrl _parentCtrl;
    private string _endTimeTip = string.Empty;

    void Awake()
    {
        initAwake();
    }

    void Start()
    {
        TextureLoader.BeginLoad(titleTxt, "Language/kf_txt_tszds.png");
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void initAwake()
    {
        btnLabel.text = Strings._(Strings.GetCanSaiZige, true);
        // Template for the next-stage countdown: # takes the stage title and @ the remaining time.
        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    private void setServerUI(Dictionary<string, object> serverDic)
    {
        List<KFSerVerItemData> datas = new List<KFSerVerItemData>();
        foreach (var pair in serverDic)
        {
            // Keys are server ids as text; an entry whose id equals the player's own gsid is
            // flagged as self.
            bool isSelf = int.Parse(pair.Key) == RoleData.Own().gsid;
            KFSerVerItemData tmpdata = new KFSerVerItemData(int.Parse(pair.Key), pair.Value.ToString(), isSelf);
            datas.Add(tmpdata);
        }
        initServerInfo(datas);
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject item = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYBaoMing")) as GameObject;
        Transform _transform = item.transform;
        _transform.parent = anchor;
        _transform.localPosition = Vector3.zero;
        _transform.localScale = Vector3.one;
        KuaFu_SYBaoMinCtrl ctrl = item.GetComponent<KuaFu_SYBaoMinCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> commonDic = rst["common"] as Dictionary<string, object>;
        Dictionary<string, object> serverDic = commonDic["servers"] as Dictionary<string, object>;
        setServerUI(serverDic);

        string title = commonDic["title"].ToString();
        string duringTime = commonDic["range"].ToString();
        titleLabel.text = title;
        duringTimeLabel.text = duringTime;

        Dictionary<string, object> notApplyDic = rst["notApply"] as Dictionary<string, object>;
        string lastrankStr = notApplyDic["lastArenaRank"].ToString();
        // Both remaining values are seconds, which CountDown lowers by one per tick.
        int remainTime = int.Parse(commonDic["remainTime"].ToString());
        int remainExpireTime = int.Parse(commonDic["remainExpireTime"].ToString());
        int maxarenaRank = int.Parse(notApplyDic["applyMaxArenaRank"].ToString());

        lastArenaRankLabel.text = (Strings._(Strings.LastArenaRank, true)).Replace("#", lastrankStr);
        var endTimeStr = commonDic["expireTime"].ToString();
        StartCoroutine(CountDown(remainExpireTime, remainTime, endTimeStr, currStageTitle, nextStageTitle));
    }

    /// <summary>
    /// Runs in two phases. While remainExpireTime is not negative, the next-stage countdown is
    /// shown as long as remaintime is also not negative, and both counters drop by one each second.
    /// Afterwards the current stage is marked ended and the rest of remaintime is counted out
    /// before the parent refresh. For example, with remainExpireTime 2 and remaintime 5, phase one
    /// shows 5, 4, 3, phase two shows 2, 1, 0, and then RefreshShouYe runs.
    /// </summary>
    private IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true).Replace("#", currStageTitle).Replace("@", endTimeStr);
        while (remainExpireTime >= 0)
        {
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            }

            remainExpireTime--;
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        // Reached once the current stage has expired. If remaintime is already negative, the
        // second loop is skipped and the refresh happens at once.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;
        while (remaintime >= 0)
        {
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        _parentCtrl.RefreshShouYe();
    }

    private void initServerInfo(List<KFSerVerItemData> datas)
    {
        Transform anchor = serverGrid.transform;
        for (int i = 0; i < datas.Count; i++)
        {
            KuaFuSy_ServerItemCtrl.Show(datas[i], anchor);
        }

        // Lets the grid lay out the newly added server items.
        serverGrid.repositionNow = true;
    }

    void OnClickGetCanSaiZiGe()
    {
        App.Forward(Scenes.KuaFuChooseCards);
    }
}
