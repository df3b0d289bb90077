/*
 * Runs the dialog that lists protection-time purchase options and counts down the protection time
 * that remains. Show opens the dialog frame, stores the remaining seconds, and InitUI creates one
 * item per option under the grid before starting the PreventTimeCount coroutine. Each item calls
 * back into GetLimitHour and CheckPreventLimit before buying, and into RefreshPreventFightTime
 * after a purchase succeeds. That call restarts the countdown from the server's value.
 * _preventFightTime is the shared state: the coroutine lowers it by one each second and the limit
 * check reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiliXD_AddPreventFightTimeCtrl : MonoBehaviour {
    public UIGrid ItemGrid;
    public UILabel TitleLabel;
    public UILabel PreventFightTimeLabel;

    private CommonDialogFrameCtrl _frameCtrl;
    /// <summary>
    /// Remaining protection in seconds. It is set by Show and RefreshPreventFightTime and
    /// decremented by PreventTimeCount.
    /// </summary>
    private int _preventFightTime;
    /// <summary>
    /// The protection limit in hours, parsed in Start from a localized string; int.Parse throws if
    /// that string is not an integer.
    /// </summary>
    private int _limitPreventTime;
    private List<PreventFightItemData> _preventDatas = new List<PreventFightItemData>();
	// Use this for initialization
	public void Start () {
        _limitPreventTime = int.Parse(Strings._(Strings.LimitPreventTime));
	}
	
	// Update is called once per frame
	public void Update () {
	
	}

    public static void Show(int preventTime, List<PreventFightItemData> preventDatas, ShiliXD_AddPreventFightItemCtrl.OnAddPreventFight addPreventFight = null)
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.
               ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiliXD_AddPreventFightTime");

        ShiliXD_AddPreventFightTimeCtrl ctrl = frameCtrl.GetComponentInChildren<ShiliXD_AddPreventFightTimeCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl._preventFightTime = preventTime;

        ctrl.InitUI(preventDatas, addPreventFight);
    }

    private void InitUI(List<PreventFightItemData> preventDatas, ShiliXD_AddPreventFightItemCtrl.OnAddPreventFight addPreventFight)
    {
        ShowLabelContent();

        _preventDatas.Clear();
        _preventDatas.AddRange(preventDatas);
        // Creates one item per option, and each item gets the same purchase callback.
        for (int i = 0; i < _preventDatas.Count; i++)
        {
            ShiliXD_AddPreventFightItemCtrl.Show(this, ItemGrid.transform, preventDatas[i], addPreventFight);
            // Marks the grid so it lays out its children again now that a new item has been added.
            ItemGrid.repositionNow = true;
        }

        // Started by name so that StopCoroutine with the same name can stop it; Unity only stops
        // string-started coroutines that way.
        StartCoroutine("PreventTimeCount");
    }

    private void ShowLabelContent()
    {
        TitleLabel.text = Strings._(Strings.MianZhanGouMai);
    }

    private void ShowUI()
    {
        
    }

    public void RefreshPreventFightTime(int curPreventTime)
    {
        _preventFightTime = curPreventTime;
        // Stopping before restarting leaves one countdown lowering the value, not two.
        StopCoroutine("PreventTimeCount");
        StartCoroutine("PreventTimeCount");
    }

    public bool CheckPreventLimit(int addTime)
    {
        // Example: a 24-hour limit gives 86400 s. With 80000 s left and 2 hours added (7200 s),
        // the total is 87200, which is over 86400, so the result is true. A total exactly equal to
        // the limit returns false.
        int limitSec = _limitPreventTime * 3600;
        addTime = addTime * 3600;

        return (_preventFightTime + addTime) > limitSec;
    }

    public int GetLimitHour()
    {
        return _limitPreventTime;
    }

    IEnumerator PreventTimeCount()
    {
        while (true)
        {
            // Once the value reaches zero, or was already negative, it is clamped to 0, the "none"
            // text is shown and the coroutine ends.
            if (_preventFightTime <= 0)
            {
                _preventFightTime = 0;
                PreventFightTimeLabel.text = Strings._(Strings.Wu);

                yield break;
            }
            string countDown = TimeSystem.ConvertToTime(_preventFightTime);
            // The NGUI colour tags make the countdown text white.
            PreventFightTimeLabel.text = "[ffffff]" + countDown + "[-]";
            _preventFightTime--;

            yield return new WaitForSeconds(1);
        }
    }

    void OnClickClose()
    {
        // The frame exists only when the dialog was opened through Show.
        if (_frameCtrl)
        {
            _frameCtrl.DestoryDialog();
        }
    }
}
