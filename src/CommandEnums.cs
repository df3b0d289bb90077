/// <summary>
/// Names that some screens use for the game server's command numbers instead of the NetDef
/// constants. Each stands for the NetDef request it sends, so the server sees the same numbers
/// whichever name a screen uses.
/// </summary>
public enum SocketCommand
{
    ANNOUNCEMENT = NetDef.REQ_SUB_GET_NOTICE,
    ANNOUNCEMENT_NEW = NetDef.REQ_SUB_GET_NOTICE_NEW,
}

/// <summary>
/// Main command of an activity request ({"activity_id", "param"} answered with "resultMsg").
/// </summary>
public enum ServiceType
{
    ActivityObj = NetDef.MAIN_PLAYER,
}

/// <summary>
/// Activity sub-commands: buying from a card bag is one more activity action, sent like the other
/// claims (SuperValueGiftCtrl, TotalCostItemCtrl) with "param" naming what is taken.
/// </summary>
public enum ObjDefS2CProto
{
    CDC_BUY_CARD = NetDef.REQ_SUB_GET_DYNAMIC_ACTIVITY,
}

/// <summary>
/// Main and sub command of the card-practice (develop) request, the one UpAtiveCardCtrl sends as
/// 3/313.
/// </summary>
public static class CommandID
{
    public const ushort SIGNAL_S2C_CARD_PRACTICE_REQ = NetDef.MAIN_CARD;
    public const ushort SIGNAL_S2C_CARD_PRACTICE_RESP = NetDef.REQ_SUB_DEVELOP_CARD;
}

/// <summary>
/// Fief sub-commands, sent under DataHelper.GameTypes.GameFiefType.
/// </summary>
public enum GameFiefSubGameType
{
    GameFiefType_GetFiefStation = NetDef.REQ_SUB_GET_FIEF,
    GameFiefType_OpenFief = NetDef.REQ_SUB_OPEN_FIEF,
    GameFiefType_UpFief = NetDef.REQ_SUB_UP_FIEF,
    GameFiefType_GetBonus = NetDef.REQ_SUB_FIEF_BONUS,
}

namespace com.nucleus.player.logiccommon.enumData
{
    /// <summary>
    /// Main commands by the server system that answers them.
    /// </summary>
    public enum CommandSet
    {
        UIRequestSystemCommand = NetDef.MAIN_BATTLE,
        RecordCommand = NetDef.MAIN_BATTLE,
    }

    public enum UIRequestSystemCommand
    {
        // The dungeons (and points) the chapter map shows for the player's level.
        GetNeedShowPoiAndCopys = NetDef.REQ_SUB_GET_SHOW_COPY,
    }

    public enum RecordCommand
    {
        // The player's fight record: the stages reached in every mode.
        CO_FightStateList = NetDef.REQ_SUB_BATTLE_RECORD,
    }
}
