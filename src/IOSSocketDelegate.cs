/*
 * Creates one callback component under the app's root object and passes the socket events it
 * receives to the TCP client held by DataHelper's net service. Show must run before any of these
 * callbacks can reach it. Incoming data arrives as a base64 string and is turned back into bytes
 * before it is forwarded.
 */
using UnityEngine;
using System;

public class IOSSocketDelegate : MonoBehaviour {
	static IOSSocketDelegate _inst = null;
	public static void Show()
	{
		// Only the first call builds the object; later calls do nothing while _inst is set.
		if(_inst == null)
		{
			
			GameObject go = new GameObject("IOSSocketCallbackObject");
            go.transform.parent = App.GetInstance().transform;
            IOSSocketDelegate script = go.AddComponent<IOSSocketDelegate>();
			_inst = script;
		}
	}

    private void OnUSRecvData(string bytesString)
    {
        // Convert.FromBase64String throws FormatException if the string is not valid base64.
        byte[] ret = Convert.FromBase64String(bytesString);
        
        DataHelper.GetInstance().netService.tcp.USRecvData(ret);
        
        
    }

    void OnUSConnected()
    {
		Debug.LogError("##OnUSConnected");
        // The connect, connect-failed and disconnect handlers only log when the net service is
        // null.
        if(DataHelper.GetInstance().netService!=null)
        {
            DataHelper.GetInstance().netService.tcp.USConnected();
        }
        else
        {
            Debug.LogError("OnUSConnected err netService == null");
        }
        
    }

    void OnUSConnectedFail()
    {
		Debug.LogError("##OnUSConnectedFail");
        if(DataHelper.GetInstance().netService!=null)
        {
            DataHelper.GetInstance().netService.tcp.USConnectedFailed();
        }
        else
        {
            Debug.LogError("OnUSConnectedFail err netService == null");
        }
    }

    void OnUSDisConnected()
    {
		Debug.LogError("##OnUSDisConnected");
        if(DataHelper.GetInstance().netService!=null)
        {
            DataHelper.GetInstance().netService.tcp.USDisConnectedServer();
        }
        else
        {
            Debug.LogError("OnUSDisConnected err netService == null");
        }
    }
}
