/*
 * Models a card-pack purchase activity and drives its panel. Show instantiates the prefab, and
 * Init stores the activity, shared description and pack data, loads the three images, shows the
 * first single and ten-draw cost, and renders the next-card preview. Each buy button goes through
 * requestBuycard, which registers one-shot callbacks on BonuGoodsDialogCtrl and sends the pack id
 * and draw type. On success it updates the countdown and preview from the reply before opening the
 * rewards dialog, and the stored last draw type lets that dialog's continue button repeat the same
 * purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//购买卡包通用数据结构体
public class CardBagCommonData
{
    public string desc;

    public CardBagCommonData(string desc)
    {
        this.desc = desc;
    }
}

//一个卡包数据结构体
public class CardBagData
{
    public int cardBagId;
    /// <summary>
    /// Shown in the countdown label; zero or less switches that label to the already-obtained text.
    /// </summary>
    public int leftToNext;

    //下次出卡
    public List<AwardData> nextCard;

    public string titleImg;
    public string typeTitleImg;
    public string cardBagImg;

    //这个现在是列表了
    public List<AwardData> costOnce;
    /// <summary>
    /// Init shows only the first entry of this list and of costOnce, so both need at least one
    /// element.
    /// </summary>
    public List<AwardData> costTen;

    public CardBagData(int cardBagId, int leftToNext, List<AwardData> nextCard,
        string titleImg, string typeTitleImg, string cardBagImg, List<AwardData> costOnce, List<AwardData> costTen)
    {
        this.cardBagId = cardBagId;
        this.leftToNext = leftToNext;
        this.nextCard = nextCard;
        this.titleImg = titleImg;
        this.typeTitleImg = typeTitleImg;
        this.cardBagImg = cardBagImg;
        this.costOnce = costOnce;
        this.costTen = costTen;
    }
}

public class ActivityCardBagCtrl : MonoBehaviour
{
    #region ui

    //头图
    public GameObject typeTitleImgGo;
    
    //第二用图
    public GameObject titleImgGo;
    
    //卡包模型图
    public GameObject cardBagImgGo;
    
    //描述用文字
    public UILabel descLabel;

    //再买次倒计时左侧文字
    public UILabel nextTimeLabelLeft;

    //再买次倒计时右侧文字
    public UILabel nextTimeLabelRight;

    //下次出卡
    public GameObject nextCardAnchor;
    public GameObject costOnceAnchor;
    public GameObject costTenAnchor;

    //左手边下次出卡容器
    public GameObject nextCardGo;

    //抽卡按钮左文字
    public UILabel singalBtnLabel;

    //抽卡按钮右文字
    public UILabel tenBtnLabel;

    #endregion

    #region 数据

    private ActivityItemData _currTitleData;
    private CardBagCommonData _currCommonData;
    private CardBagData _currData;

    private ActivityScene _parentCtrl;

    private LoadCard nextCardLoad;

    #endregion

    //单抽or十连抽
    private enum BuyType
    {
        None = 0,
        Once = 1,
        /// <summary>
        /// The numeric value is sent to the server as the draw type, so Ten is 3, not 10.
        /// </summary>
        Ten = 3
    };

    /// <summary>
    /// Remembered so the continue button in the rewards dialog can repeat the same draw.
    /// </summary>
    private BuyType _lastBuyType;
    void Start()
    {
        singalBtnLabel.text = Strings._(Strings.ThatCard[(int) (BuyType.Once)]);
        tenBtnLabel.text = Strings._(Strings.ThatCard[2]);
    }

    void Update()
    {

    }

    public static void Show(ActivityItemData titleData, Transform anchor, CardBagCommonData commData, CardBagData data, 
        ActivityScene activityCtrl)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/CardBag")) as GameObject;
        Transform goTrans = prefab.transform;
        goTrans.parent = anchor;
        goTrans.localPosition = Vector3.zero;
        goTrans.localScale = Vector3.one;
        ActivityCardBagCtrl ctrl = prefab.GetComponent<ActivityCardBagCtrl>();
        ctrl.Init(titleData, commData, data, activityCtrl);
    }

    private void Init(ActivityItemData titleData, CardBagCommonData commData, CardBagData data,
        ActivityScene activityCtrl)
    {
        _currTitleData = titleData;
        _currCommonData = commData;
        _currData = data;
        _parentCtrl = activityCtrl;
        descLabel.text = commData.desc;
        // Title images come from the Language folder and the pack image from OtherTextures, each
        // as its name plus .png.
        TextureLoader.BeginLoad(typeTitleImgGo, "Language/" + data.typeTitleImg + ".png");
        TextureLoader.BeginLoad(titleImgGo, "Language/" + data.titleImg + ".png");
        TextureLoader.BeginLoad(cardBagImgGo, "OtherTextures/" + data.cardBagImg + ".png");
        AwardItemUICtrl.ShowCost(data.costOnce[0], costOnceAnchor, Vector3.zero, 0, 1.0f,true,"3DUI");
        AwardItemUICtrl.ShowCost(data.costTen[0], costTenAnchor, Vector3.zero, 0, 1.0f,true,"3DUI");
        refreshNextCard();
    }

    private void refreshNextCard()
    {
        CardModel nextCardModel = null;
        // With no preview list, an empty list or a null card in its first entry, the next-card
        // panel is hidden and an error is logged.
        if (_currData.nextCard == null || _currData.nextCard.Count < 1)
        {
            nextCardGo.SetActive(false);
            Debug.LogError("没有下次出卡");
            return;
        }
        nextCardModel = _currData.nextCard[0].card;
        if (nextCardModel == null)
        {
            nextCardGo.SetActive(false);
            Debug.LogError("没有下次出卡");
            return;
        }
        nextCardGo.SetActive(true);
        nextTimeLabelRight.text = nextCardModel.name;
        if (_currData.leftToNext <= 0)
        {
            nextTimeLabelLeft.text = Strings._(Strings.HasGot);
        }
        else
        {
            // The tip text carries a # placeholder for the remaining count; with leftToNext = 3
            // the # becomes 3.
            nextTimeLabelLeft.text = Strings._(Strings.CardBagActivityTip).Replace("#", _currData.leftToNext.ToString());
        }
        // The anchor is cleared before the new card is shown, and its LoadCard is kept so the
        // model can be reloaded once the rewards dialog closes.
        Common.ClearAllOldContents(nextCardAnchor.transform);
        GameObject cardObj =  LoadCard.ShowCard(null, nextCardModel, nextCardAnchor, Vector3.zero, 0.5f, 15, false, true, false, null, false);
        nextCardLoad = cardObj.GetComponent<LoadCard>();
        cardObj.transform.localRotation = Quaternion.identity;
    }
    
    private void OnClickOnce()
    {
        requestBuycard(BuyType.Once);
    }

    private void OnClickTen()
    {
        requestBuycard(BuyType.Ten);
    }

    //购买卡包 type为1 一次，为3 十次
    private void requestBuycard(BuyType type)
    {

        // Purchases stop before any request when Common reports the card limit is reached.
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }
        _lastBuyType = type;
        // These static hooks let the rewards dialog show a continue button and route its click
        // back here; each hook clears itself after one use.
        BonuGoodsDialogCtrl.onInitGoOnBtn = OnInitGoOnBtn;
        BonuGoodsDialogCtrl.onDoClickGoOnBtn = OnDoClickGoOnBtn;
        // Both NetLoading popups are switched off for this request; the reply turns the bonus-card
        // flag back on and shows rewards through its own dialogs.
        NetLoading.needShowAwardsDialog = false;
        NetLoading.needShowBonusCard = false;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("activity_id", _currTitleData.id);
        // The param field joins pack id and draw type with a semicolon, e.g. pack 5 bought as a
        // ten-draw sends 5;3.
        parameters.Add("param", _currData.cardBagId + ";" + ((int)type).ToString());
        DataHelper.GetInstance().SendDataAsync((ushort)ServiceType.ActivityObj, (ushort)ObjDefS2CProto.CDC_BUY_CARD,
        parameters, true,
          (ushort m, ushort s, Dictionary<string, object> rst) =>
          {
              NetLoading.needShowBonusCard = true;
              // resultMsg holds a numeric code: 0 is success, while 1 and 9 each show a localised
              // alert.
              int resultCode = int.Parse(rst["resultMsg"].ToString());
              if (resultCode == 0)
              {
                  List<AwardData> showList = new List<AwardData>();
                  if (rst.ContainsKey("out_else_awards"))
                  {
                      //卡包里的奖励是在金币奖励之前给的
                      string cardAwards = rst["out_else_awards"].ToString();
                      if (!String.IsNullOrEmpty(cardAwards))
                      {
                          List<AwardData> cardAwardList = AwardSystem.GetAwardsByNetRst(rst, "out_else_awards");
                          showList = cardAwardList;
                      }

                      // This runs whenever the key is present, even with an empty award string, in
                      // which case an empty list is passed.
                      NetLoading.JudgeAddAndShowAwards(showList);
                  }

                  if (showList.Count > 0)
                  {
                      AwardElseDialogCtrl.Show(showList,null, true);
                  }

                  //记录时间和下次奖励显示
                  string[] outParams = rst["out_params"].ToString().Split(new char[] { ';' });
                  // The second semicolon-separated field of out_params becomes the new leftToNext;
                  // e.g. out_params 5;2 gives 2.
                  int leftTime = int.Parse(outParams[1].ToString());

                  List<AwardData> nextCardList = AwardSystem.PreviewAwardsByNetRst(rst, false,
                      "s_awards_yl");
                  _currData.leftToNext = leftTime;
                  _currData.nextCard = nextCardList;
                  refreshNextCard();
                  List<AwardData> showAwardList = NetLoading.lastAwards;
                  // The dialog lists NetLoading.lastAwards, and its close callback reloads the
                  // preview card model if one was created.
                  BonuGoodsDialogCtrl.Show(showAwardList, _parentCtrl.gameObject,
                      (bool hasShow) =>
                      {
                          if (nextCardLoad != null)
                          {
                              nextCardLoad.ReLoad(null, false);
                          }
                      }
                      );
              }
              else if (resultCode == 1)
              {
                  // Cleared so the continue-button setup is not left registered after a failed
                  // purchase.
                  BonuGoodsDialogCtrl.onInitGoOnBtn = null;
                  AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
              }
              else if (resultCode == 9)
              {
                  BonuGoodsDialogCtrl.onInitGoOnBtn = null;
                  AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired));
              }
          });
    }

    void OnInitGoOnBtn(GameObject btnGoOn, GameObject btnGoBack, GameObject TS, UILabel tsValue)
    {
        // Runs once: it unregisters itself, shows the continue button and relabels it for buying
        // more cards.
        BonuGoodsDialogCtrl.onInitGoOnBtn = null;
        btnGoOn.SetActive(true);
        btnGoOn.GetComponentInChildren<UILabel>().text = Strings._(Strings.GoOnBuyCards);
    }

    void OnDoClickGoOnBtn()
    {
        BonuGoodsDialogCtrl.onDoClickGoOnBtn = null;
        // Repeats the stored draw type; requestBuycard registers both hooks again, so each
        // continue press sets up another one-shot round.
        requestBuycard(_lastBuyType);
    }
}
