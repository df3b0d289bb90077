/// <summary>
/// The story guides by id, as StoryGuideDialogCtrl.ShowGuide takes them.
/// </summary>
public class StoryGuideDialogModel
{
    public enum TypeOfGuide
    {
        GuideNinetenth = 19,    // the first chapter's one-star box
    }
}
