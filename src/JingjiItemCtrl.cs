/*
 * Draws one row of a ranking list and starts a battle from it. A caller creates the row with
 * createItem or createItem2 and runs Init as a coroutine with a StTelvarelJiItem, which fills in
 * the rank, combat power, face, cards and two award grids. OnClickRevenge runs local checks and
 * asks the server for permission. On success, StartBattle builds a LevelModel from the opponent's
 * data and enters battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds one ranked player's entry. playerId and rankV identify the opponent, awards and awardsWin
/// fill the two grids, simpleRole supplies the face, cards and battle data, and maxRankNum caps the
/// shown rank.
/// </summary>
public class StTelvarelJiItem
{
    public int playerId;
    public int rankV;
    public List<AwardData> awards;
    public List<AwardData> awardsWin;
    public RoleData simpleRole;
    public int maxRankNum;
    public StTelvarelJiItem(int playerId, int rankV, List<AwardData> awards, RoleData simpleRole, List<AwardData> awardsWin, int maxRankNum)
    {
        this.playerId = playerId;
        this.rankV = rankV;
        this.awards = awards;
        this.simpleRole = simpleRole;
        this.awardsWin = awardsWin;
        this.maxRankNum = maxRankNum;
    }
}

public class JingjiItemCtrl : BaseUICtrl
{
    private StTelvarelJiItem _data;

    public GameObject cardsAnchor;//卡片布局Anchor
    public GameObject faceAnchor;//卡牌布局
    public Transform faceAndCardsAnchor;//卡片跟卡牌

    public UILabel gainTongqianLabel;
    public UILabel gainShengwangLabel;
    public UILabel relation;
    public UILabel rankLabel;
    public UILabel fightCombat;
    public GameObject btnTZ;
    public GameObject rankSprite;

    public UISprite bgTopSprite;
    public UISprite bgBottomSprite;
    public UISprite Bg3;

    public GameObject awardsGrid;
    public GameObject awardsWinAnchor;

    public Transform rightBtnAndInfo;

    public GameObject awardWinGo;
    public GameObject awardWinTipScret;

    public UILabel rankTitle;
    public UILabel rankAwards;
    public UILabel tiaoZhan;
    public UILabel telvarelJiAward;

    public Transform cardsAnchorTrans;

    /// <summary>
    /// These are read from config in Start and written into both the opponent's and the player's
    /// battle data when a battle begins.
    /// </summary>
    private int cityHp;
    private int cityAttack;

    public StTelvarelJiItem GetCurrData
    {
        get
        {
            return _data;
        }
    }

    void Awake()
    {
        awardWinTipScret.SetActive(false);
        awardWinGo.SetActive(false);
    }

    void Start()
    {
        telvarelJiAward.text = Strings._(Strings.TelvarelJiAward, true);
        rankTitle.text = Strings._(Strings.TelvarelJiRankTitle, true);
        rankAwards.text = Strings._(Strings.TelvarelJIRankAwards, true);
        tiaoZhan.text = Strings._(Strings.FengDiTiaoZhan, true);
        // Both parameters must hold whole numbers, because int.Parse throws otherwise.
        cityHp = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jingjiCityHp").ToString());
        cityAttack = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jingjiCityAttack").ToString());
    }

    void Update()
    {

    }

    /// <summary>
    /// Init must be run with StartCoroutine. The rank and combat power are set at once, but
    /// everything after yield return 0 runs a frame later and needs simpleRole.otherPlayerGroup to
    /// be set.
    /// </summary>
    public IEnumerator Init(StTelvarelJiItem data, int addDepth)
    {
        _data = data;
        //根据排名判断显示
        switch (data.rankV)
        {
            case 1:
                rankSprite.GetComponent<UISprite>().spriteName = "ranking_no1";
                rankSprite.SetActive(true);
                rankLabel.gameObject.SetActive(false);
                break;
            case 2:
                rankSprite.GetComponent<UISprite>().spriteName = "ranking_no2";
                rankSprite.SetActive(true);
                rankLabel.gameObject.SetActive(false);
                break;
            case 3:
                rankSprite.GetComponent<UISprite>().spriteName = "ranking_no3";
                rankSprite.SetActive(true);
                rankLabel.gameObject.SetActive(false);
                break;
            default:
                string currRank = data.rankV.ToString();
                // Ranks above 3 show as text, and a rank past maxRankNum shows the cap instead:
                // rank 250 with a cap of 200 shows ">200". Ranks of 0 or below also land here and
                // show as plain numbers.
                if (data.rankV > data.maxRankNum)
                {
                    currRank = ">" + data.maxRankNum;
                }
                rankLabel.text = currRank;
                rankSprite.SetActive(false);
                rankLabel.gameObject.SetActive(true);
                break;
        }

        fightCombat.text = Strings._(Strings.CombatPower, true).Replace("#", data.simpleRole.fight_capacity + "");
        yield return 0;
        //Face
        CardGroupModel group = data.simpleRole.otherPlayerGroup;

        List<CardModel> ms = group.GetCardModelList(true);
        Face.Show(faceAnchor, addDepth, data.simpleRole, ms);

        //juese jiangli
        List<AwardData> listAwards = data.awards;
        // This sorts the caller's list in place, ascending by award type, so data.awards keeps the
        // new order after Init returns.
        listAwards.Sort(SortByAwardType);
        int addDepthAward = Common.GetMaxDepthOfChilds(faceAnchor);
        AwardItemUICtrl.ShowGrid(listAwards, awardsGrid, 5, 220, 70, addDepthAward, 0.5f, false, "3DUI", AwardItemType.TypeTwo);

        //chengfeng jiangli
        List<AwardData> awardsW = data.awardsWin;
        Common.ClearAllOldContents(awardsWinAnchor.transform, false, new string[0]);
        // With any win awards, the info block moves to y 75 and the win section is shown. A rank
        // of 10 or better shows only awardWinTipScret instead of icons, and lower ranks show the
        // icons at 0.43 scale. With no win awards, the block moves to y 55 and the section is
        // hidden.
        if (awardsW != null && awardsW.Count > 0)
        {
            rightBtnAndInfo.localPosition = new Vector3(307, 75, 0);
            awardWinGo.SetActive(true);
            if (data.rankV <= 10)
            {
                awardWinTipScret.SetActive(true);

            }
            else
            {
                AwardItemUICtrl.ShowGrid(awardsW, awardsWinAnchor, 5, 40, 0, addDepthAward, 0.43f, false, "3DUI", AwardItemType.TypeTwo);
            }

        }
        else
        {
            rightBtnAndInfo.localPosition = new Vector3(307, 55, 0);
            awardWinGo.SetActive(false);
        }
    }

    int SortByAwardType(AwardData a, AwardData b)
    {
        // Orders awards by AwardType enum value, so a value of 1 comes before 3; equal types
        // compare as 0.
        return a.type < b.type ? -1 : a.type > b.type ? 1 : 0;
    }


    public static JingjiItemCtrl createItem(Transform parent, bool isSelf = false)
    {
        GameObject _shopIcon = Instantiate(Resources.Load("ScenePrefabs/Jingji/JingjiItem")) as GameObject;
        Transform t = _shopIcon.transform;
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        JingjiItemCtrl ctrl = _shopIcon.GetComponent<JingjiItemCtrl>();
        // For the player's own row, Bg3 is tinted and btnTZ is hidden.
        if (isSelf)
        {
            ctrl.Bg3.color = new Color(96 / 255f, 55 / 255f, 153 / 255f, 1);
            ctrl.btnTZ.SetActive(false);
        }
        return ctrl;
    }

    public static JingjiItemCtrl createItem2(Transform parent, int rankNum, bool isSelf = false)
    {
        GameObject _shopIcon = Instantiate(Resources.Load("ScenePrefabs/Jingji/JingjiItem")) as GameObject;
        Transform t = _shopIcon.transform;
        t.parent = parent;
        // The rank is zero-padded to eight digits, so rank 42 gives jingjiItrem00000042 and row
        // names compare in rank order.
        _shopIcon.name = "jingjiItrem" + rankNum.ToString("#00000000");
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;

        JingjiItemCtrl ctrl = _shopIcon.GetComponent<JingjiItemCtrl>();
        if (isSelf)
        {
            ctrl.Bg3.color = new Color(96 / 255f, 55 / 255f, 153 / 255f, 1);
            ctrl.btnTZ.SetActive(false);
        }
        return ctrl;
    }

    void OnClickRevenge()
    {
        // Three local checks run before any request: the row must not be the player's own,
        // jingji_count must be below the configured jingjiCount, and isNoCardList_P must return
        // false.
        if (_data.playerId == RoleData.Own().PlayerID)
        {
            AlertManager.ShowMini(Strings._(Strings.QCBySelf, true));
            return;
        }
        int countMax = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jingjiCount"));
        if (RoleData.Own().jingji_count >= countMax)
        {
            AlertManager.ShowMini(Strings._(Strings.jingjiCountError, true));
            return;
        }
        //检测是否拥有休息的武将
        if (EnterBattleHelper.isNoCardList_P())
        {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("enemy_player_id", _data.playerId);
        param.Add("enemy_play_currRank", _data.rankV);
        param.Add("type", (int)JinJiEnum.jingjiType);
        param.Add("isFree", 1);
        DataHelper.GetInstance().SendDataAsync(4, 493, param, false, delegate (ushort m, ushort n, Dictionary<string, object> rst)
        {
            // Only result 0 starts the battle. Results 1001 and 1004 show messages, the second
            // with the configured jingjiRank put in place of '#'. Any other code does nothing.
            int res = int.Parse(rst["result"].ToString());
            if (res == 0)
            {
                //挑战
                StartBattle();
            }
            else if (res == 1001)//等级不足
            {
                AlertManager.ShowMini(Strings._(Strings.jingjiError, true));
            }
            else if (res == 1004)//需要打败指定排名
            {
                string needRank = ConfigSystem.GetInstance().GetParamByKey("jingjiRank");
                AlertManager.ShowMini(Strings._(Strings.jingjiError2, true).Replace("#", needRank));
            }
        });
    }

    void StartBattle()
    {
        // The level is built only inside this callback, which runs after OtherPlayerHelper has
        // handled the opponent's cards for simpleRole.
        OtherPlayerHelper.JudgeRequestOtherPlayerCardsByRole(_data.simpleRole, delegate
        {
            LevelModel level = new LevelModel();
            level.cityInfo = _data.simpleRole.playerBattle;
            level.pvp.enemyId = _data.playerId;
            // The opponent's city hp and attack come from config, and the player's own values are
            // set to the same numbers below, so both sides start with equal values.
            level.cityInfo.city_hp = cityHp;
            level.cityInfo.city_attack = cityAttack;
            BattleEnvModel envM = new BattleEnvModel();
            envM.Goal = Strings._(Strings.goal);
            envM.Win_Kill = 65535;
            envM.enemyGroup = _data.simpleRole.otherPlayerGroup;
            envM.lstEnvironmentCard = _data.simpleRole.otherPlayerGroup.GetCardModelList(true);
            envM.BattleScene = BattleEnvModel.BattleSceneType.Map_jjc;
            level.BattleEnv = envM;
            level.Name = _data.simpleRole.NickName;
            level.battleType = LevelModel.BattleType.LeiTai;
            RoleData.Own().playerBattle.city_hp = cityHp;
            RoleData.Own().playerBattle.city_attack = cityAttack;
            SystemMessage.SetMsg(RoleData.Own().NickName, _data.simpleRole.NickName, null, SystemMessage.msgType.lt);
            EnterBattleHelper.EnterBattle(level, false, true, false);
        });
    }
}
