using System.Runtime.InteropServices;

namespace FenteNo
{
    /// <summary>
    /// Header of the PP platform's reply to a token check: the whole packet length, the reply
    /// command and the state (0 is a valid token), followed by the 512 byte body.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RstData_PPLogon
    {
        public uint len;
        public uint command;
        public uint state;
    }
}
