/*
 * Compound screen for Fenghuang material cards with three input slots. Each slot is filled either
 * from a material list that excludes cards already in any slot, or by auto-fill, which takes up to
 * three cards sharing one rebirthTimes level. When all three slots are filled, share a level and
 * are below the maximum, the cost is read from config. Copies of the cards then fly to the preview
 * anchor, where the third copy becomes a card one level higher. Compound validates the slots,
 * sends their pcIds, refreshes the player and card data, and clears every anchor.
 */
using UnityEngine;
using System.Collections.Generic;

public class FenghuangCompoundCtrl : MonoBehaviour {
    public UILabel costLabel;
    public GameObject materialFrameAnchor;
    public GameObject cardAnchorOne;
    public GameObject cardAnchorTwo;
    public GameObject cardAnchorThree;
    public GameObject cardAnchorPreview;
    public UILabel tipLabel;
    public GameObject addOne;
    public GameObject addTwo;
    public GameObject addThree;
    public GameObject CardPrefab;

    /// <summary>
    /// 已选择的卡牌
    /// </summary>
    LoadCardBase[] cardsHasBeenChoosen = new LoadCardBase[3];
    /// <summary>
    /// 可用的凤凰令群
    /// </summary>
    List<CardModel> _materialCards;
    /// <summary>
    /// 正在选择的凤凰令下表
    /// </summary>
    static int currentCardIndex;

    /// <summary>
    /// 凤凰令合成动画时间
    /// </summary>
    public float previewFlyduration = 0.5f;
    /// <summary>
    /// 预览区卡牌自定深度
    /// </summary>
    int cardAddDepth;
    /// <summary>
    /// 一键填充时，自动填充的卡牌属性
    /// </summary>
    int autoFill;
    /// <summary>
    /// 可选卡牌数目
    /// </summary>
    int chooseCardsCount;
    /// <summary>
    /// 消耗
    /// </summary>
    int _expend;

