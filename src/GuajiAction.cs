/// <summary>
/// Sub-commands of MessageID.CS_MSG_GUA_JI. The award of a finished hang-up is claimed through the
/// common request (CommonReqType.GetBonusHangup).
/// </summary>
public enum GuajiAction
{
    Request = NetDef.REQ_SUB_HANGUP,            // 270 start, with duration_preset
    InfoQuery = NetDef.REQ_SUB_HANGUP_STATE,    // 271 state query
    Interrupt = NetDef.REQ_SUB_HANGUP_FINISH,   // 280 end it early
}
