namespace BattleLogic
{
    /// <summary>
    /// 阵营 | Red is the player's own side (also named Player/Our/FS_A_RED), Blue the enemy side.
    /// </summary>
    public enum CardFaction
    {
        None = 0,
        Red = 1,
        Blue = 2,
        Player = Red,
        Our = Red,
        FS_A_RED = Red,
    }

    /// <summary>
    /// 动作状态 | the animation a pawn or general plays
    /// </summary>
    public enum ActionState
    {
        Idle,
        Attack,
        Move,
        Dead,
        Repel,
        Victory,
        Issue,
        Stand,
    }

    /// <summary>
    /// 健康状态
    /// </summary>
    public enum HealthState
    {
        Normal,
        Dying,
        Dead,
    }

    /// <summary>
    /// AI状态机的状态
    /// </summary>
    public enum AIMachineState
    {
        Idle,
        StartAssult,
        SearchTarget,
        Moving,
        Attack,
        Retreat,
        Dead,
        Stop,
    }

    /// <summary>
    /// 伤害类型 | stored as its integer in damage records
    /// </summary>
    public enum DamageType
    {
        None,
        Normal,
        CritHit,
        SkillAffect,
        SiegeMode,
        BeatBack,
        RealSkillDamage,
    }

    /// <summary>
    /// 飘字类型
    /// </summary>
    public enum BattleTipType
    {
        NormalDamage,
        CritDamage,
        SKillDamage,
        BeatBackDamage,
        SiegeMode,
        Recover,
        CritRecover,
    }

    /// <summary>
    /// 技能效果依赖的条件 | CasterAlive: the effect ends when its caster dies
    /// </summary>
    public enum SkillDependsElement
    {
        None,
        CasterAlive,
    }

    /// <summary>
    /// 技能效果的触发方式 | BeatBack: triggered by a rebound
    /// </summary>
    public enum SkillAffectTriggerWay
    {
        Nomal,
        BeatBack,
    }

    /// <summary>
    /// 技能指示器形状
    /// </summary>
    public enum SkillIndicatorType
    {
        Arrow,
        Circle,
    }

    /// <summary>
    /// 可改变的属性
    /// </summary>
    public enum ChangeAttributeType
    {
        MaxHp,
        Intell,
        Force,
        HitRate,
    }

    /// <summary>
    /// 属性改变的方式 | Add: plus a value; AddPercent: plus a ratio of the value
    /// </summary>
    public enum ChangeAttributeValueType
    {
        Add,
        AddPercent,
    }

    /// <summary>
    /// 镜头特写方式
    /// </summary>
    public enum CloseUpType
    {
        Normal,
        Rotation,
        Shake,
    }

    /// <summary>
    /// 战场朝向
    /// </summary>
    public enum FieldDir
    {
        Red,
        Blue,
    }

    /// <summary>
    /// Column index of a card's parts in battle_card.json (model, material and animation names).
    /// </summary>
    public enum ComsBattleCard
    {
        ModelRole,
        MatRole,
        ModelWeapon,
        MatWeapon,
        WeaponHand,
        ModelHorse,
        MatHorse,
        AnimIdle,
        AnimRun,
        AnimAtk,
        AnimDead,
        AnimRepel,
        AnimVictory,
        AnimIssue,
        HorseIssue,
    }
}
