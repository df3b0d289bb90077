/*
 * Displays the results of a sweep run one row at a time, then shows the combined rewards. Awake
 * places the view under the shared Panel object at a configured depth, and Start caches the Bottom
 * children and the list's starting position and clip range. ShowResult runs a coroutine that
 * rebuilds rows from the static SweepDialogModel.LstSweep, scrolling the list as it grows, then
 * clears that list and re-enables sweeping in CityInfoDialogCtrl. Start must have run before
 * ShowResult, since the values it restores are cached there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SweepDialogView : BaseUIView
{
    public GameObject sweepInfo;
    public Transform sweepInfoParent;

    private GameObject SweepTs;
    private GameObject SweepWb;
    public GameObject shuoming;
    public GameObject sweepMid;

    Vector3 vecSweepInfoParent;
    Vector3 vecSweepMid;
    Vector4 vecSweepMidClipRang;

    public UILabel endTitle;
    public UILabel noLiangCaoTip;

    public void Awake()
    {
        base.Awake();
        this.transform.parent = ObjectManage.GetBaseObject("Panel").transform;
        // The z position is the negated config start for this view type, so a start of 300 puts
        // the view at z = -300.
        this.transform.localPosition = new Vector3(0, 0, -1 * BaseUIView.dicConfigZStart[configViewType]);
        this.transform.localScale = Vector3.one;
        endTitle.text = Strings._(Strings.EndSaoDangTip);
        noLiangCaoTip.text = Strings._(Strings.SaoDangNoLiangCao);
    }
    void Start()
    {
        GameObject obj = this.transform.FindChild("Center-Anchor").FindChild("Content").FindChild("Content_Panel").FindChild("Bottom").gameObject;
        SweepTs = obj.transform.FindChild("Ts").gameObject;
        SweepWb = obj.transform.FindChild("SweepStat").gameObject;

        // These starting values let each ShowResultByS call undo the scrolling left by the
        // previous run.
        vecSweepInfoParent = sweepInfoParent.transform.localPosition;
        vecSweepMid = sweepMid.transform.localPosition;
        vecSweepMidClipRang = sweepMid.transform.GetComponent<UIPanel>().clipRange;
    }

    void Update()
    {

    }

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void ShowResult()
    {
        StartCoroutine(ShowResultByS());
    }

    private IEnumerator ShowResultByS()
    {
        // Old rows are destroyed and the list position, clip range and any running spring are
        // reset before new rows are built.
        Common.ClearAllOldContents(sweepInfoParent.transform);

        sweepInfoParent.transform.localPosition = vecSweepInfoParent;
        sweepMid.transform.localPosition = vecSweepMid;
        sweepMid.transform.GetComponent<UIPanel>().clipRange = vecSweepMidClipRang;
        SpringPosition.Stop(sweepInfoParent.gameObject);
        List<SweepDialogModel> LstSweep = SweepDialogModel.LstSweep;

        int i = 0;
        for (i = 0; i < LstSweep.Count; i++)
        {
            SweepDialogModel sweepModel = LstSweep[i];
            GameObject go = Instantiate(sweepInfo) as GameObject;

            go.SetActive(false);
            // Rows are spaced 110 units apart and named by their 1-based index, so the third row
            // (i = 2) sits at y = -220 and is named info_0003.
            go.name = "info_" + (i + 1).ToString("#0000");
            Transform goTrans = go.transform;
            goTrans.parent = sweepInfoParent;
            goTrans.localPosition = new Vector3(0, -110 * i, -50);
            goTrans.localScale = new Vector3(1, 1, 1);
            Common.AddDepthOfChilds(go, 260);
            go.SetActive(true);
            string result = string.Empty;

            if (sweepModel.IsVictory)
            {
                result = Strings._(Strings.ArenaVictory);

                GameObject goAwards = goTrans.FindChild("Gain").FindChild("Award").gameObject;

                showAwards(goAwards.transform, sweepModel.LstAward, sweepModel.LstColorEggAward);
            }
            else
            {
                result = Strings._(Strings.ArenaFail);
            }
            // The # placeholder in SweepTip becomes the 1-based run number.
            goTrans.FindChild("Gain").FindChild("tip").FindChild("sweepNum").GetComponent<UILabel>().text = Strings._(Strings.SweepTip).Replace("#", (i + 1).ToString());
            goTrans.FindChild("Gain").FindChild("tip").FindChild("sweepResult").GetComponent<UILabel>().text = result;

            // From the third row on, the list springs upward by 60 per row index: i = 2 targets y
            // = 120, i = 3 targets y = 180.
            if (i > 1)
            {
                SpringPosition.Begin(sweepInfoParent.gameObject, new Vector3(0, ((float)60 * i), 0), (float)2);
            }
            // Pauses one second before the next row is added.
            yield return new WaitForSeconds(1);
        }
        // After the loop i equals the number of runs and fills both counts in the summary.
        shuoming.GetComponent<UILabel>().text = Strings._(Strings.Sweep1) + i.ToString() + Strings._(Strings.Sweep2) + i.ToString();

        shuoming.SetActive(true);
        isShoeWb(true);

        List<AwardData> totalAwards = new List<AwardData>();
        bool isOpenYY = false;
        bool isOpenNH = false;
        for (int j = 0; j < LstSweep.Count; j++)
        {
            SweepDialogModel sweepModel = LstSweep[j];
            totalAwards.AddRange(sweepModel.allAward);

            // Each pass keeps any flag an earlier sweep raised, so the shop check covers every sweep.
            isOpenYY = isOpenYY || sweepModel.IsOpenYY;
            isOpenNH = isOpenNH || sweepModel.IsOpenNH;
        }
        // needShowAwardsDialog is raised only for this call and lowered as soon as it returns.
        NetLoading.needShowAwardsDialog = true;
        NetLoading.JudgeAddAndShowAwards(totalAwards, delegate()
        {
            LevelOpenDialogCtrl.JudgeShowMysteryShops(isOpenYY,isOpenNH, delegate(){ });
        }, false);
        NetLoading.needShowAwardsDialog = false;
        // Clearing the shared list means a second ShowResult with no new data builds no rows.
        LstSweep.Clear();

        CityInfoDialogCtrl.GetInstance().isCanClickSweep = true;
    }

    /// <summary>
    /// Adds reward icons under the row's award grid, at a depth taken from the grid's parent; a
    /// colour-egg bundle, when present, goes first as award0000 ahead of award0001 onward, and each
    /// addition asks the grid to reposition.
    /// </summary>
    private void showAwards(Transform parent, List<AwardData> sweepAwards, List<AwardData> colorEggAwards)
    {
        int maxDepth = Common.GetMaxDepthOfChilds(parent.parent.gameObject);

        if (colorEggAwards != null && colorEggAwards.Count > 0)
        {
            GameObject goColorEgg = FinallyBoxAwardCtrl.Show(colorEggAwards, parent, Vector3.zero, maxDepth, null);
            goColorEgg.name = "award0000";
            parent.GetComponent<UIGrid>().repositionNow = true;
        }
        for (int i = 0; i < sweepAwards.Count; i++)
        {
            GameObject go = AwardItemUICtrl.Show(sweepAwards[i], parent.gameObject, Vector3.zero, maxDepth, 0.8f);
            go.name = "award" + (i + 1).ToString("#0000");
            parent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    public void DestoryAllSweepRecord()
    {
        Common.ClearAllOldContents(sweepInfoParent);
    }

    /// <summary>
    /// Shows or hides the Ts object found in Start; the field is still null before Start runs.
    /// </summary>
    public void isShowTs(bool isshow)
    {
        SweepTs.SetActive(isshow);
    }

    /// <summary>
    /// Shows or hides the SweepStat object found in Start; ShowResultByS turns it on once all rows
    /// are shown.
    /// </summary>
    public void isShoeWb(bool isshow)
    {
        SweepWb.SetActive(isshow);

    }
}
