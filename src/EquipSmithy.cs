/*
 * Hosts the smithy screen's tabs, each of which clears the shared content anchor and builds its
 * own panel when checked. At start it sets the labels. Only when the player's level equals
 * LevelOpenSystem.openLv(42), it also starts a chained guide in which each finished step checks
 * the next tab and shows the next dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipSmithy : MonoBehaviour
{
    public UILabel myEquip;
    public UILabel fenjie;
    public UILabel bingqipu;
    public UILabel propertyLabel;
    public UILabel typeLabel;
    public UILabel qualityLabel;
    public GameObject contentAnchor;

    public UICheckbox btnMelt;
    public UICheckbox btnEquipFamily;

    List<EquipModel> _testModels;

    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void init()
    {
        myEquip.text = Strings._(Strings.MyEquipment);
        fenjie.text = Strings._(Strings.RongLian);
        bingqipu.text = Strings._(Strings.BingQiPu);
        propertyLabel.text = Strings._(Strings.Property);
        typeLabel.text = Strings._(Strings.Type);
        qualityLabel.text = Strings._(Strings.Quality);

        if(RoleData.Own().Lv == LevelOpenSystem.openLv(42))
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 6, this.gameObject,null, false, false, 0f, 0f, OnFinishGuideStep1);
    }

    private void OnFinishGuideStep1()
    {
        // The level is checked again in each callback, so the chain stops if it no longer matches.
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(42))
        {
            btnMelt.isChecked = true;
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 7, this.gameObject, null, false, false, 0f, 0f, OnFinishGuideStep2);
        }
    }

    private void OnFinishGuideStep2()
    {
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(42))
        {
            btnEquipFamily.isChecked = true;
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 8, this.gameObject, null, false, false, 0f, 0f, OnFinishGuideStep3);
        }
    }

    /// <summary>
    /// The last guide step points at the header frame's return button when a HeadFrameBehaviour
    /// instance exists; otherwise the guide is interrupted.
    /// </summary>
    private void OnFinishGuideStep3()
    {
        HeadFrameBehaviour hfb = HeadFrameBehaviour.GetInstance();
        if (hfb != null)
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide(35, 9, hfb.goReturn, UIAnchor.Side.BottomRight, null, false, false, 0f, 0f, null);
        else
            StoryGuideDialogCtrl.JudgeAndInterruptGuide();
    }

    void OnCheckMyEquip(bool isChecked)
    {
        // Unchecked events are ignored, so only the tab being checked clears and rebuilds the
        // content. MyEquipCtrl.Show gets true here and false for the bingqipu tab.
        if(isChecked)
        {
            ClearOldDynamicContent();
            MyEquipCtrl.Show(contentAnchor.transform, true);
        }
    }

    void OnCheckFenjie(bool isChecked)
    {
        if(isChecked)
        {
            ClearOldDynamicContent();
            // Passes EquipSystem's meltable equipment list to the melt panel.
            List<EquipModel> dataModels = EquipSystem.GetInstance().getCanMeltEquips();
            EquipFenjieCtrl.Show(contentAnchor.transform, dataModels);
        }
    }

    void OnCheckBingqipu(bool isChecked)
    {
        if(isChecked)
        {
            ClearOldDynamicContent();
            MyEquipCtrl.Show(contentAnchor.transform, false);
        }
    }

    void OnClickProperty()
    {
        Debug.LogError("OnClickProperty");
    }

    void OnClickType()
    {
        Debug.LogError("OnClickType");
    }

    void OnClickQuality()
    {
        Debug.LogError("OnClickQuality");
    }

    private void ClearOldDynamicContent()
    {
        Common.ClearAllOldContents(contentAnchor.transform);
    }

	private void OnClickHelp()
	{
		HelpCtrl.GetInstance(false, string.Empty, 37, 1);
	}
}
