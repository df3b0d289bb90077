public enum SkillAffectTargetType
{
    /// <summary>
    /// 0 is invalid, so an unset field is rejected rather than treated as a target.
    /// </summary>
    Invalid = 0,//无效类型
    Target = 1,//目标
    Self = 2//自身（施法者）
}
