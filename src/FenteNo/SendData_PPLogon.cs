using System.Runtime.InteropServices;

namespace FenteNo
{
    /// <summary>
    /// Header of the PP platform's token check request: 8 bytes, the whole packet length (header
    /// plus the token's UTF-8 bytes) and the command, followed on the wire by the token.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendData_PPLogon
    {
        public uint len;
        public uint command;
    }
}
