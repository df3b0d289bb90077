/// <summary>
/// Guide ids that point an arrow somewhere: guide 2 leads from the first card draw in the tavern
/// back home and on to Prepare.
/// </summary>
public static class GUIDE_ARROW_POS
{
    public const int STAR_RETURN = 2;
}

/// <summary>
/// Step numbers within a guide. In guide 2, step 2 is the return button after the draw; the home
/// screen goes on from there (HomeScene.guideStep 2 points to Prepare).
/// </summary>
public static class GuideMask
{
    public const int STEP_RETURN = 2;
}
