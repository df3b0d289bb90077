/*
 * Static entry points for connecting and sending: an address and port, then a byte buffer.
 */
using UnityEngine;

public class IOSSocketHelper
{
     public static void Connect(string ip, int port)
    {
        
    }

    public static void BeginSend(byte[] pBuffer, int sendSize)
    {
        
    }
    
}
