/// <summary>
/// Sub-commands of the activity module (Module_ID.MODULE_ID_ACTIVITY). Both send "activity_id"
/// and "param": the first asks for one activity's detail, the second claims its award.
/// </summary>
public enum ACTIVITT_ID
{
    ACTIVITY_DETAIL = NetDef.REQ_SUB_GET_ACTIVITY,          // 240
    RECV_AWARD_1 = NetDef.REQ_SUB_GET_DYNAMIC_ACTIVITY,     // 241
}
