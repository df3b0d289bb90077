namespace com.nucleus.sango.data
{
    /// <summary>
    /// Guides the chapter map points at, by their key in StoryGuideDialogCtrl's guide table.
    /// </summary>
    public enum GuideID
    {
        TongQueTaiTip = 2,      // the shop guide, whose last steps lead to the first chapter
        EliteTip = 9,
        XiaoTongYaMenTip = 14,  // the special instances
        OldBossTip = 15,        // the endless mode
        TapFrontStage = 24,     // on to the next level
    }

    /// <summary>
    /// The beginner's first guide (key 1).
    /// </summary>
    public enum stageNum
    {
        clickStage1 = 1,
    }

    // The step of each guide that points at the chapter map's control, by its index in the guide.
    public enum StepNumInNewBeginnerGuide
    {
        TapBattle2 = 1,
    }

    public enum StepNumInTongQueTaiTip
    {
        TapChapter2 = 8,
    }

    public enum StepNumInEliteGuide
    {
        CopyTip = 0,
    }

    public enum StepNumInOldBossGuide
    {
        TapOldBossBtn = 0,
    }

    public enum StepNumInXiaoTongYaMenTip
    {
        CopyTip = 0,
    }

    public enum StepNumInTapFrontStageGuide
    {
        TapLevel2 = 0,
    }
}
