/*
 * Lazily created singleton that reads the device type from Unity's SystemInfo on first request and
 * exposes a token string that starts empty.
 */
using MiniJSON;
using UnityEngine;

public class DeviceInfo
{
    string _token = string.Empty;
    string _deviceType = "todo...";

    DeviceInfo()
    {
        _deviceType = SystemInfo.deviceType.ToString();
    }

    static DeviceInfo _instance = null;

    public static DeviceInfo GetInstance()
    {
        if (_instance == null)
            _instance = new DeviceInfo();

        return _instance;
    }

    public string Token
    {
        get { return _token; }
    }

    public string Devicetype
    {
        get { return _deviceType; }
    }
}