    void Start () {
        //初始化卡牌
        cardAddDepth = Common.GetMaxDepthOfChilds(gameObject);
        // The slot array holds 3 entries, and slot n (numbered from 1) is stored at index n-1. A
        // slot is empty when its entry or its cm is null. Before Start this count is 0, so every
        // slot loop does nothing.
        chooseCardsCount = cardsHasBeenChoosen.Length;
        Init();
	}

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="parent"></param>
    public static void ShowFenghuangCompound(Transform parent) {
        // Loads the prefab from Resources and parents it under parent with zero local position and
        // unit scale; Start then runs on that instance.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Compound/FenghuangCompound")) as GameObject;
        Transform tran = go.transform;
        tran.parent = parent;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init() {
        tipLabel.text=Strings._(Strings.FenghuangCompoundTip);
        // The cost stays at 0 until a full, valid set is previewed.
        SetLabelCost(0);
    }

    /// <summary>
    /// 添加卡牌1
    /// </summary>
    void OnClickAddCardOne() {
        // Slot numbers passed to OnChooseCard start at 1.
        OnChooseCard(1);
    }
    /// <summary>
    /// 添加卡牌2
    /// </summary>
    void OnClickAddCardTwo() {
        OnChooseCard(2);
    }
    /// <summary>
    /// 添加卡牌3
    /// </summary>
    void OnClickAddCardThree() {
        OnChooseCard(3);
    }

    void OnChooseCard(int cardIndex) {
        //筛选材料卡排除已经使用了的卡牌
        _materialCards = CardSystem.GetInstance().MaterialCards;
        List<CardModel> resultCards = new List<CardModel>();
        List<CardModel> choosedCards = new List<CardModel>();
        // Collects the models of filled slots, including the slot being changed, so its current
        // card is excluded as well.
        for (int j = 0; j < chooseCardsCount;j++ ) {
            LoadCardBase alreadyAddCardCtrl = cardsHasBeenChoosen[j];
            if (alreadyAddCardCtrl != null && alreadyAddCardCtrl.cm!=null) {
                choosedCards.Add(alreadyAddCardCtrl.cm);
            }
        }
        //如果没有已经选择的卡牌则选择全部可用的凤凰令
        if (choosedCards == null || choosedCards.Count == 0) {
            resultCards = _materialCards;
        } else {
            // Exclusion compares models with ==. The inner loop breaks on a match, and a card is
            // added only when the last index passes with no match. With chosen [A,B] and material
            // [A,C], A breaks at j=0, while C passes j=0 and j=1, so the result is [C].
            for (int i = 0; i < _materialCards.Count; i++) {
                for (int j = 0; j < choosedCards.Count; j++) {
                    if (_materialCards[i] == choosedCards[j]) {
                        //利用了的跳出循环，不添加进入
                        break;
                    }
                    //未被选择的放入
                    if (j >= (choosedCards.Count -1)) {
                        resultCards.Add(_materialCards[i]);
                    }
                }
            }
        }
        Debug.Log("resultCardCount "+resultCards.Count);
        // The slot number is stored in a static field so OnChooseCardSuccess knows which slot the
        // picked card belongs to.
        currentCardIndex = cardIndex;
        // OnChooseCardSuccess receives the pick; the second delegate leaves item colouring
        // untouched.
        MaterialsCardsCtrl.ShowMaterialCards(resultCards, materialFrameAnchor.transform, 200, Strings._(Strings.MaterialCard),
            OnChooseCardSuccess, delegate(LoadCardBase loadCtrl,MaterialsCardItemCtrl itemCtrl) {
                //不需要颜色
            }
            );
    }

    /// <summary>
    /// 卡牌选择完毕
    /// </summary>
    /// <param name="loadCtrl"></param>
    /// <param name="closeCtrl"></param>
    void OnChooseCardSuccess(LoadCardBase loadCtrl, MaterialsCardsCtrl closeCtrl,MaterialsCardItemCtrl itemCtrl) {
        // A null cm means nothing was picked, so the list just closes.
        if (loadCtrl.cm == null) {
            Debug.Log("noChoose");
            closeCtrl.CloseMaterialWindow();
            return;
        }

        //获取选择的位置
        GameObject cardAnchor = currentCardIndex == 1 ? cardAnchorOne : currentCardIndex == 2 ? cardAnchorTwo : currentCardIndex == 3 ? cardAnchorThree : null;
        if (cardAnchor == null) {
            Debug.LogError("不知道现在是选哪个位置的卡牌");
            return;
        }

        Debug.Log("换下位置 " + currentCardIndex+"的凤凰令");
        //替换卡牌
        DestoryOldCard(cardAnchor.transform);
        cardsHasBeenChoosen[currentCardIndex - 1] = loadCtrl;
        loadCtrl.transform.parent = cardAnchor.transform;
        //动画移动卡牌到正确位置
        TweenPosition tween = TweenPosition.Begin(loadCtrl.gameObject, 0.5f, Vector3.zero);
        tween.onFinished = OnFinishMoveCardToAnchor;
        TweenScale.Begin(loadCtrl.gameObject, 0.5f, new Vector3(0.45f, 0.45f, 1));
        tween.method = UITweener.Method.EaseOut;
        // Lowers the depths of the moved card's widgets by 190.
        Common.AddDepthOfChilds(loadCtrl.gameObject, -190);

        //关闭列表
        closeCtrl.CloseMaterialWindow();
    }

    void OnFinishMoveCardToAnchor(UITweener tween){
        //预览卡牌
        PreviewResult();
    }

    /// <summary>
    /// 所消耗的魂
    /// </summary>
    /// <param name="costSoul"></param>
    void SetLabelCost(int costSoul) {
        // _expend is kept for the soul check in JudgeIfCanBeCompound. "#" in the localized text is
        // replaced by the number, so 300 shows in place of "#".
        _expend = costSoul;
        costLabel.text = Strings._(Strings.Soul).Replace("#",costSoul+"");

    }

    void OnFinishFlyToPreviewDestroy(UITweener tween) {
        // Unsubscribes and then destroys the temporary preview copy.
        tween.onFinished -= OnFinishFlyToPreviewDestroy;
        Destroy(tween.gameObject);
    }

    void OnFinishFlyToPreviewRelod(UITweener tween) {
        tween.onFinished -= OnFinishFlyToPreviewRelod;
        LoadCardBase ctrl = tween.GetComponent<LoadCardBase>();
        // With a maximum of 5, cards at level 4 or higher are refused here. Otherwise a card built
        // from the configured "card_id_material" id gets the copy's level plus one, so level 2
        // previews as 3.
        if (ctrl.cm.rebirthTimes >= Common.GetMaxRebirthTimes() -1) {
            AlertManager.ShowMini(Strings._(Strings.RebirthToMax));
            Debug.Log("已经是最大星级凤凰令");
            return;
        }
        int cardId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
        CardModel cm = new CardModel().InitLibCard(cardId);
        cm.rebirthTimes = ctrl.cm.rebirthTimes + 1;
        // A new model is assigned, so the slot card that shares the old model through
        // ConstructSameCard is not changed.
        ctrl.cm = cm;
        ctrl.ReLoad(null);
    }

    void DestoryOldCard(Transform cardAnchor) {
        // Removes every child under the given anchor.
        Common.ClearAllOldContents(cardAnchor);
    }

    ////////////////////////按钮点击/////////////////

    /// <summary>
    /// 合成
    /// </summary>
    void OnClickCompound() {
        // JudgeIfCanBeCompound shows its own alerts; this method only stops.
        bool canBeCompound = JudgeIfCanBeCompound();
        if (!canBeCompound) {
            Debug.Log("不满足条件，不能合成");
            return;
        }

        string cardsId = string.Empty;
        // Builds the id list with a trailing comma, so pcIds 11, 12 and 13 give "11,12,13,".
        for (int i = 0; i < 3; i++) {
            if (cardsHasBeenChoosen[i] == null || cardsHasBeenChoosen[i].cm == null) {
                Debug.Log("err! cardsHasBeenChoosen[i]==null, i==" + i);
                return;
            }
            int id = cardsHasBeenChoosen[i].cm.pcId;
            cardsId += id + ",";
        }

        // The flag is raised for the compound request and cleared only after the player info
        // refresh returns.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.CompoundFenghuang, true, cardsId,
            delegate(ushort m, ushort s, Dictionary<string, object> rst) {
                // After compounding, player info is refreshed first. Then the card system is
                // updated, all four anchors are cleared and the cost is reset.
                DataHelper.GetInstance().UpdatePlayerInfoAsync(
                    delegate(ushort m2, ushort s2, Dictionary<string, object> rst2) {
                        NetLoading.needShowAwardsDialog = false;
                        //更新卡牌系统
                        CardSystem.GetInstance().UpdateCardSystem(null);

                        //销毁旧的预览
                        DestoryOldCard(cardAnchorOne.transform);
                        DestoryOldCard(cardAnchorTwo.transform);
                        DestoryOldCard(cardAnchorThree.transform);
                        DestoryOldCard(cardAnchorPreview.transform);
                        SetLabelCost(0);
                    }
                    );
            }
            );
    }

