/*
 * Holds saved login data (user, password, third-party nickname and last game server id) as read by
 * getCookieLogonInfo.
 */
using EDJson;
using UnityEngine;


public class LogonCookieData
{
    public string user;
    public string pass;
    public string nickName3rd;
    public int gsId;

    public LogonCookieData(string user_, string pass_, string nick3rd_, int gsId_)
    {
        user = user_;
        pass = pass_;
        nickName3rd = nick3rd_;
        gsId = gsId_;
    }
}
