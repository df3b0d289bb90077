using System;
using UnityEngine;

/// <summary>
/// Keeps the game server's clock: each player refresh hands it the server's time (seconds since
/// 1970, UTC), and ServerTime runs on from there by the real time passed since. Also formats
/// times and counts for the screens.
/// </summary>
public class TimeSystem
{
    static TimeSystem _instance;

    int _serverTimeAtRefresh = 0;
    float _realTimeAtRefresh = 0f;

    public static TimeSystem GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TimeSystem();
        }
        return _instance;
    }

    /// <summary>
    /// Called with the server time a player reply carries.
    /// </summary>
    public void RefreshTimeFromRoleSystem(int serverTime)
    {
        _serverTimeAtRefresh = serverTime;
        _realTimeAtRefresh = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The server's time now, in seconds since 1970.
    /// </summary>
    public int ServerTime
    {
        get { return _serverTimeAtRefresh + (int)(Time.realtimeSinceStartup - _realTimeAtRefresh); }
    }

    /// <summary>
    /// Seconds left until endTime; negative once it has passed.
    /// </summary>
    public int RemainTime(int endTime)
    {
        return endTime - ServerTime;
    }

    /// <summary>
    /// Seconds left of a span of totalTime seconds that began at beginTime.
    /// </summary>
    public static int GetRemainTime(int totalTime, int beginTime)
    {
        return GetInstance().RemainTime(beginTime + totalTime);
    }

    /// <summary>
    /// Whether the server time now lies between beginTime and endTime.
    /// </summary>
    public static bool IsTimeOn(int beginTime, int endTime)
    {
        int now = GetInstance().ServerTime;
        return now >= beginTime && now <= endTime;
    }

    /// <summary>
    /// A server time as local date and time.
    /// </summary>
    public static DateTime ConvertTimeToDataTime(int time)
    {
        return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
    }

    /// <summary>
    /// A server time as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public string ConvertTime(int time)
    {
        return ConvertTimeToDataTime(time).ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// A server time as the hour and minute of its day, "HH:mm".
    /// </summary>
    public static string ConvertToHourTime(int time)
    {
        return ConvertTimeToDataTime(time).ToString("HH:mm");
    }

    /// <summary>
    /// The local day number of a server time (of now when left out), so two times on the same
    /// calendar day give the same number.
    /// </summary>
    public static int GetDayIndex(int time = -1)
    {
        if (time < 0)
        {
            time = GetInstance().ServerTime;
        }
        return (int)(ConvertTimeToDataTime(time).Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    /// <summary>
    /// A count of seconds as "hh:mm:ss"; a negative count shows as zero.
    /// </summary>
    public static string ConvertToTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// A count of seconds as "mm:ss", with the hours in front only when there are any.
    /// </summary>
    public static string ConvertToCountTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        if (seconds >= 3600)
        {
            return ConvertToTime(seconds);
        }
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// A count of seconds in days, hours, minutes and seconds with their unit words
    /// (Strings.TimeUnit), leaving out the larger units that are zero.
    /// </summary>
    public static string CovertToTimeUnit(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
        string s = string.Empty;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > 0 || s.Length > 0 || i == values.Length - 1)
            {
                s += values[i] + Strings._(Strings.TimeUnit[i]);
            }
        }
        return s;
    }
}
