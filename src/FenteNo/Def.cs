/*
 * Holds protocol numbers as main and sub command pairs for the network layer, plus the socket
 * version, buffer and packet sizes and a packet key.
 */
namespace FenteNo
{
    // 辅助数据结构 , 一般不用看
    public static class Def
    {
		public const ushort MDM_KN_COMMAND = 0;
		public const ushort SUB_KN_DETECT_SOCKET = 1; 
		public const ushort SUB_KN_SHUT_DOWN_SOCKET = 2; 
		
		//大数据分包发送
		public const ushort MDM_KN_BIGDATA = 1002; 
		/// <summary>
		/// The big-data begin and finish sub-commands use the two highest values a ushort can hold.
		/// </summary>
		public const ushort SUB_KN_BIGDATA_BEGIN = 0xFFFE/*65534*/; 
		public const ushort SUB_KN_BIGDATA_FINISH = 0xFFFF/*65535*/; 
		
		public const ushort MDM_KN_NOTICE = 2000;
		
		public const ushort SUB_KN_NOTICE_ONETIME = 2001;
		public const ushort SUB_KN_NOTICE_CIRCLE = 2002;
		public const ushort SUB_KN_NOTICE_CIRCLE_CLEAR = 2003;
		
		public const ushort MDM_KICK_OUT = 3000;
		
		public const ushort MDM_RECHARGE_SUCCUSS_PUSH = 3100;

        public const ushort MAIN_PROPEL = 999;
        public const ushort RET_SUB_PROPEL_LIANGCAO = 9999;

        public const byte SOCKET_VER = 102;
		public const uint SOCKET_BUFFER = 8192;
		public const uint g_dwPacketKey = 0xA55AA55A;
		/// <summary>
		/// This is static rather than const, so its value can be reassigned at run time.
		/// </summary>
		public static uint SOCKET_PACKET = 8000;
    }
}