    /// <summary>
    /// 判断是否满足可合成的条件
    /// </summary>
    /// <returns></returns>
    bool JudgeIfCanBeCompound() {
        // Slots are checked in order and the loop stops at the first failure: an empty slot, a
        // level different from the previous slot, or a level at or above max-1. The soul check
        // runs regardless, so two alerts can appear.
        bool canBeCompound = true;
        for (int i = 0; i < chooseCardsCount;i++ ) {
            if (cardsHasBeenChoosen[i] == null || cardsHasBeenChoosen[i].cm==null) {
                //个数不足
                canBeCompound = false;
                AlertManager.ShowMini(Strings._(Strings.FenghuangCompoundNumLess));
                Debug.Log("个数不足");
                break;
            } 
            if(i>0){
                if (cardsHasBeenChoosen[i].cm.rebirthTimes != cardsHasBeenChoosen[i-1].cm.rebirthTimes)
                {
                    //星级不匹配
                    canBeCompound = false;
                    AlertManager.ShowMini(Strings._(Strings.FenghuangCompoundStarNoMatch));
                    Debug.Log("3张凤凰令不匹配");
                    break;
                }
            }
            if(cardsHasBeenChoosen[i].cm.rebirthTimes >= Common.GetMaxRebirthTimes() -1){
                //存在最大星级凤凰令
                canBeCompound = false;
                AlertManager.ShowMini(Strings._(Strings.FenghuangCompoundHasMax));
                Debug.Log("有最大星级凤凰令存在");
                break;
            }
        }

        //花费魂不满足
        if (RoleData.Own().Soul < _expend) {
            AlertManager.ShowMini(Strings._(Strings.MoreSoulRequired));
            canBeCompound = false;
        }
        return canBeCompound;
    }

