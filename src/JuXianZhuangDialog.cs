/*
 * Shows the boss cards of a fief screen and keeps them current. JuXianZhuangDialog polls the
 * server every ten seconds and turns each reply into JuXianZhuangItemData entries. It then
 * rebuilds a grid of JuXianZhuangItemCtrl cards, pads it with empty slots up to a capacity and
 * ends it with an add slot. Every frame it also reads pushed boss messages from
 * JuxianzhuangBossSystem, either refetching after a kill or patching one card's HP bar. Each card
 * counts down its own remaining time and replaces itself with an empty slot when time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Games;
using Games.GlobalDefine;
using Newbie;

public class JuXianZhuangDialog : MonoBehaviour
{
    public UILabel HistoricalChallenge;
    public UIGrid grid;
    /// <summary>
    /// Parent of every card and slot; all its descendants are destroyed and rebuilt on each refresh
    /// before the grid repositions them.
    /// </summary>
    public GameObject heroItemAnchor;

    private GameObject _heroItem;
    private GameObject _noHeroItem;
    private GameObject _addHeroItem;

    /// <summary>
    /// Static shared data, read here only for nowCapatity, the number of slots the grid is padded
    /// to.
    /// </summary>
    public static JuXianZhuangData _data;

    //item内容Data
    List<JuXianZhuangItemData> ItemList;

    //item内容Ctrl
    List<JuXianZhuangItemCtrl> ItemCtrlList;

    public UITexture left;
    public UITexture right;

    public Transform switchGroupAnchor;

    /// <summary>
    /// Event id of the last kill already answered with a refetch, so repeated messages for the same
    /// kill fall to the HP branch instead; -1 means none handled yet.
    /// </summary>
    int EventId = -1;

    private bool _isInDetail = false;
    /// <summary>
    /// While true, neither the ten-second poll nor BossMsgHandle touches the list, so the grid is
    /// not rebuilt under an open detail view.
    /// </summary>
    public bool isInDetail { get { return _isInDetail; } set { _isInDetail = value; } }

    /// <summary>
    /// Limits the no-boss notice to the first reply that carries retMsg; later empty replies
    /// rebuild silently.
    /// </summary>
    private bool _isFirstIn = true;

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void Awake()
    {
        // 加载背景图
        string path = "JuXianZhuang/boss_background";
        TextureLoader.BeginLoad(left.gameObject, path);
        TextureLoader.BeginLoad(right.gameObject, path);

        ItemList = new List<JuXianZhuangItemData>();
        ItemCtrlList = new List<JuXianZhuangItemCtrl>();
        // Card prefab used as the template for every boss card; its own
        // JuXianZhuangItemCtrl.initShow is called to clone it.
        _heroItem = Resources.Load("ScenePrefabs/Fengdi/HeroItem") as GameObject;
    }

    void Start()
    {
        HistoricalChallenge.text = Strings._(Strings.HistoricalChallenge);

        // The first fetch happens at once, because the loop checks and fetches before its first
        // wait.
        StartCoroutine(RefreshBossData());
        SwitchCardGroupCtrl.Show(this.switchGroupAnchor, 150, Vector3.zero, "3DUI"); 
    }

    IEnumerator RefreshBossData()
    {
        // Runs for as long as the coroutine lives: fetch unless a detail view is open, then wait
        // ten seconds and repeat.
        while (true)
        {
            if (!_isInDetail)
            {
                getJuXianZhuangData();
            }

            yield return new WaitForSeconds(10.0f);
        }
    }

    void Update()
    {
        BossMsgHandle();
    }

    //BOSS消息处理，包括不可挑战，开启战斗，抢夺成功，关闭BOSS界面，BOSS武将信息刷新等
    void BossMsgHandle()
    {
        // hasResv works as a one-shot flag that is cleared after handling, so each pushed message
        // is processed once; while in detail view the flag stays set and is handled after
        // returning.
        if (!_isInDetail && JuxianzhuangBossSystem.GetInstance().hasResv == true)
        {
            JuxianzhuangBossSystem system = JuxianzhuangBossSystem.GetInstance();
            // Only the first entry of bossAndRoleDataList is examined; any later entries are
            // ignored and lost when the flag is cleared.
            if (system.bossAndRoleDataList.Count != 0)
            {
                //武将死亡，刷新Boss界面
                if (system.bossAndRoleDataList[0].killer != 0 && system.bossAndRoleDataList[0].eventId != EventId)
                {
                    getJuXianZhuangData();
                    EventId = system.bossAndRoleDataList[0].eventId;
                }
                else//刷新怪物血量
                {
                    // Patches HP in place on each card whose heroEventId matches, without a server
                    // call; for example, monsterBlood 200 on a 500 HP monster sets the bar to 0.4.
                    for (int index = 0; index < ItemCtrlList.Count; index++)
                    {
                        if (ItemCtrlList[index].data.heroEventId == system.bossAndRoleDataList[0].eventId)
                        {
                            ItemCtrlList[index].data.monsterBloodValue = (int)system.bossAndRoleDataList[0].monsterBlood;
                            ItemCtrlList[index].setMonsterBlood(ItemCtrlList[index].data);
                        }
                    }
                }
            }
            JuxianzhuangBossSystem.GetInstance().hasResv = false;
        }
    }

    //刷新BOSS列表
    public IEnumerator refreshJuXianZhuangItemPanel()
    {
        //存放物品格子的List
        if (ItemCtrlList.Count != 0)
        {
            // Emptied here and refilled below in step with the new cards, so BossMsgHandle only
            // sees controllers of the current grid.
            ItemCtrlList.Clear();
        }

        //清除子物体
        Transform[] son = heroItemAnchor.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes the anchor's own Transform at index 0, so the loop
        // starts at 1 to keep the anchor.
        for (int i = 1; i < son.Length;i++ )
        {
            Destroy(son[i].gameObject);
        }
		
        // With no bosses, every slot up to nowCapatity becomes an empty placeholder.
        if (ItemList.Count == 0)
        {
            for (int i = 0; i < _data.nowCapatity; i++)
            {
                GameObject noItemNew = noHeroItemCtrl.initShow(heroItemAnchor);
                noItemNew.transform.name = "item_no_" + i.ToString();
            }
        }
        else
        {
            for (int i = 0; i < ItemList.Count; i++)
            {
                // initShow returns a new clone parented under the anchor; setData then fills it
                // and starts its countdown.
                GameObject itemNew = _heroItem.GetComponent<JuXianZhuangItemCtrl>()
                    .initShow(_heroItem, heroItemAnchor);

                itemNew.transform.name = "item_" + i.ToString();
                itemNew.SetActive(true);
                itemNew.GetComponent<JuXianZhuangItemCtrl>().setData(ItemList[i], this);
                ItemCtrlList.Add(itemNew.GetComponent<JuXianZhuangItemCtrl>());
            }
            // Pads to capacity: with nowCapatity 4 and one boss, one card and three placeholders
            // named item_no_0 to item_no_2 are made.
            if (ItemList.Count < _data.nowCapatity)
            {
                int diff = _data.nowCapatity - ItemList.Count;
                for (int i = 0; i < diff; i++)
                {
                    GameObject noItemNew = noHeroItemCtrl.initShow(heroItemAnchor);
                    noItemNew.transform.name = "item_no_" + i.ToString();
                }
            }
        }
        // The add slot is appended after all cards and placeholders, so it sits last in the grid.
        GameObject noAddItem = noHeroItemAddCtrl.initShow(heroItemAnchor, this);
        noAddItem.transform.name = "item_no_add";
        // Waits one frame before repositioning, because Destroy only removes the old children at
        // the end of the frame and the grid would otherwise still lay them out.
        yield return 0;
        grid.repositionNow = true;
    }

    /// <summary>
    /// 获取BOSS数据
    /// </summary>
    void getJuXianZhuangData()
    {
        // The callback clears ItemList, rebuilds it from the reply and then rebuilds the panel,
        // whatever the reply held.
        DataHelper.GetInstance().RequestCommon(CommonReqType.FengDiJuXianZhuang, false,
            null,
            delegate(ushort module_id, ushort msg_id, Dictionary<string, object> rst)
            {
                //数据清空
                if (ItemList.Count != 0)
                {
                    ItemList.Clear();
                }

                Dictionary<String, object> refresh = new Dictionary<string, object>();
                // refresh maps event-id keys to refresh-cost data; when it is absent the empty
                // dictionary makes the cost lookup below simply miss.
                if (rst.ContainsKey("refresh"))
                {
                    refresh = rst["refresh"] as Dictionary<string, object>;
                }

                // A retMsg key means there are no bosses. ItemList stays empty, so the panel shows
                // only placeholders and the add slot.
                if (rst.ContainsKey("retMsg"))
                {
                    if (_isFirstIn)
                    {
                        AlertManager.ShowMini(Strings._(Strings.NoBoss));
                        _isFirstIn = false;
                    }
                    
                }
                else
                {
                    foreach (string key in rst.Keys)
                    {
                        // Every other top-level key is an event id whose value holds that boss's
                        // fields; int.Parse throws if a key is not numeric.
                        if (!key.Equals("refresh"))
                        {
                            JuXianZhuangItemData data = new JuXianZhuangItemData();

                            data.heroEventId = int.Parse(key);
                            Dictionary<string, object> dicTemp = new Dictionary<string, object>();
                            dicTemp = rst[key] as Dictionary<string, object>;
                            data.heroName = dicTemp["mingjiang_name"].ToString();
                            data.heroImgName = dicTemp["img"].ToString();//bossImg
                            // The card countdown later uses enter_time together with
                            // duration_time, which it treats as minutes.
                            data.heroStartTime = int.Parse(dicTemp["enter_time"].ToString());//heroCreateTime
                            data.heroDurationTime = int.Parse(dicTemp["duration_time"].ToString());//heroDurationTime
                            data.heroChallengeTime = int.Parse(dicTemp["challenge_time"].ToString());//heroChallengeTime
                            data.heroChallengeTimes = int.Parse(dicTemp["challenge_count"].ToString());//heroChallengeTimes
                            data.monsterId = int.Parse(dicTemp["monster_id"].ToString());//monsterId
                            data.monsterBloodValue = int.Parse(dicTemp["monster_HP"].ToString());
                            data.heroDes = dicTemp["event_desc"].ToString();
                            data.explore_nickname = dicTemp["explorer_nickname"].ToString();


                            if (refresh.ContainsKey(key))
                            {
                                Dictionary<String, object> temRes = new Dictionary<string, object>();
                                temRes = refresh[key] as Dictionary<string, object>;
                                // Only the first previewed award is kept as the card's refresh
                                // cost.
                                List<AwardData> temLi = AwardSystem.PreviewAwardsByNetRst(temRes, false, "refresh_cast");
                                data.cost = temLi[0];
                            }

                            ItemList.Add(data);
                        }
                    }                    
                }

                // Runs after a retMsg reply as well, so the grid is rebuilt on every response.
                StartCoroutine(refreshJuXianZhuangItemPanel());
            },
            null, true);
    }

    void OnClickRecord()
    {
        ChallengeBossRecordCtrl.Show();
    }

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 28);
    }
}

//数据
public class JuXianZhuangItemData
{
    /// <summary>
    /// ObscuredInt backing fields from the anti-cheat library keep these values obscured in memory;
    /// the int properties below convert on get and set.
    /// </summary>
    ObscuredInt _monsterBloodValue;   //怪物剩余血量
    ObscuredInt _monsterId;           //怪物ID

    ObscuredInt _heroStartTime; // 第一次挑战上限时间
    ObscuredInt _heroDurationTime; // 武将停留时间
    ObscuredInt _heroChallengeTime; // 剩余挑战时间
    ObscuredInt _envirId;
    ObscuredInt _heroState; // 武将挑战状态
    ObscuredInt _heroChallengeTimes; // 挑战次数

    /// <summary>
    /// heroEventId links a card to pushed boss messages in BossMsgHandle and comes from the reply
    /// key.
    /// </summary>
    public int heroEventId;
    public string heroName;
    public string heroImgName;

    public int heroDurationTime {
        get { return _heroDurationTime; }
        set { _heroDurationTime = value; }
    }
    public int heroStartTime;// 第一次挑战上限时间
    public int heroChallengeTime {
        get { return _heroChallengeTime; }
        set { _heroChallengeTime = value; }
    }// 剩余挑战时间
    public int envirId
    {
        get { return _envirId; }
        set { _envirId = value; }
    }
    public int heroState
    {
        get { return _heroState; }
        set { _heroState = value; }
    }//挑战状态
    public AwardData cost;       //刷新代价
    public int heroChallengeTimes
    {
        get { return o_heroChallengeTimes; }
        set { o_heroChallengeTimes = value; }
    }// 挑战次数
    ObscuredInt o_heroChallengeTimes;

    public int monsterId {
        get { return _monsterId; }
        set { _monsterId = value; }
    }
    /// <summary>
    /// A value of 0 is read by setMonsterBlood as an undamaged monster, not a dead one, unless
    /// isBoss is passed.
    /// </summary>
    public int monsterBloodValue 
    {
        get { return _monsterBloodValue; }
        set { _monsterBloodValue = value; }
    }


    public string heroDes;//描述
    public string explore_nickname;//探查这破的玩家
    
}
//挑战数据
public class ChallengData
{
    public int result_out;  //挑战结果
    public string monster_hp_info;//血量字符串：形如（35-35_14-33_0_0_0）
    public int envir_id;
}

//item内容的控制
public class JuXianZhuangItemCtrl : MonoBehaviour
{
    public UILabel remainTime;

    public UILabel btnLable;            //按钮标签
    public UISprite btnSprite;

    public UITexture heroTexture;
    public UILabel heroName;

    /// <summary>
    /// Seconds left before the card expires; it is set once in SetRefreshTimeBy and lowered by one
    /// each second.
    /// </summary>
    int timeNew;//倒计时的时间秒值

    JuXianZhuangDialog _JuXianZhuangDialog;
    public JuXianZhuangDialog JuXianZhuangDialog{ get { return _JuXianZhuangDialog; } }

    JuXianZhuangItemData _data;
    public JuXianZhuangItemData data { get { return _data; } }

    public ChallengData challengeData;//挑战数据

    public UISlider heroBloodSlider;
    public UILabel heroBloodLable;

    CardModel _cardData;
    public CardModel CardData { get { return _cardData; } }

    public GameObject Uitexture;

    // 被 XX 收获了
    public UILabel heroGetBodyName;

    public UITexture bgTexture;

    void Awake()
    {
        // 加载背景图
        string path = "JuXianZhuang/fief_background-groove_2";
        TextureLoader.BeginLoad(bgTexture.gameObject, path);
        btnLable.text = Strings._(Strings.FengDiTiaoZhan);
    }

    // Use this for initialization
    void Start()
    {
        // Each card starts with an empty ChallengData.
        challengeData = new ChallengData();
        InitTimers();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //初始化显示
    public GameObject initShow(GameObject item, GameObject anchor)
    {
        // Clones the given object instead of this one, so the method can be called on the prefab's
        // component as a factory.
        GameObject InitItem = Instantiate(item) as GameObject;

        Transform itemTransform = InitItem.transform;
        itemTransform.parent = anchor.transform;
        // Starting offset only; the grid's reposition moves the item afterwards.
        itemTransform.localPosition = new Vector3(0, 55, 0);
        itemTransform.localScale = Vector3.one;
        itemTransform.gameObject.SetActive(true);
        return InitItem;
    }

    public void setData(JuXianZhuangItemData data, JuXianZhuangDialog juXianZhuangDialog)
    {
        _data = data;
        _JuXianZhuangDialog = juXianZhuangDialog;

        // If the monster id yields no card, the method logs and returns before the countdown,
        // name, image and HP are set.
        List<CardModel> cardList = getMonsterData(data);
        if (cardList.Count == 0)
        {
            Debug.LogError("err! the monster ID is correct?" + data.monsterId);
            return;
        }
        _cardData = cardList[0];

        heroName.text = data.heroName;

        StartCoroutine(SetRefreshTimeBy(data));

        string path = "CardFigures/" + data.heroImgName + ".jpg";
        TextureLoader.BeginLoad(heroTexture.gameObject, path);

        setMonsterBlood(data);

        // The # in the localized BossGetBody text is replaced by the explorer's nickname wrapped
        // in a color tag.
        heroGetBodyName.text = Strings._(Strings.BossGetBody).Replace("#", "[FBD7A7]" + data.explore_nickname + "[-]");
    }

    /// <summary>
    /// Returns the second argument minus the first.
    /// </summary>
    int getDiffTime(int timeEnd, int timeStart)
    {
        int diff = timeStart - timeEnd;
        return diff;
    }
    void InitTimers()
    {
    }
    IEnumerator SetRefreshTimeBy(JuXianZhuangItemData data)
    {
        // Seconds left = (heroStartTime + heroDurationTime*60) - ServerTime; for example, start
        // 1000 with 5 minutes gives 1300, and a server time of 1200 leaves 100.
        timeNew = getDiffTime(TimeSystem.GetInstance().ServerTime, data.heroStartTime + data.heroDurationTime * 60);
        while (true)
        {
            // On expiry a placeholder is added under the same parent, this card is destroyed and
            // the grid repositioned. The 0 is still shown for one second, because the drop to -1
            // happens after the wait.
            if (timeNew < 0)
            {
                GameObject noItemNew = noHeroItemCtrl.initShow(this.transform.parent.gameObject);
                noItemNew.transform.name = "item_no_";
                Destroy(this.gameObject);
                _JuXianZhuangDialog.grid.repositionNow = true;
                yield break;
            }
            
            remainTime.text = Strings._(Strings.RestTime) + TimeSystem.ConvertToTime(timeNew).ToString();
            yield return new WaitForSeconds(1.0f);
            if (timeNew >= 0)
            {
                timeNew -= 1;
            }
        }
    }
    private void CheckRefresh(object obj)
    {
        if (timeNew >= 0)
        {
            timeNew -= 1;
        }
    }

    public void onClkBtn()
    {
        // Opens the detail view with this card's data and controller.
        bossDetailCtrl.show(_data, this);
    }
    List<CardModel> getMonsterData(JuXianZhuangItemData data)
    {
        int monsterId = data.monsterId;
        List<object> cardIDList = new List<object>();
        List<CardModel> cardList = new List<CardModel>();


        Dictionary<string, object> all = new Dictionary<string, object>();
        // Looks up the monster id as a string key in monster_pool_fief.json. The found list goes
        // into cardIDList as a single element, and cardIDList stays empty when the key is absent.
        all = DataService.GetData("monster_pool_fief.json") as Dictionary<string, object>;
        {
            if (all.ContainsKey(monsterId.ToString()))
            {
                List<object> t = all[monsterId.ToString()] as List<object>;
                cardIDList.Add(t);
            }
            
        }

        cardList = CardModel.CreateMonsterCardsByList(cardIDList);

        return cardList;
    }

    /// <summary>
    /// 如果boss没有受伤，取最大血量值的进度条显示，剩余血量显示最大值
    /// </summary>
    public void setMonsterBlood(JuXianZhuangItemData data, bool isBoss = false)
    {
        // Zero HP is treated as never damaged and shown full; with isBoss it is shown empty
        // instead. Both branches need _cardData from setData.
        if (data.monsterBloodValue == 0)
        {
            if (!isBoss)
            {
                heroBloodSlider.sliderValue = 1.0f;
                heroBloodLable.text = _cardData.hp.ToString() + "/" + _cardData.hp.ToString();
            }
            else
            {
                heroBloodSlider.sliderValue = 0f;
                heroBloodLable.text = "0" + "/" + _cardData.hp.ToString();
            }
        }
        else
        {
            // For example, 200 of 500 HP gives a slider value of 0.4 and the label 200/500.
            heroBloodSlider.sliderValue = (float)data.monsterBloodValue / _cardData.hp;
            heroBloodLable.text = data.monsterBloodValue.ToString() + "/" + _cardData.hp.ToString();
        }
    }

    void onClkHeroHead()
    {
        LoadCardBase lcd = Uitexture.transform.GetComponent<LoadCardBase>();
        // The card model is handed to the LoadCardBase on Uitexture before the card info view is
        // opened with it.
        lcd.cm = _cardData;
        CardInfoBehaviour.ShowWithSingleCard(lcd, DataDef.CardInfoCommonAddDepth);
    }
}
