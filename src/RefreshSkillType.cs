public enum RefreshSkillType
{
    /// <summary>
    /// Lock and Refresh both require enough currency and an owning general. They differ only in
    /// whether the view must reload.
    /// </summary>
    Lock = 0, //货币足够，且有武将拥有该技能，已经加载界面
    Refresh = 1,//货币足够，且有武将拥有该技能，且需要重新加载界面
    NoneExist = 2,//无武将拥有该技能，没有加载界面
}