    /// <summary>
    /// 一键填充卡牌
    /// </summary>
    void OnClickFill() {
        AutoFillCard();
    }
    /// <summary>
    /// 随机填充卡片
    /// </summary>
    void AutoFillCard() {
        Debug.Log("自动填充"+autoFill+"星凤凰令");
        // Takes only cards whose rebirthTimes equals autoFill.
        _materialCards = CardSystem.GetInstance().MaterialCards;
        if (_materialCards == null || _materialCards.Count == 0) {
            AlertManager.ShowMini(Strings._(Strings.NoFenghuangMaterial));
            Debug.Log("没有材料卡");
            return;
        }

        List<CardModel> selectedCards = new List<CardModel>();
        for (int i = 0; i < _materialCards.Count;i++ ) {
            CardModel cardItem = _materialCards[i];
            if (cardItem.rebirthTimes == autoFill) {
                selectedCards.Add(cardItem);
            }
        }

        // When no card has this level, the level advances 0, 1, 2 and back to 0, and the method
        // retries.
        if(selectedCards==null || selectedCards.Count==0){
            if (autoFill < 2) {
                autoFill++;
            } else {
                autoFill = 0;
            }
            //没有适合的凤凰令则尝试下一星级
            AutoFillCard();
            return;
        }

        int _announceCardCount = selectedCards.Count;
        CardModel[] pre = new CardModel[chooseCardsCount];
        // pre holds up to three models. With only 2 matching cards, slot 3 stays empty and the
        // preview stops with "not full".
        if (_announceCardCount < chooseCardsCount) {
            //如果可用的凤凰令不够，则只填充可用的凤凰令
            for(int i = 0;i<_announceCardCount;i++){
                pre[i]=selectedCards[i];
            }

        } else {
            //选择可用的前3张凤凰令
            for (int i = 0; i < chooseCardsCount;i++ ) {
                pre[i] = selectedCards[i];
            }
        }

        //清理数据
        DestoryOldCard(cardAnchorOne.transform);
        DestoryOldCard(cardAnchorTwo.transform);
        DestoryOldCard(cardAnchorThree.transform);
        DestoryOldCard(cardAnchorPreview.transform);
        for (int i = 0; i <chooseCardsCount;i++ ) {
            cardsHasBeenChoosen[i] = null;
        }
        for (int i = 0; i < chooseCardsCount;i++ ) {
            GameObject cardAnchor = i == 0 ? cardAnchorOne : i == 1 ? cardAnchorTwo : i == 2 ? cardAnchorThree : null;
            CardModel cm = pre[i];
            if (cm != null) {
                // Uses the same 0.45 scale as a card placed by hand.
                LoadSimpleCard card = LoadSimpleCard.ShowSimpleCard(null, cm, cardAnchor, Vector3.zero,0.45f);
                cardsHasBeenChoosen[i]=card;
            }
        }
        // The preview runs at once, since these cards are not tweened in.
        PreviewResult();

        // After a successful fill the level advances, so the next press tries the next level; a
        // fill at 0 leaves autoFill at 1.
        if (autoFill < 2) {
            autoFill++;
        } else {
            autoFill = 0;
        }
    }  

