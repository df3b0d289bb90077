/// <summary>
/// The talking guides by id, as StoryGuideDialogCtrl.JudgeAndShowNext takes them.
/// </summary>
public class StoryGuideTalkModel
{
    public static class TalkType
    {
        /// <summary>
        /// The fief guide, started on the home screen when the fief opens (level-open key 15).
        /// </summary>
        public const int FenDi = 30;
    }
}
