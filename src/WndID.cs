/// <summary>
/// The windows a guide starts in. The value is the window's system id in t_lv_open.json (the id
/// LevelOpenDialogCtrl hands to StoryGuideDialogCtrl.rstGuideSysId when it sends the player to
/// the newly opened window), as the screens check it with LevelOpenSystem.needOpenByLv; windows
/// no level opens have ids past the table's.
/// </summary>
public enum WndID
{
    WND_ID_OFFICER_UPGRADE = 10,    // 武将强化
    WND_ID_REBORN = 11,             // 武将重生
    WND_ID_SKILL = 12,              // 技能激活
    WND_ID_MELT = 14,               // 分解
    WND_ID_FIEF = 15,               // 封地
    WND_ID_CARD_CHANGE = 22,        // 换将
    WND_ID_WASH_SKILL = 24,         // 洗技能
    WND_ID_LEITAI = 29,             // 擂台
    WND_ID_ARENA = 34,              // 校场
    WND_ID_EQUIP_UPGRADE = 42,      // 铁匠铺

    WND_ID_SHOP = 101,
    WND_ID_OFFICER = 102,
    WND_ID_NOTIFY = 103,
    WND_ID_JINNANGUI = 104,
    WND_ID_FUBEN_SCENCE = 105,
    WND_ID_SECTION_UI = 106,
    WND_ID_SCENARIO_UIV2 = 107,
    WND_ID_BATTLE_FIELD = 108,
    WND_ID_ARMYINFO = 109,
    WND_ID_ARMY_BATTLE = 110,
}
