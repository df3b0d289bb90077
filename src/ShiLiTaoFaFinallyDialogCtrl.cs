/*
 * Shows the end-of-expedition result dialog. Show opens the frame and stores the battle state,
 * then RefreshUI asks the server for the result. A win lays out the reward grids and plays the
 * staggered win animation. A defeat plays the lose animation instead. Continuing destroys the
 * frame and forwards to the ShiLiManage scene for each of the three handled states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiLiTaoFaFinallyDialogCtrl : MonoBehaviour
{
    public GameObject WinParent;
    public GameObject LoseParent;
    public GameObject WinBg;
    public GameObject LoseBg;
    public GameObject VictorySign;
    public GameObject FailSign;
    public GameObject FailBg;
    public GameObject CommonAwardParent;
    public GameObject ShiliAwardParent;
    public GameObject SpecialAwardParent;
    public UIGrid CommonAwardAnchor;
    public UIGrid ShiliAwardAnchor;
    public UIGrid SpecialAwardAnchor;
    public UILabel CommonAwardExplation;
    public UILabel ShiliAwardExplation;
    public UILabel SpecialAwardExplation;
    public EffectController WinEffect;
    public Vector3 TargetPos_common;
    public Vector3 TargetPos_shiLi;
    public Vector3 TargetPos_special;
    public Vector3 DeltaPos;
    /// <summary>
    /// Read by the server callback, both animations and SwitchScenes; Show overwrites it before
    /// InitUI runs.
    /// </summary>
    private OtherPlayerShili.EnumBattleState _battleState = OtherPlayerShili.EnumBattleState.Win;

    private Dictionary<int, List<AwardData>> _awardDic = new Dictionary<int, List<AwardData>>();
    private int _battleResult;

    private CommonDialogFrameCtrl _framCtrl;
    /// <summary>
    /// Extra depth from the caller; each reward item is drawn at _addDepth + 10 so it sits above
    /// the dialog.
    /// </summary>
    private int _addDepth;

    public static void Show(OtherPlayerShili.EnumBattleState battleState, int addDepth = 0)
    {
        CommonDialogFrameCtrl framCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiTaoFaFinallyDialog", 1f, addDepth);

        // The dialog cannot be dismissed by the frame itself; it closes only through the continue
        // button.
        framCtrl.canClose = false;
        ShiLiTaoFaFinallyDialogCtrl finishPanel = framCtrl.GetComponentInChildren<ShiLiTaoFaFinallyDialogCtrl>();
        finishPanel._framCtrl = framCtrl;
        finishPanel._battleState = battleState;
        finishPanel._addDepth = addDepth;
        finishPanel.InitUI();
    }

    private void InitUI()
    { 
        RefreshUI();
        ShowLabelContent();
    }

    private void ShowLabelContent()
    {
        CommonAwardExplation.text = Strings._(Strings.CommonAwardExplain, true);
        ShiliAwardExplation.text = Strings._(Strings.ShiliAwardExplain, true);
    }

    private void RefreshUI()
    {
        // Both halves start hidden, so a null server result leaves the dialog empty.
        WinParent.SetActive(false);
        LoseParent.SetActive(false);
        DataHelper dataHelper = DataHelper.GetInstance();
        dataHelper.RequestCommon(CommonReqType.RequestShiLiTaofaResult, false, string.Empty,
            (m, s, rst) =>
            {
                if (rst == null)
                {
                    return;
                }
                else
                {
                    // Only Win and WinPerfect reach the reward path, and only Defeat reaches the
                    // lose path; any other state shows neither half.
                    if (_battleState == OtherPlayerShili.EnumBattleState.Win || _battleState == OtherPlayerShili.EnumBattleState.WinPerfect)
                    {
                        WinParent.SetActive(true);
                        List<AwardData> commonAwardDatas = AwardSystem.GetAwardsByNetRst(rst, "s_awards");
                        // RenkougetCount becomes a single ShiLiPeople award and is passed as the
                        // second argument, so it lands in the ShiLi grid while the special grid
                        // gets null.
                        int getExp = int.Parse(rst["RenkougetCount"].ToString());
                        AwardData expAward = new AwardData(AwardType.ShiLiPeople, getExp, 0);
                        List<AwardData> specialAwardDatas = new List<AwardData>();
                        specialAwardDatas.Add(expAward);
                        ShowWinAwardInfo(commonAwardDatas, specialAwardDatas, null);
                        StartCoroutine(ShowWinAnim());
                    }
                    else if(_battleState == OtherPlayerShili.EnumBattleState.Defeat)
                    {
                        LoseParent.SetActive(true);
                        StartCoroutine(ShowLoseAni());
                    }
                }
            },null,true);
    }

    private void ShowWinEffect()
    {
        string prefabPath = string.Empty;
        GameObject effectPrefab = null;
        // WinPerfect and Win each pick their own effect prefab, and the loaded prefab is handed to
        // WinEffect before Play.
        if(_battleState == OtherPlayerShili.EnumBattleState.WinPerfect)
        {
            prefabPath = "Art/languageEffects/ef_shili_win1";
        }
        else if(_battleState == OtherPlayerShili.EnumBattleState.Win)
        {
            prefabPath = "Art/languageEffects/ef_shili_win2";
        }

        effectPrefab = Resources.Load(prefabPath) as GameObject;
        WinEffect.EffectPrefab = effectPrefab;
        WinEffect.Play(false);
    }

    private void ShowWinAwardInfo(List<AwardData> commonAwardDatas, List<AwardData> shiLiAwardDatas, List<AwardData> specialAwardDatas)
    {
        // Each parent starts DeltaPos away from its target so ShowWinAnim can slide it into place;
        // e.g. target (0,100,0) with DeltaPos (0,50,0) starts at (0,50,0).
        CommonAwardParent.transform.localPosition = TargetPos_common - DeltaPos;
        ShiliAwardParent.transform.localPosition = TargetPos_shiLi - DeltaPos;
        SpecialAwardParent.transform.localPosition = TargetPos_special - DeltaPos;

        if (commonAwardDatas != null && commonAwardDatas.Count > 0)
        {
            for (int i = 0; i < commonAwardDatas.Count; i++)
            {
                GameObject itemObj = AwardItemUICtrl.Show(commonAwardDatas[i], CommonAwardAnchor.gameObject, Vector3.zero, _addDepth + 10);
            }
        }
        if (shiLiAwardDatas != null && shiLiAwardDatas.Count > 0)
        {
            for (int i = 0; i < shiLiAwardDatas.Count; i++)
            {
                GameObject itemObj = AwardItemUICtrl.Show(shiLiAwardDatas[i], ShiliAwardAnchor.gameObject, Vector3.zero, _addDepth + 10);
            }
        }
        if (specialAwardDatas != null && specialAwardDatas.Count > 0)
        {
            for (int i = 0; i < specialAwardDatas.Count; i++)
            {
                GameObject itemObj = AwardItemUICtrl.Show(specialAwardDatas[i], SpecialAwardAnchor.gameObject, Vector3.zero, _addDepth + 10);
            }
        }
        // Grids are repositioned after all items are added; null or empty lists add nothing but
        // the grid is still repositioned.
        CommonAwardAnchor.Reposition();
        ShiliAwardAnchor.Reposition();
        SpecialAwardAnchor.Reposition();
    }

    private void OnClickBtnGoOn()
    {
        // The dialog is destroyed here and again in CloseFrame; CloseFrame's check relies on
        // Unity's overloaded bool, which is false for a destroyed object.
        _framCtrl.DestoryDialog();
        SwitchScenes();
    }

    private void SwitchScenes()
    {
        switch (_battleState)
        {
            case OtherPlayerShili.EnumBattleState.Defeat:
            case OtherPlayerShili.EnumBattleState.Win:
            case OtherPlayerShili.EnumBattleState.WinPerfect:
                EndTaofa();
                break;
        }
    }

    private void EndTaofa() 
    {
        CloseFrame();
        App.Forward(Scenes.ShiLiManage);
    }

    private void CloseFrame()
    {
        // Unity object truthiness: false when unassigned or already destroyed.
        if (_framCtrl)
        {
            _framCtrl.DestoryDialog();
        }
    }

    /// <summary>
    /// Wins the Anim.
    /// 胜利动画
    /// </summary>
    private IEnumerator ShowWinAnim()
    {
        // Timeline: effect at 0s, background and common rewards at 0.5s, ShiLi rewards at 0.8s,
        // special rewards at 1.1s, each slide lasting 0.25s.
        ShowWinEffect();
        yield return new WaitForSeconds(0.5f);
        Vector3 originalPos = WinBg.transform.localScale;
        // Subtracting the y component collapses the height to zero, e.g. (1,1,1) becomes (1,0,1),
        // so the tween unfolds the background vertically over 0.2s.
        WinBg.transform.localScale = originalPos - new Vector3(0, originalPos.y, 0);
        WinBg.SetActive(true);
        TweenScale.Begin(WinBg, 0.2f, originalPos);
        TweenPosition.Begin(CommonAwardParent, 0.25f, TargetPos_common);
        yield return new WaitForSeconds(0.3f);
        TweenPosition.Begin(ShiliAwardParent, 0.25f, TargetPos_shiLi);
        yield return new WaitForSeconds(0.3f);
        TweenPosition.Begin(SpecialAwardParent, 0.25f, TargetPos_special);
    }

    /// <summary>
    /// Shows the lose animation.
    /// 战败动画
    /// </summary>
    /// <returns>The lose animation.</returns>
    private IEnumerator ShowLoseAni()
    {
        TextureLoader.BeginLoad(LoseBg,"ShiLi/bg_sb.png");

        // The badge appears 0.8s after the background load starts, at three times its size, and
        // shrinks back to its original scale over 0.35s.
        yield return new WaitForSeconds(0.8f);
        TextureLoader.BeginLoad(FailSign, "Language/badge_lose.png");
        FailSign.SetActive(true);
        Vector3 originalScale = FailSign.transform.localScale;
        FailSign.transform.localScale = originalScale * 3f;
        TweenScale.Begin(FailSign, 0.35f, originalScale);
    }
}
