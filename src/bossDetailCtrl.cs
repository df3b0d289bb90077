/*
 * Shows the detail window for a JuXianZhuang boss event: its health bar, a challenge cooldown
 * countdown, and an attack ranking with the player's own rank and reward. show instantiates the
 * prefab under the base panel, passes in the item data and its item control, and draws the button
 * and health; Start then fetches the ranking by event id. FixedUpdate then polls
 * JuxianzhuangBossSystem for pushed updates of the same event, redraws health and ranking, and
 * announces a kill once. One button changes meaning: during the cooldown it buys a refresh with
 * YuanBao, otherwise it starts the challenge battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class bossDetailCtrl : MonoBehaviour
{
    public UILabel detailTitle;
    public UILabel rankTitle;
    public UILabel bossBloodLable;
    public UILabel atckRankLable;
    public UILabel awardLable;
    public UILabel btnLable;
    public UILabel coolTimeLable;
    public UILabel bloodValueLable;
    public GameObject selfAwardAnchor;

    /// <summary>
    /// Time left on the cooldown. The countdown lowers it once per second and ends the cooldown
    /// once it drops below zero.
    /// </summary>
    private int timeNewHeroCool;
    private bool _iscoolling
    {
        set;
        get;
    }

    public GameObject HeroColdTime;

    JuXianZhuangItemData _Itemdata;
    JuXianZhuangItemCtrl _juXianZhuangItemCtrl;


    private CardModel _cardDta;
    public CardModel CurCardData
    {
        get
        {
            return _cardDta;
        }
    }

    /// <summary>
    /// Decides the action in OnClickBtn: refresh opens the paid cooldown reset, and any other value
    /// starts a challenge. changeBtnLable sets the label separately, so the label and this value
    /// can differ.
    /// </summary>
    BtnType _btnType = BtnType.none;

    public UIGrid rankItemAnchor;

    public UITexture bloodLeft;
    public UITexture bloodRight;
    public GameObject bloodShader;
    public GameObject bloodBgShader;
    /// <summary>
    /// Taken from sharedMaterial, so the offsets written in setBossBlood apply to every renderer
    /// sharing these materials.
    /// </summary>
    Material _bloodMaterial;
    Material _bloodBgMaterial;

    /// <summary>
    /// The header's return button, which show hides and OnClkClose re-enables.
    /// </summary>
    GameObject _btnReturn;

    bool hasShowAlert = false;

    /// <summary>
    /// Set only after a non-null ranking reply; FixedUpdate ignores pushed boss updates until then.
    /// </summary>
    bool _hasGetRankData = false;

    /// <summary>
    /// Awake runs inside Instantiate for an active prefab, so the materials exist before show calls
    /// setData.
    /// </summary>
    void Awake()
    {
        _bloodMaterial = bloodShader.GetComponent<MeshRenderer>().sharedMaterial;
        _bloodBgMaterial = bloodBgShader.GetComponent<MeshRenderer>().sharedMaterial;

        string picBlood = "JuXianZhuang/fief_blood-cell";

        TextureLoader.BeginLoad(bloodLeft.gameObject, picBlood);
        TextureLoader.BeginLoad(bloodRight.gameObject, picBlood);

        selfAwardAnchor.SetActive(false);
        HeroColdTime.SetActive(false);

        rankTitle.text = Strings._(Strings.AtckRank, true).Replace("#",string.Empty);
        bossBloodLable.text = Strings._(Strings.BossBlood, true);

        SceneManager.GetInstance().AddForwardDestroy(this.gameObject);
        
    }

    /// <summary>
    /// Start runs after show has returned, so _Itemdata is already set when the ranking request
    /// reads its event id.
    /// </summary>
    void Start()
    {
        getRankInfo();
    }

    public static void show(JuXianZhuangItemData Itemdata, JuXianZhuangItemCtrl JuXianZhuangItemCtrl)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Fengdi/BossDetail")) as GameObject;
        Transform goTransform = go.transform;
        goTransform.parent = ObjectManage.GetBaseObject("Panel").transform;
        goTransform.localPosition = new Vector3(0, -20, 0);
        goTransform.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, BasePanel.Depth_Chosefight);
        bossDetailCtrl bossDetail = go.GetComponent<bossDetailCtrl>();
        bossDetail._Itemdata = Itemdata;

        bossDetail._juXianZhuangItemCtrl = JuXianZhuangItemCtrl;

        bossDetail._cardDta = JuXianZhuangItemCtrl.CardData;

        bossDetail.setData(Itemdata);

        // Marks the list dialog as showing a detail; OnClkClose clears the flag.
        JuXianZhuangItemCtrl.JuXianZhuangDialog.isInDetail = true;

        HeadFrameBehaviour headFrame =  HeadFrameBehaviour.GetInstance();
        if (headFrame != null)
        {
            GameObject goBtnReturn = headFrame.goReturn;
            if (goBtnReturn != null)
            {
                goBtnReturn.SetActive(false);
                bossDetail._btnReturn = goBtnReturn;
            }
        }
    }


    void setData(JuXianZhuangItemData data)
    {
        changeBtnLable(BtnType.challenge);

        checkIsCool(data);

        detailTitle.text = data.heroDes;

        setBossBlood(data);
    }

    /// <summary>
    /// The cooldown length comes from the config key mingjiang_CoolDown, in server-time units. For
    /// example, with a length of 600 and a challenge 200 earlier, elapsed is 200, which is less
    /// than 600, so the button becomes refresh and the countdown starts at 400.
    /// </summary>
    void checkIsCool(JuXianZhuangItemData data)
    {
        

        int coolDurationTime = int.Parse(ConfigSystem.GetInstance().GetParamByKey("mingjiang_CoolDown"));
       

        if (getDiffTime(data.heroChallengeTime, TimeSystem.GetInstance().ServerTime) < coolDurationTime)
        {
            _iscoolling = true;
            HeroColdTime.SetActive(true);
            changeBtnLable(BtnType.refresh);
            _btnType = BtnType.refresh;
        }

        // This tests _iscoolling rather than the condition above, so a panel already marked as
        // cooling restarts its countdown here. StopAllCoroutines keeps only one countdown running.
        if (_iscoolling)
        {
            StopAllCoroutines();

            StartCoroutine(SetRefreshTimeByHeroCool(data, coolDurationTime));
        }

    }

    /// <summary>
    /// Remaining time is challenge time plus length minus now, using getDiffTime's argument order.
    /// Each pass shows the value, waits one second and decrements it, so 0 is displayed for one
    /// tick and the reset happens at -1. On reset the label reads challenge-again while _btnType
    /// becomes challenge.
    /// </summary>
    IEnumerator SetRefreshTimeByHeroCool(JuXianZhuangItemData data, int durationtime)
    {
        timeNewHeroCool = getDiffTime(TimeSystem.GetInstance().ServerTime, data.heroChallengeTime + durationtime);

        while (true)
        {
            if (timeNewHeroCool < 0)
            {
                _iscoolling = false;
                HeroColdTime.SetActive(false);
                changeBtnLable(BtnType.challengeAgain);
                _btnType = BtnType.challenge;

                break;
            }

            coolTimeLable.text = Strings._(Strings.ChallengeCoolTime, true).Replace("#",TimeSystem.ConvertToTime(timeNewHeroCool).ToString());

            yield return new WaitForSeconds(1f);

            if (timeNewHeroCool >= 0)
            {
                timeNewHeroCool--;
            }

        }
    }

    /// <summary>
    /// Applies the same one-step decrement as the countdown, stopping at -1, and ignores its
    /// argument.
    /// </summary>
    void CheckRefreshTwo(object obj)
    {
        if(timeNewHeroCool >= 0){
        
            timeNewHeroCool--;
        }
    }

    /// <summary>
    /// Returns the second argument minus the first, so getDiffTime(a, b) = b - a.
    /// </summary>
    int getDiffTime(int timeEnd, int timeStart)
    {

        return timeStart - timeEnd;
    }

    void onClkRefreshCoolTime()
    {
        // nowTime is captured when the confirmation opens, not when the reply arrives. The price
        // shown comes from the item's cost.
        int coolDurationTime = int.Parse(ConfigSystem.GetInstance().GetParamByKey("mingjiang_CoolDown"));

        int nowTime = TimeSystem.GetInstance().ServerTime;

        string strAlert = Strings._(Strings.fengdiRefreshCost, true).Replace("#", _Itemdata.cost.num.ToString() + _Itemdata.cost.name.ToString());

        AlertManager.ShowModal(strAlert, () =>
        {

            DataHelper.GetInstance().RequestCommon(CommonReqType.FengDiCoolTimeRefresh, false,
                _Itemdata.heroEventId.ToString(), (ushort method, ushort subMethod, Dictionary<string, object> rst) =>
                {
                    int result = int.Parse(rst["out_result"].ToString());

                    switch (result)
                    {
                        case 0://success
                            AlertManager.ShowMini(Strings._(Strings.RefreshSuccess, true));

                            // Backdating the challenge by exactly the cooldown length makes
                            // elapsed equal the length, which fails the less-than test. Because
                            // _iscoolling is still true, checkIsCool restarts the countdown with
                            // zero or less left, which ends it at once or after one tick.
                            _Itemdata.heroChallengeTime = nowTime - coolDurationTime;
                            checkIsCool(_Itemdata);
                            changeBtnLable(BtnType.challengeAgain);
                            _btnType = BtnType.challengeAgain;

                            RoleData.Own().YuanBao -= _Itemdata.cost.num;

                            break;
                        case 1://money not enough
                            AlertManager.ShowMini(Strings._(Strings.resourceNotEnough, true));

                            break;
                        case 1000://other error
                            AlertManager.ShowMini(Strings._(Strings.refreshFail, true));

                            break;
                        default:
                            break;

                    }

                }, null, true);

        });

    }

    void OnClickBtn()
    {
        if (_btnType == BtnType.refresh)
        {
            onClkRefreshCoolTime();
        }
        else
        {
            onClkChallengeBtn();
        }
    }

    void OnClkClose()
    {


        // Unity defers the actual destruction to the end of the frame, so the lines below still
        // run.
        Destroy(this.gameObject);

        if (this._btnReturn != null)
        {

            _btnReturn.SetActive(true);

        }

        _juXianZhuangItemCtrl.JuXianZhuangDialog.isInDetail = false;

    }

    void onClkChallengeBtn()
    {
        // When isNoCardList_P returns true, the method stops here without starting the battle.
        if (EnterBattleHelper.isNoCardList_P())
        {
            return;
        }
        else {

            Common.ChallengeMingjiang(_Itemdata.heroEventId, _Itemdata.heroName, LevelModel.BattleType.Mingjiang_Juxianzhuang);
        }
    }

    void changeBtnLable(BtnType type)
    {
        switch (type)
        {

            case BtnType.refresh:
                btnLable.text = Strings._(Strings.FengDiJuXianZhuangRefresh, true);
                break;
            case BtnType.challenge:
                btnLable.text = Strings._(Strings.FengDiTiaoZhan, true);
                break;
            case BtnType.challengeAgain:
                btnLable.text = Strings._(Strings.FengDiTiaoZhanAgain, true);
                break;
            case BtnType.none:
                btnLable.text = string.Empty;
                break;

        }
    }

    void setBossBlood(JuXianZhuangItemData itemdata, bool isWorldMsg = false)
    {

        // Zero health means an untouched boss on the first draw (hp/hp, offset 0). For a pushed
        // update it means a dead one (0/hp, offset 0.5).
        if (itemdata.monsterBloodValue == 0)
        {
            if (!isWorldMsg)
            {
                bloodValueLable.text =
                    _cardDta.hp.ToString() + "/" + _cardDta.hp.ToString();
                _bloodMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, 0));
                _bloodBgMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, 0));
            }
            else
            {
                bloodValueLable.text =
    "0/" + _cardDta.hp.ToString();
                _bloodMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, 0.5f));
                _bloodBgMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, 0.5f));
            }
        }
        else
        {
            bloodValueLable.text =
                itemdata.monsterBloodValue.ToString() + "/" + _cardDta.hp.ToString();

            // The offset runs from 0 at full health to 0.5 at none. For example, 750 of 1000 hp
            // gives (1 - 0.75) × 0.5 = 0.125.
            float bloodOffset = (float)((1 - (float)itemdata.monsterBloodValue / _cardDta.hp) * 0.5);

            _bloodMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, bloodOffset));
            _bloodBgMaterial.SetTextureOffset("_NoiseTex", new Vector2(0, bloodOffset));
        }
    }


    void getRankInfo()
    {

        string strParam = _Itemdata.heroEventId.ToString();
        DataHelper.GetInstance().RequestCommon(CommonReqType.BossDetail, false, strParam,
            (ushort method, ushort subMethod, Dictionary<string, object> rst) =>
            {

                List<RoleAtkRankItemData> list = new List<RoleAtkRankItemData>();

                // A null reply draws an empty ranking with "- -" placeholders and leaves
                // _hasGetRankData false.
                if (rst == null)
                {
                    setRankInfo(list);
                    return;
                }

                // Each key is a rank number. Its value carries nick_name, dps_total, player_id and
                // the yl_awords rewards, of which only the first is kept, or null when there are
                // none.
                foreach (string key in rst.Keys)
                {

                    RoleAtkRankItemData roleAtkRankItemData = new RoleAtkRankItemData();

                    Dictionary<string, object> dic = new Dictionary<string, object>();

                    roleAtkRankItemData.rankId = int.Parse(key);
                    dic = rst[key] as Dictionary<string, object>;
                    roleAtkRankItemData.roleName = dic["nick_name"].ToString();
                    roleAtkRankItemData.atckValue = int.Parse(dic["dps_total"].ToString());

                    List<AwardData> awardDataList = AwardSystem.PreviewAwardsByNetRst(dic, false, "yl_awords");
                    roleAtkRankItemData.award = awardDataList.Count > 0 ? awardDataList[0] : null;

                    roleAtkRankItemData.playerId = int.Parse(dic["player_id"].ToString());

                    list.Add(roleAtkRankItemData);

                }

                setRankInfo(list);

                _hasGetRankData = true;


            },null,true);

    }

    void setRankInfo(List<RoleAtkRankItemData> rankItemList)
    {

        // Old rows are cleared so that updates from FixedUpdate replace the list instead of
        // appending to it.
        Common.ClearAllOldContents(rankItemAnchor.transform, true);

        bool hasGetMyAwards = false;

        for (int i = 0; i < rankItemList.Count; i++)
        {

            GameObject rankItem = bosskAtckRankItemCtrl.InitRankItem(rankItemAnchor.gameObject);
            // The rank is zero-padded to four digits, so 7 gives AtckRankItem0007 and the names
            // compare in rank order as text.
            rankItem.transform.name = "AtckRankItem" + rankItemList[i].rankId.ToString("#0000");
            Common.AddDepthOfChilds(rankItem, BasePanel.Depth_Chosefight + 15);
            rankItem.GetComponent<bosskAtckRankItemCtrl>().setData(this,rankItemList[i]);

            // The row whose player id matches the role fills the self-reward area. With no match,
            // the placeholders below are used.
            if (RoleData.Own().PlayerID == rankItemList[i].playerId)
            {
                hasGetMyAwards = true;

                selfAwardAnchor.SetActive(true);
                atckRankLable.text =Strings._(Strings.MyAtkRank, true).Replace("#",rankItemList[i].rankId.ToString());
                awardLable.text = Strings._(Strings.GetAward, true).Replace("#",string.Empty);
                AwardItemUICtrl.Show(rankItemList[i].award, selfAwardAnchor, Vector3.zero, BasePanel.Depth_Chosefight + 25, 0.5f);

            }
        }

        rankItemAnchor.repositionNow = true;

        if (!hasGetMyAwards)
        {
            atckRankLable.text = Strings._(Strings.MyAtkRank, true).Replace("#","- -");
            selfAwardAnchor.SetActive(false);
            awardLable.text = Strings._(Strings.GetAward, true).Replace("#", "- -");

        }

    }

    void FixedUpdate()
    {
        // hasResv acts as a new-data flag. It is cleared only when the first entry matches this
        // event, so an update for another event stays flagged.
        if (JuxianzhuangBossSystem.GetInstance().hasResv && this._hasGetRankData)
        {

            JuxianzhuangBossSystem jzb = JuxianzhuangBossSystem.GetInstance();
            if (jzb.bossAndRoleDataList.Count == 0)
            {

                return;
            }

            // The first entry carries the event id, boss health and killer for the whole update,
            // and is also drawn as a ranking row.
            if (jzb.bossAndRoleDataList[0].eventId == this._Itemdata.heroEventId)
            {

                this._Itemdata.monsterBloodValue = jzb.bossAndRoleDataList[0].monsterBlood;
                setBossBlood(this._Itemdata, true);
                setRankInfo(jzb.bossAndRoleDataList);

                _juXianZhuangItemCtrl.setMonsterBlood(this._Itemdata, true);

                if (jzb.bossAndRoleDataList[0].killer != 0 && !hasShowAlert)
                {

                    // A nonzero killer forces health to zero and shows a single modal naming the
                    // killer. Confirming the modal forwards to the JuXianZhuang scene.
                    this._Itemdata.monsterBloodValue = 0;
                    setBossBlood(this._Itemdata, true);

                    AlertManager.ShowModal(Strings._(Strings.BossHasBeKilled, true).Replace("#", jzb.bossAndRoleDataList[0].Killer_name), () =>
                    {
                        App.Forward(Scenes.JuXianZhuang);

                    });
                    this.hasShowAlert = true;

                }

                jzb.hasResv = false;

            }

        }

    }
}
/// <summary>
/// One ranking row. The boss update list reuses this type, reading killer, monsterBlood, eventId
/// and Killer_name from its first entry.
/// </summary>
public class RoleAtkRankItemData
{
    public int rankId;
    public string roleName;
    public int atckValue;
    public AwardData award;
    public int playerId;
    public int killer;
    public int monsterBlood;
    public int eventId;

    public string Killer_name;
}
