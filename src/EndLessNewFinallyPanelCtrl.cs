/*
 * Shows the endless-run result panel. setUI switches between the win and lose button sets and
 * fills the defense, kill and elapsed-time labels from the current level's endless data. On a win
 * it also starts a countdown that steps once per second and, at zero, calls OnClkGoBattle by
 * itself to enter the next battle. The lose side sends a reset request to the server, turns the
 * reply into a card list sorted by rank, and then enters battle. _isvictory, set in setUI, decides
 * where the return button leads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 无穷塔通关结算界面
/// </summary>
public class EndLessNewFinallyPanelCtrl : MonoBehaviour
{
    public GameObject winButton;
    public GameObject loseButton;
    //一共击破防线
    public UILabel hasDefense;
    //击杀量
    public UILabel KillNum;
    //穿过时间
    public UILabel time;

    public UILabel victorytip;
    public UILabel victoryRetrun;
    public UILabel victoryBattle;
    public UILabel fiedReturn;
    public UILabel fuhuoBtn;

    public FinallyDialogCtrl finallyCtrl;

    //复活消耗
    public GameObject costAnchor;

    public UILabel countDown;
    public int countDownStart;
    private bool _isvictory;
    private int _remainTime;

    private void Awake()
    {
        victoryRetrun.text = Strings._(Strings.WinReturn);
        fiedReturn.text = Strings._(Strings.Return);
        victoryBattle.text = Strings._(Strings.GoBattle);
        countDown.gameObject.SetActive(false);
        fuhuoBtn.text = Strings._(Strings.JinGeFuHuo);
        // Reads the first entry of finallyCtrl.awardCost, so that array must hold at least one
        // element when the panel wakes.
        AwardItemUICtrl.ShowCost(finallyCtrl.awardCost[0],costAnchor);
    }

    void startCountDown()
    {
        countDown.gameObject.SetActive(true);
        countDown.transform.localScale = new Vector3(40f, 40f, 0);
        StartCoroutine(setTip(countDownStart));
    }

    /// <summary>
    /// Counts down from seconds and refreshes the label once per second. With seconds at 3 it shows
    /// 3, 2 and 1, and at zero it hides the label, enters battle and closes any open
    /// AwardElseDialogCtrl. A start value of zero or less skips the loop, so no automatic battle
    /// entry happens.
    /// </summary>
    private IEnumerator setTip(int seconds)
    {
        _remainTime = seconds;
        while(_remainTime > 0)
        {
            countDown.text = _remainTime.ToString();
            yield return new WaitForSeconds(1f);
            _remainTime--;
            if (_remainTime <= 0)
            {
                countDown.gameObject.SetActive(false);
                OnClkGoBattle();

                if (AwardElseDialogCtrl.inst != null)
                {
                    AwardElseDialogCtrl.inst.DestroyThis();
                }
            }
        }
    }

    /// <summary>
    /// Should run after Awake and records the outcome for OnClkReturn. If the level has no endless
    /// data, the buttons are still switched but the stat labels keep their old text and no
    /// countdown starts.
    /// </summary>
    public  void setUI(bool isvictory)
    {
        _isvictory = isvictory;
        if (isvictory)
        {
            winButton.SetActive(true);
            loseButton.SetActive(false);

            victorytip.text = Strings._(Strings.EndlessJianGevictoryTip);
            
        }
        else
        {
            winButton.SetActive(false);
            loseButton.SetActive(true);
        }

        EndLessNewData endLessNewData = LevelModel.CurrentLevel.endlessNewData;
        if (endLessNewData == null)
        {	
            return;
        }

        Debug.Log(endLessNewData.curGroupNum+","+ endLessNewData.curHasBattleNum);
        if (isvictory)
        {
            // Example with curGroupNum 3 and curHasBattleNum 2: a win shows (3-1)+2 = 4 and a loss
            // shows 3-2+2 = 3, so a loss always counts one fewer.
            hasDefense.text = Strings._(Strings.HasDefense).Replace("#", ((endLessNewData.curGroupNum - 1) + endLessNewData.curHasBattleNum).ToString());
        }
        else
        {
            hasDefense.text = Strings._(Strings.HasDefense).Replace("#", (endLessNewData.curGroupNum - 2 + endLessNewData.curHasBattleNum).ToString());
        }
        KillNum.text = Strings._(Strings.killNum).Replace("#", endLessNewData.killNum.ToString());
        // Elapsed time is the server clock minus the run's beginTime, written as the raw
        // difference with no formatting.
        time.text = Strings._(Strings.CostTime).Replace("#", (TimeSystem.GetInstance().ServerTime - endLessNewData.beginTime).ToString());


        if (isvictory)
        {
            startCountDown();
            
        }
    }

    /// <summary>
    /// A win goes to the endless card setup scene. A loss first sets the static endless-mode and
    /// shortcut flags on ChapterController, then goes to the chapter map.
    /// </summary>
    void OnClkReturn()
    {

        if (_isvictory)
        {
            App.Forward(Scenes.EndLessSetCard);
        }
        else
        {
            ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
            ChapterController.IsShortCut = true;
            App.Forward(Scenes.MapChapter);

        }
    }

    void OnClkeFuHuoAndBattle()
    {
        // The callback ignores a null reply and branches on result_out: 0 builds the card list and
        // enters battle, 1 and 1001 each show a message, and any other value does nothing.
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessNewReset, false, string.Empty, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            if (rst == null)
            {
                return;
            }

            int resultId = int.Parse(rst["result_out"].ToString());

            List<EndLessCardData> jinGeData = new List<EndLessCardData>();
            jinGeData.Clear();

            if (resultId == 0)
            {
                Dictionary<string, object> allcoll = rst["jggroup"] as Dictionary<string, object>;
                // Each entry under jggroup becomes one EndLessCardData. If any pcard_id is not
                // among the owned cards, the whole callback returns, so no battle starts even when
                // the earlier cards were fine.
                foreach (string item in allcoll.Keys)
                {
                    Dictionary<string, object> jinggeCard = new Dictionary<string, object>();
                    jinggeCard = allcoll[item] as Dictionary<string, object>;
                    CardModel card = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(jinggeCard["pcard_id"].ToString()));



                    if (card == null)
                    {

                        return;
                    }

                    int rankid = int.Parse(jinggeCard["card_seration"].ToString());
                



                    EndLessCardData data = new EndLessCardData();
                    data.cardId = int.Parse(jinggeCard["pcard_id"].ToString());
                    int state = int.Parse(jinggeCard["card_state"].ToString());

                    // A card_state other than 0 or 2 leaves cardState unassigned by this branch.
                    if (state == 0)
                    {
                        data.cardState = EndLessCardState.none;
                    }
                    else if (state == 2)
                    {
                        data.cardState = EndLessCardState.dead;
                    }

                    data.isChuZhan = int.Parse(jinggeCard["has_ready"].ToString()) == 1 ? true : false;

                    int hp = int.Parse(jinggeCard["card_hp"].ToString());
                    // A card in the none state with card_hp 0 takes the owned card's hp, a dead
                    // card gets 0, and any other card keeps the server's card_hp.
                    if (data.cardState == EndLessCardState.none && hp == 0)
                    {
                        data.cardHp = card.hp;
                    }
                    else if (data.cardState == EndLessCardState.dead)
                    {
                        data.cardHp = 0;
                    }
                    else
                    {
                        data.cardHp = int.Parse(jinggeCard["card_hp"].ToString());

                    }
                    data.rankId = rankid;
                    jinGeData.Add(data);
                }

                // The list is ordered by ascending rankId before battle entry, and the literal 10
                // is passed as the second argument.
                jinGeData.Sort(sortByRankId);
                int fuhuo = 10;

                Common.EndLessEnterBattle(jinGeData, fuhuo, false);
            }

            else if (resultId == 1)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
            }

            else if (resultId == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.EndlessNewResetTipNoCount));
             }


        });


    }

    /// <summary>
    /// Comparison for List.Sort that returns -1, 0 or 1 so a lower rankId comes first. Equal ranks
    /// may come out in any order, because List.Sort is not stable.
    /// </summary>
    private static int sortByRankId(EndLessCardData a, EndLessCardData b)
    {
        if (a.rankId > b.rankId)
        {
            return 1;
        }
        else if (a.rankId < b.rankId)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Enters battle with TiBuList and fuHuoLingNum from the current endless data, then closes the
    /// dialog through finallyCtrl. The win countdown also reaches this method when it hits zero.
    /// </summary>
    void OnClkGoBattle()
    {
        EndLessNewData endLessData = LevelModel.CurrentLevel.endlessNewData;
        Common.EndLessEnterBattle(endLessData.TiBuList, endLessData.fuHuoLingNum);
        finallyCtrl.frameCtrl.DestoryDialog();
    }




}
