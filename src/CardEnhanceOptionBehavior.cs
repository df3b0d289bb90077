/*
 * This drives the card enhancement screen, which swaps one content prefab per OptionTag into a
 * shared DynamicContent container. Each OnActive handler checks its level gate and then starts the
 * activeThread coroutine. The coroutine destroys the old content, records the tag in two static
 * fields, updates the tab buttons and instantiates the matching prefab. The Split tab first fills
 * the static MeltExceptEndLessList from one or two server responses, and only then creates its
 * content. Filter results reload the bottom slide bar, and the first card created on the Split tab
 * can start a story guide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardEnhanceOptionBehavior : MonoBehaviour
{
    /// <summary>
    /// This is static, so the last chosen tag survives the component being destroyed. Start opens
    /// Split by itself only when the tag is None or Split.
    /// </summary>
    public static OptionTag optionTag = OptionTag.None;
    /// <summary>
    /// This holds the same value as optionTag but OnDisable resets it to None. RefreshSlideCards
    /// and OnCreatedOneCard therefore react to the Split tab only while this screen is enabled.
    /// </summary>
    public static OptionTag optionTag_copyForMark;
    private delegate void OnActiveThreadSuccess();

    public GameObject PrefabDevelop;
    public GameObject prefabeMelt;
    public GameObject prefabeRebirth;
    public GameObject prefabeUpSkill;
    public GameObject prefabeUpAtive;
    public UILabel paiDui;
    public GameObject resortParent;

    private GameObject _dynamicContent;
    /// <summary>
    /// initDicPrefab fills this map. It is read through the non-generic IDictionary, whose indexer
    /// returns null for a missing key; CreateDynamicContent checks for that null.
    /// </summary>
    private IDictionary _dicPrefab = new Dictionary<OptionTag, GameObject>();
    private Dictionary<OptionTag, GameObject> _dicOptBtns = new Dictionary<OptionTag, GameObject>();
    /// <summary>
    /// EnterMelt rebuilds this list from server responses each time Split is activated. OnDestroy
    /// clears it and sets it to null.
    /// </summary>
    public static List<CardModel> MeltExceptEndLessList;

    void Awake() {
        ResortCardList.ShowCardFilter(resortParent.transform, new Vector3(-74, -15, 0f), 1f, "Default", false, true);
    }

    void OnEnable() {
        // The handler is subscribed only while enabled, so a disabled screen ignores filter
        // results.
        MiniBoxCardFilter.onFilterResult += RefreshSlideCards;
    }
    void OnDisable() {
        MiniBoxCardFilter.onFilterResult -= RefreshSlideCards;
        optionTag_copyForMark = OptionTag.None;
    }

    // Use this for initialization
    void Start() {
        paiDui.text = Strings._(Strings.bottomCardGroupTitle);
        _dynamicContent = ObjectManage.GetMarkObject("DynamicContent");
        initDicPrefab();
        // For any other remembered tag, Start creates no content by itself.
        if (optionTag == OptionTag.None || optionTag == OptionTag.Split) {
            OnActiveMelt(true);
        }
    }

    private void initDicPrefab() {
        // The map is cleared first because Add throws on a duplicate key if this runs more than
        // once.
        _dicPrefab.Clear();
        _dicPrefab.Add(OptionTag.Develop, PrefabDevelop);
        _dicPrefab.Add(OptionTag.Split, prefabeMelt);
        _dicPrefab.Add(OptionTag.Rebirth, prefabeRebirth);
        _dicPrefab.Add(OptionTag.UpSkill, prefabeUpSkill);
        _dicPrefab.Add(OptionTag.UpAtive, prefabeUpAtive);
        _dicOptBtns.Clear();
    }

    // Update is called once per frame
    void Update() {
    }

    private void DestroyOldContentPrafab() {
        Common.ClearAllOldContents(_dynamicContent.transform);
    }

    private void ClearDynamicContent() {
        // Every registered button shows its gray overlay except the one matching the current tag.
        foreach (KeyValuePair<OptionTag, GameObject> pair in _dicOptBtns) {
            OptionTag key = pair.Key;
            GameObject value = pair.Value;
            Transform grayTrans = value.transform.FindChild("gray");
            if (key == optionTag) {
                grayTrans.gameObject.SetActive(false);
            } else {
                grayTrans.gameObject.SetActive(true);
            }
        }
    }

    private void CreateDynamicContent() {
        // Tags with no prefab in the map, such as Form or None, give null here, so the method logs
        // an error and returns.
        GameObject newPrefab = _dicPrefab[optionTag] as GameObject;
        if (newPrefab == null) {
            Debug.LogError("newPrefab == null!");
            return;
        }
        GameObject _goContent = Instantiate(newPrefab) as GameObject;
        // The new content is parented under DynamicContent and reset to zero position and unit
        // scale, so it sits at the container's origin.
        _goContent.transform.parent = _dynamicContent.transform;
        _goContent.transform.localPosition = Vector3.zero;
        _goContent.transform.localScale = new Vector3(1, 1, 1);
    }

    public void ReActiveRebirth() {
        OnActiveRebirth(true);
    }

    private void OnActiveDevelop(bool active) {
        // The level gate applies only when activating. A call with false still reaches
        // activeThread, which does nothing in that case.
        if (active && !LevelOpenSystem.needOpenByLv(10, true, null)) {
            return;
        }
        StartCoroutine(activeThread(active, OptionTag.Develop, () => {
        }));
    }
    private void OnActiveMelt(bool active) {
        // The tab switch waits for EnterMelt's success callback, so melt content is created only
        // after the exception list is built.
        EnterMelt(() => {
            StartCoroutine(activeThread(active, OptionTag.Split, () => {
            }));
        });
    }

    private void EnterMelt(CallBackVoid callBackSuccess) {
        // The list is replaced before the request, so ids from an earlier activation never carry
        // over.
        MeltExceptEndLessList = new List<CardModel>();
        string requestParam = "1";
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessSetCardBegin, false, requestParam
            , (m, s, rst) => {
                // The second server call happens only when openLv(41) is nonzero and the player
                // has reached that level. Otherwise only the first response is used.
                bool ifActive = RoleData.Own().Lv >= LevelOpenSystem.openLv(41) && LevelOpenSystem.openLv(41) != 0;
                if (ifActive) {
                    DataHelper.Rpc("cross.logic_cardgroups.on_get_pcids", null, (m2, s2, rst2) => {
                        Dictionary<string, object> rstR = rst2["rst"] as Dictionary<string, object>;
                        if (rstR != null) {
                            foreach (KeyValuePair<string, object> item in rstR) {
                                // sPcids is a comma-separated id list; for example, "12,,34" gives
                                // ids 12 and 34. Empty pieces and ids the player does not own are
                                // skipped, and a non-numeric piece makes int.Parse throw.
                                string pcidsChars = rstR.ContainsKey("sPcids") ? rstR["sPcids"].ToString() : string.Empty;
                                if (!string.IsNullOrEmpty(pcidsChars)) {
                                    string[] lRSp = pcidsChars.Split(',');
                                    foreach (string ik in lRSp) {
                                        if (!string.IsNullOrEmpty(ik)) {
                                            CardModel tempCardModel = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(ik));
                                            if (tempCardModel == null) {
                                                continue;
                                            }
                                            MeltExceptEndLessList.Add(tempCardModel);
                                        }
                                    }
                                }
                            }
                        }

                        List<object> jggroup = new List<object>();
                        string keyStr = "jggroup"; // 送伙伴系统不能分解的卡牌
                        // A null first response skips jggroup and reports success with only the
                        // ids gathered above.
                        if (rst == null) {
                            if (callBackSuccess != null) {
                                callBackSuccess();
                            }
                            return;
                        }
                        // The jggroup ids come from the first response (rst), not from the second
                        // call, and are added to the same list.
                        if (rst.ContainsKey(keyStr)) {
                            jggroup = rst[keyStr] as List<object>;
                        }
                        foreach (object item in jggroup) {
                            CardModel tempCardModel = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(item.ToString()));
                            if (tempCardModel == null) {
                                continue;
                            }
                            MeltExceptEndLessList.Add(tempCardModel);
                        }

                        if (callBackSuccess != null) {
                            callBackSuccess();
                        }
                    }, null);
                } else {
                    // This branch handles jggroup the same way as the one above, just without the
                    // sPcids ids.
                    List<object> jggroup = new List<object>();
                    string keyStr = "jggroup"; // 送伙伴系统不能分解的卡牌
                    if (rst == null) {
                        if (callBackSuccess != null) {
                            callBackSuccess();
                        }
                        return;
                    }
                    if (rst.ContainsKey(keyStr)) {
                        jggroup = rst[keyStr] as List<object>;
                    }
                    foreach (object item in jggroup) {
                        CardModel tempCardModel = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(item.ToString()));
                        if (tempCardModel == null) {
                            continue;
                        }
                        MeltExceptEndLessList.Add(tempCardModel);
                    }

                    if (callBackSuccess != null) {
                        callBackSuccess();
                    }
                }
            }, null, true);
    }

    void OnDestroy() {
        // The list is static, so it is emptied and released here to leave no old cards behind for
        // the next screen.
        if (MeltExceptEndLessList != null) {
            MeltExceptEndLessList.Clear();
        }
        MeltExceptEndLessList = null;
    }

    private void OnActiveRebirth(bool active) {
        if (active && !LevelOpenSystem.needOpenByLv(11, true, null)) {
            return;
        }
        StartCoroutine(activeThread(active, OptionTag.Rebirth, () => {
        }));
    }
    private void OnActiveUpSkill(bool active) {
        if (active && !LevelOpenSystem.needOpenByLv(24, true, null)) {
            return;
        }
        StartCoroutine(activeThread(active, OptionTag.UpSkill, () => {
        }));
    }
    private void OnActiveForm(bool active) {
        StartCoroutine(activeThread(active, OptionTag.Form, () => {
            AlertManager.ShowMini(Strings._(Strings.NoOpen));
        }));
    }
    private void OnActiveUpAtive(bool active) {
        if (active && !LevelOpenSystem.needOpenByLv(12, true, null)) {
            return;
        }
        StartCoroutine(activeThread(active, OptionTag.UpAtive, () => {
        }));
    }

    /// <summary>
    /// This does nothing when active is false. f runs only if no tag was set before this call. For
    /// example, the first OnActiveMelt from Start runs its callback, but OnActiveForm after Split
    /// does not show its alert.
    /// </summary>
    IEnumerator activeThread(bool active, OptionTag opt, OnActiveThreadSuccess f) {
        if (active) {
            AlertManager.ShowLoading(true);
            bool ifExecuteF = true;
            DestroyOldContentPrafab();
            if (optionTag != OptionTag.None) {
                ifExecuteF = false;
            }
            // Both static tags are set before the buttons and prefab are updated, because
            // ClearDynamicContent and CreateDynamicContent read optionTag.
            optionTag = opt;
            optionTag_copyForMark = opt;
            ClearDynamicContent();
            CreateDynamicContent(); // 会造成卡牌的闪动
            yield return new WaitForSeconds(0.15f); // CreateDynamicContent卡牌闪动延缓
            AlertManager.ShowLoading(false);
            if (ifExecuteF && f != null) {
                f();
            }
            
        }
    }

    private void RefreshSlideCards(
        List<CardModel> resultList,
        string labelName, MiniBoxCardFilter.NowFilter currFilter) {
        // This only logs an error; the reload below still runs.
        if (currFilter != MiniBoxCardFilter.NowFilter.None && string.IsNullOrEmpty(labelName)) {
            Debug.LogError("ENTER Error");
        }

        GameObject markSlideContainer = ObjectManage.GetMarkObject("SlideCardsContainer");
        CardsSlideBarRefresh csbr = markSlideContainer.GetComponent<CardsSlideBarRefresh>();
        // OnCreatedOneCard is passed in so each created slide card can trigger the melt guide.
        csbr.ReLoad(resultList, OnCreatedOneCard);

        if(optionTag_copyForMark == OptionTag.Split) {
            MeltSlideBarRefresh meltSlideBarRefresh 
                = ObjectManage.GetMarkObject("ContentMelt(Clone)").GetComponentInChildren<MeltSlideBarRefresh>();
            // When select-all is on, isUnSeclectAllInUI is set before OnClickSelectAll is called,
            // so that call runs with the flag set against the reloaded list.
            if (meltSlideBarRefresh.IsNowSelectAll) {
                meltSlideBarRefresh.isUnSeclectAllInUI = true;
                meltSlideBarRefresh.OnClickSelectAll();
            }
        }
    }

    GameObject _guideGo;
    public void OnCreatedOneCard(int index, GameObject go) {
        // Guide 7 starts only for the first card, only on the Split tab, and only when the
        // player's level exactly equals openLv(14).
        if (index == 0 && go != null && optionTag_copyForMark == OptionTag.Split) {
            if (RoleData.Own().Lv == LevelOpenSystem.openLv(14)) {
                StoryGuideDialogCtrl.ShowGuide(7);
                // The card is kept so OnFinishGuideDialog can anchor step 1 on the same card.
                _guideGo = go;
                StoryGuideDialogCtrl.JudgeAndShowNext(7, 0, go, null, false, false, 0, 0, OnFinishGuideDialog);
            }
        }
    }

    private void OnFinishGuideDialog() {
        List<GameObject> fingerList = new List<GameObject>();
        fingerList.Add(ObjectManage.GetMarkObject("MeltSlideContaner"));
        // In Unity a destroyed object compares equal to null, so step 1 is skipped if the card is
        // gone.
        if (_guideGo != null) {
            StoryGuideDialogCtrl.JudgeAndShowNext(7, 1, _guideGo, fingerList);
        }
    }
}