    /// <summary>
    /// 预览结果
    /// </summary>
    void PreviewResult() {
        // Every call first clears the old preview, then quietly stops if any slot is empty.
        DestoryOldCard(cardAnchorPreview.transform);
        for (int i = 0; i < chooseCardsCount; i++) {
            if (cardsHasBeenChoosen[i] == null || cardsHasBeenChoosen[i].cm == null) {
                Debug.Log("还没选满:" + i);
                return;
            }
        }

        //3张星级符合条件则显性消耗
        for (int i = 0; i < chooseCardsCount;i++ ) {
            if(i>0){
                if (cardsHasBeenChoosen[i].cm.rebirthTimes != cardsHasBeenChoosen[i-1].cm.rebirthTimes)
                {
                    AlertManager.ShowMini(Strings._(Strings.FenghuangCompoundStarNoMatch));
                    Debug.Log("凤凰令不匹配");
                    return;
                }
            }
            if(cardsHasBeenChoosen[i].cm.rebirthTimes >= Common.GetMaxRebirthTimes() -1){
                AlertManager.ShowMini(Strings._(Strings.FenghuangCompoundHasMax));
                Debug.Log("有最大星级凤凰令存在");
                return;
            }
        }

        // The cost is looked up by slot 0's level, which all slots share at this point; a
        // non-numeric value makes int.Parse throw.
        string costVal = ConfigSystem.GetInstance().GetParamByKey("compound_fenghuang_expend", cardsHasBeenChoosen[0].cm.rebirthTimes);
        int costSoul = int.Parse(costVal);
        SetLabelCost(costSoul);

        // Copies are used, so the slot cards stay in place.
        GameObject card1 = ConstructSameCard(cardsHasBeenChoosen[0].gameObject);
        GameObject card2 = ConstructSameCard(cardsHasBeenChoosen[1].gameObject);
        GameObject card3 = ConstructSameCard(cardsHasBeenChoosen[2].gameObject);

        //增加层级
        Common.AddDepthOfChilds(card1, 35);
        Common.AddDepthOfChilds(card2, 35);
        Common.AddDepthOfChilds(card3, 35);


        //复制卡牌
        card1.transform.parent = cardAnchorPreview.transform;
        card2.transform.parent = cardAnchorPreview.transform;
        card3.transform.parent = cardAnchorPreview.transform;
        //tween飞到指定位置，飞到指定位置后再刷新
        TweenPosition.Begin(card1,previewFlyduration,Vector3.zero).onFinished +=OnFinishFlyToPreviewDestroy;
        TweenPosition.Begin(card2,previewFlyduration, Vector3.zero).onFinished += OnFinishFlyToPreviewDestroy;
        TweenPosition.Begin(card3,previewFlyduration, Vector3.zero).onFinished += OnFinishFlyToPreviewRelod;

        TweenScale.Begin(card1, previewFlyduration, new Vector3(0.6f, 0.6f, 1));
        TweenScale.Begin(card2, previewFlyduration, new Vector3(0.6f, 0.6f, 1));
        TweenScale.Begin(card3, previewFlyduration, new Vector3(0.6f, 0.6f, 1));
    }

    GameObject ConstructSameCard(GameObject originCard){
        // Instantiates CardPrefab under the original's parent with the same world position and
        // local scale, hides its OK button, and shares the original's model reference.
        GameObject tempCard = Instantiate(CardPrefab) as GameObject;
        LoadCardBase loadingCard = originCard.GetComponent<LoadCardBase>();
        tempCard.GetComponent<ClickCardBehaviour>().isNeedShowBtnOK = false;
        Transform tran = tempCard.transform;
        Transform tranOrigin = originCard.transform;
        tran.parent = tranOrigin.parent;
        tran.position = tranOrigin.position;
        tran.localScale = tranOrigin.localScale;
        tempCard.name = "temp_card";

        tempCard.GetComponent<LoadCardBase>().cm = loadingCard.cm;
        return tempCard;
    }
}
