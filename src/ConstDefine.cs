/// <summary>
/// The logon server's command numbers, as named by the logon screens; the values are NetDef's.
/// </summary>
public static class ConstDefine
{
    public enum OPCodes : ushort
    {
        Logon = NetDef.MAIN_LOGON,
    }

    public enum LogonOPs : ushort
    {
        Verify = NetDef.REQ_SUB_LOGON,
        CheckActiveCode = NetDef.REQ_SUB_AC_CONFIRM,
        Register = NetDef.REQ_SUB_REGISTER,
        VerifyGameState = NetDef.REQ_SUB_GET_GS_STATE,
    }
}
