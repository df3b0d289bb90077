/// <summary>
/// 技能作用目标 | read as an integer from the skill table, in this order
/// </summary>
public enum TargetType
{
    Invalid,
    Self,
    SelfAndFirendsInItsRange,
    EnemysInSelfRange,
    LockedTarget,
    LockedTargetAndEnemysInItsRange,
    WallOfEnemy,
    WallOfSelf,
    AnyFriendDead,
    FirendOfMinHpAndFriendsInItsRange,
    FirendOfRandom,
    EnemyOfRandom,
    EnemiesOfAttackMe,
    FriendsOfWei,
    FriendsOfShu,
    FriendsOfWu,
    FriendsOfQun,
    FriendsOfArcher,
    FriendsOfKnight,
    FriendsOfFootman,
    DeadFriendsOfWei,
    DeadFriendsOfShu,
    DeadFriendsOfWu,
    DeadFriendsOfQun,
    EnemisInTargetRange,
    AllEenemies,
    AllFriendsExcludeMe,
    AllFriendsIncludeMe,
    FriendOfMaxHp,
    FriendOfMaxForce,
    FriendOfMaxIntel,
    EnemyOfMinHp,
    EnemiesOfWei,
    EnemiesOfShu,
    EnemiesOfWu,
    EnemiesOfQun,
    EnemiesOfArcher,
    EnemiesOfKnight,
    EnemiesOfFootman,
    EnemiesOfMaleInItsRange,
    EnemyOfMinAttack,
    DeadFriends,
    MaxTwoFightCapacityFriends,
    EnemyOfMaxAttack,
    EnemyOfMaxForce,
    EnemyOfMaxIntel,
    FriendOfMaxHealthCapacity,
    Attacker,
    FriendOfMinHp,
    FriendOfMinHpWioutMeIfTargetMoreThanOne,
    EnemyOfMinHpAndEnemiesInItsRange,
    EnemyOfMaxHpEnemie,
    EnemyOfMaxEnemyAround,
}

/// <summary>
/// 技能种类 | 0 基础攻击, 1 瞬发, 2 指向, 3 召唤
/// </summary>
public enum SkillBaseType
{
    None,
    Immediate,
    Directive,
    Summon,
}

/// <summary>
/// 技能镜头 | Normal: no camera move
/// </summary>
public enum SkillCameraType
{
    Normal,
    KilledBoss,
}

/// <summary>
/// 技能效果的触发类型 | the skill_affect table's trigger column
/// </summary>
public enum SkillAffectTrigger
{
}
