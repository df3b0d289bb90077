/*
 * Shows a dialog with current and best results, each as three numbers. The static Show opens the
 * dialog frame from its prefab, finds this component inside it, keeps the frame and passes the six
 * numbers to Init, which writes them as plain text. The three titles come from localized strings
 * in Awake.
 */
using UnityEngine;

public class KFMRTNewBattleTurnTipDialogCtrl : MonoBehaviour
{
    public UILabel title;
    public UILabel currScoreTitle;
    public UILabel bestScoreTitle;

    public UILabel currScore_vicTime;
    public UILabel currScore_starCount;
    public UILabel currScore_ttTime;

    public UILabel bestScore_vicTime;
    public UILabel bestScore_starCount;
    public UILabel bestScore_ttTime;

    CommonDialogFrameCtrl _frameCtrl;
    // Use this for initialization
    void Awake()
    {
        initAwake();
    }

    private void initAwake()
    {
        title.text = Strings._(Strings.NewBattleTurn);
        currScoreTitle.text = Strings._(Strings.CurrScore);
        bestScoreTitle.text = Strings._(Strings.BestScore);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Parameters come in pairs: lastV and bestV, lastS and bestS, and lastT and bestT fill the
    /// matching current and best labels.
    /// </summary>
    public static void Show(int lastV, int lastS, int lastT, int bestV, int bestS, int bestT)
    {
        CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KFMRTNewBattleTurnTipDialog", 1f, 350);
        KFMRTNewBattleTurnTipDialogCtrl dialog = ctrl.GetComponentInChildren<KFMRTNewBattleTurnTipDialogCtrl>();
        dialog._frameCtrl = ctrl;
        dialog.Init(lastV, lastS, lastT, bestV, bestS, bestT);
    }

    private void Init(int lastV, int lastS, int lastT, int bestV, int bestS, int bestT)
    {
        currScore_vicTime.text = lastV.ToString();
        currScore_starCount.text = lastS.ToString();
        currScore_ttTime.text = lastT.ToString();

        bestScore_vicTime.text = bestV.ToString();
        bestScore_starCount.text = bestS.ToString();
        bestScore_ttTime.text = bestT.ToString();
    }
}
