public enum SkillAffectParamType
{
    /// <summary>
    /// 0 is the default, so an unset parameter is read as an absolute value.
    /// </summary>
    AbsoluteValue = 0,//绝对值
    Percentage = 1,//百分比
}
