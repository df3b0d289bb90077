/*
 * Sends login, logout, role info and payment requests to the current Android activity through
 * Unity's Java bridge. Each request calls a Java method by name, with optional arguments. Role
 * info is packed into one JSON object before it is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MobSDKHelper
{
    public static void MobLogon()
    {
       
        _CallSdkApi("MobLogin");
    }

    public static void MobLogOut()
    {
        _CallSdkApi("MobLogout");
    }

    public static void MobSetRoleInfo(string roleId, string roleName, string roleLevel, string serverId, string serverName, string ext = "")
    {
      
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["roleId"] = roleId;
        dict["roleName"] = roleName;
        dict["roleLevel"] = roleLevel;
        dict["serverId"] = serverId;
        dict["serverName"] = serverName;
        // The five role fields go out as a single JSON string argument to MobSetUserConfig.
        string json = EDJson.Json.Serialize(dict);
        _CallSdkApi("MobSetUserConfig", json);
    }

    /// <summary>
    /// No order details are passed; the Java side gets MobPayment with no arguments.
    /// </summary>
    public static void MobOrderGoods( )
    {
        _CallSdkApi("MobPayment");
    }

    static void _CallSdkApi(string apiName, params object[] args)
    {
        Debug.Log("Calling Android method: " + apiName);
        AndroidJavaObject activity = _GetCurrentAndroidJavaObject();
        activity.Call(apiName, args);
    }

    static AndroidJavaObject _GetCurrentAndroidJavaObject()
    {
        // Each call makes a new UnityPlayer class reference and reads its static currentActivity;
        // this works only where that Java class exists, that is, on Android.
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return player.GetStatic<AndroidJavaObject>("currentActivity");
    }

}
