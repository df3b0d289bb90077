/*
 * Runs the pre-battle countdown in endless battles, then starts the fight and shows the wave's
 * defense number. statrtCountDown caches the battle controller and starts the SetTip coroutine.
 * When the count reaches zero, OnCountDownFinished snaps every living card to its formation spot,
 * disables the formation colliders and calls StartBattle. setDefenseNum then shows and animates
 * the defense banner.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class countDownInBattle : MonoBehaviour {

    public EndlessNewBattleUICtrl endlessNewBattleUICtrl;
    public UISprite countDownSprite;

    public GameObject defenseorBossGameObject;
    private BattleLogic.BattleFieldController BattleCtrl;
    public UILabel defenseNumValue;
    public GameObject boss;
    public GameObject defenseNum;
    private float _timeReamin = 0;
    private int _lastSecond = 0;
    private bool _isRun = false;
    private string _countDownSpriteName = "n_rank_#";
    private float _animDur = 0.90f;
    void Awake()
    {
        countDownSprite.gameObject.SetActive(false);
        defenseorBossGameObject.SetActive(false);
    }


    /// <summary>
    /// endlessNewBattleUICtrl.bfCtrl must be ready before this call, since OnCountDownFinished uses
    /// the cached controller.
    /// </summary>
    public void statrtCountDown(int seconds)
    {
        BattleCtrl = endlessNewBattleUICtrl.bfCtrl;

        countDownSprite.gameObject.SetActive(true);
        defenseorBossGameObject.SetActive(false);
        defenseorBossGameObject.transform.localPosition = Vector3.zero;
        this._lastSecond = seconds;
        _isRun = true;

        StartCoroutine("SetTip", seconds);
    }

    IEnumerator SetTip(int seconds)
    {
        _timeReamin = seconds;
        while (_timeReamin > 0)
        {
            yield return new WaitForSeconds(0.1f);
            countDownSprite.transform.localScale = new Vector3(78, 91, 1.0f);
            // Each step shows the sprite for the remaining seconds, so 3 gives n_rank_3, and
            // shrinks it from 78x91 to 42x49. With the 0.1 s wait, each number lasts about one
            // second.
            countDownSprite.spriteName = _countDownSpriteName.Replace("#", _timeReamin.ToString());

            TweenScale.Begin(countDownSprite.gameObject, _animDur, new Vector3(42, 49, 1.0f));
            yield return new WaitForSeconds(_animDur);
            _timeReamin--;
            if (_timeReamin <= 0)
            {

                countDownSprite.gameObject.SetActive(false);

                _isRun = false;
                // The battle starts before the defense banner appears.
                OnCountDownFinished();
                setDefenseNum();
                
            }
        }
    }
    void Update()
    {
        if (BattleLogic.BattleFieldUIController.isPause)
        {
            return;
        }
        if (BattleOption.NeedPauseFormCountDown)
        {
            return;
        }

    }

    void setDefenseNum()
    {
        EndLessNewData saveData = LevelModel.CurrentLevel.endlessNewData;

        if (saveData == null)
        {
            return;
        }

        defenseorBossGameObject.SetActive(true);
        // The defense string is split on ';'. The first part is the number shown, and any second
        // part turns on the boss marker, so 12;1 shows 12 with the boss and 12 shows it without.
        string[] defenseArray = saveData.GetNumDefense().Split(';');
        int defenseNum = int.Parse(defenseArray[0]);
        if (defenseArray.Length > 1)
        {
            boss.SetActive(true);
        }
        else
        {
            boss.SetActive(false);
        }
        defenseNumValue.text = defenseNum.ToString();


        // Restarting by name keeps a single banner animation running: grow to 1.5x, wait 0.5 s,
        // then shrink back while sliding to (-345, 50).
        StopCoroutine("moveAnimation");
        StartCoroutine("moveAnimation");
    }
    IEnumerator moveAnimation()
    {
        TweenScale.Begin(defenseorBossGameObject, 0.3f, new Vector3(1.5f, 1.5f, 1.5f));
        yield return new WaitForSeconds(0.5f);
        TweenScale.Begin(defenseorBossGameObject, 0.3f, Vector3.one);
        TweenPosition.Begin(defenseorBossGameObject, 0.3f, new Vector3(-345, 50, 0));

        yield return null;

    }

    //倒计时结束.
    private void OnCountDownFinished()
    {

        StoryGuideDialogCtrl.JudgeAndInterruptGuide();
        //卡牌移动位置.
        List<GameObject> cardList = BattleCtrl.Manager.AliveArmies;
        for (int i = 0; i < cardList.Count; i++)
        {
            BattleLogic.CardController cardController = cardList[i].GetComponent<BattleLogic.CardController>();
            BattleLogic.BattleCardModel csModel = cardList[i].GetComponent<BattleLogic.BattleCardModel>();

            // Positions come from each card's formation coordinates and faction and are applied at
            // once, before the colliders are switched off and the battle starts.
            Vector3 resultPos = BattleLogic.BattleCardModel.CoordinaryToPosition(csModel.FormPos, csModel.Faction);
            cardController.MoveToImmediately(resultPos);
        }

        _isRun = false;

        //删除队形动画.
        this.ClearColliderForFormation();
        //队形动画受触发器影响.
        BattleCtrl.StartBattle();
    }
    //隐藏队形动画的卡牌碰撞体.
    private void ClearColliderForFormation()
    {
        List<GameObject> cardList = BattleCtrl.Manager.AliveArmies;
        for (int i = 0; i < cardList.Count; i++)
        {
            Transform targetTransform = cardList[i].transform.FindChild("BattleCardCollider");
            if (targetTransform)
            {
                targetTransform.collider.enabled = false;
            }
        }
    }


}
