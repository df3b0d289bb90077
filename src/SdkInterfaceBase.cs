/*
 * Defines the channel codes and a per-SDK singleton base whose virtual methods give default
 * behaviour for login, player center, payment, forum and exit. It also defines the data record
 * that holds session state and server URLs. A subclass must set Data before InitSdk or IsLogined
 * runs, because both read it without a null check. The SdkDataBase subclasses choose a resource
 * root and visibility flags for raw, jailbreak and Android builds; the last two take the default
 * server id from a line number.
 */
using UnityEngine;
using System;
using EDJson;

/// <summary>
/// The values are written out explicitly, so reordering or adding members does not change the
/// existing numbers.
/// </summary>
public enum SdkSource
{
    Raw = 0,

    Feiliu = 10,
    Qihoo = 11,
    Xiaomi = 12,
	ZuiHaoWan = 13,
	Cjzy = 14,

    QuickSDK = 20,
    UCSDK = 21,
    WanDouJiaSDK = 22,
    AnZhiSDK = 23,
    Gionee = 24,
    Oppo = 25,
    JWAN=26,
	Sina = 27,
	Vivo = 28,
	Lenovo = 29,
	Soulapk = 30,

    Item9game = 40,
    JWK = 41,
    Mumayi = 42,
    PP = 43,
    HuaWei = 44,
    _37wan = 45,
    Downjoy = 46,
    MeiZu = 47,
    Kuaiyong = 48,
    KyOnline = 49,
	Huyu = 50,
	Jinli = 51,
}

/// <summary>
/// T is the concrete wrapper type, so Singleton&lt;T&gt; gives each wrapper its own static
/// instance.
/// </summary>
public class SdkInterfaceBase<T> : Singleton<T> where T : class,new()
{
    public string Version
    {
        get { return "1.6.0"; }
    }

    public SdkDataBase Data { get; protected set; }

    /// <summary>
    /// Only marks the SDK as initialised; an override that does real setup can call this base.
    /// </summary>
    public virtual bool InitSdk()
    {
        Data.IsSdkInited = true;
        return true;
    }

	/// <summary>
	/// When the user is not logged in, this also opens the login view, so a simple state check can
	/// bring up UI.
	/// </summary>
	public virtual bool IsLogined()
    {
        if (!Data.IsSdkLogined)
        {
            ShowLoginView();
            return false;
        }
        else
        {
            return true;
        }
    }

	/// <summary>
	/// The default returns false, meaning no login view was shown.
	/// </summary>
	public virtual bool ShowLoginView()
    {
        return false;
    }

    public virtual bool HasPlayerCenterView()
    {
        return true;
    }

    public virtual bool HasLogoutInPlayerCenterView()
    {
        return false;
    }

	public virtual bool ShowPlayerCenterView()
    {
        return false;
    }

    public virtual void EnterGame(
        string roleId, string roleName, string level, string serverId, string serverName, string ext)
    {   
    }

    /// <summary>
    /// The default reports that the order was not placed.
    /// </summary>
    public virtual bool OrderGoods(string orderNumber, double priceInPlatformCurrency, float count, string goodsId, string goodsName, string title, string playerId, string ext)
    {
        return false;
    }

    public virtual void PostOrder(string orderNumber)
    {
    }

    public virtual void AntiAddiction()
    {
    }

    public virtual bool HasForum()
    {
        return false;
    }

    public virtual void ShowForum()
    {
    }

	public virtual void ShowOrHideFloatingIcon(bool visible)
    {
    }

    public virtual void PostResumeGame()
    {
    }

    /// <summary>
    /// The default returns false, meaning no logout happened.
    /// </summary>
    public virtual bool Logout()
    {
        return false;
    }

    public virtual void PostLogout()
    {
    }

    public virtual void PreExit()
    {
    }

	/// <summary>
	/// Returns the same three-character string whatever len is.
	/// </summary>
	public virtual string MyRandom(int len)
	{
		return "111";
    }
}

public class SdkDataBase
{
    /// <summary>
    /// Each resource URL is built by appending a fixed name to resRootUrl, so the root must end
    /// with a slash: a root "x/" gives "x/V.txt" and "x/_AssetBundles/Android/". Session and login
    /// state start cleared.
    /// </summary>
    public SdkDataBase(SdkSource channelType, SdkSource sdkType, string resRootUrl)
    {
        ChannelType = channelType;
        SdkType = sdkType;
        IsSdkInited = false;
        IsSdkLogined = false;
        SdkSessionId = string.Empty;
        SdkUId = string.Empty;
        ZoneId = 0;

        MajorVersionUrl = resRootUrl + "V.txt";
        AnnouncementUrl = resRootUrl + "notice.html";
        // The asset bundle path uses the Android folder for every subclass.
        AssetBundlesUrl = resRootUrl + "_AssetBundles/Android/";
        InstallationDownloadUrl = string.Empty;
        // These defaults for the server list and game server endpoint can be overwritten by
        // subclass constructors, which run after this one.
        ServerListUrl = "http://203.0.113.10/info.php";

        WanGameServerDefaultId = 10000301;
        WanGameServerDefaultIp = "203.0.113.10";
        WanGameServerDefaultPort = 9016;
    }


    public SdkSource ChannelType { get; protected set; }

    public SdkSource SdkType { get; protected set; }

    public bool IsSdkInited { get; set; }

    /// <summary>
    /// Read by IsLogined to decide whether to show the login view.
    /// </summary>
    public bool IsSdkLogined { get; set; }

    public string SdkSessionId { get; set; }

    public string SdkUId { get; set; }

    public int ZoneId { get; set; }

    public string MajorVersionUrl { get; protected set; }

    public string AnnouncementUrl{ get; protected set; }

    public string AssetBundlesUrl { get; protected set; }

    public string InstallationDownloadUrl { get; set; }

    public string ServerListUrl { get; set; }

    public int WanGameServerDefaultId { get; set; }

    public string WanGameServerDefaultIp { get; set; }

    public int WanGameServerDefaultPort { get; set; }

    /// <summary>
    /// The base constructor does not set the three visibility flags, so each stays false unless a
    /// subclass assigns it.
    /// </summary>
    public bool IsTestViewVisible { get; set; }

    public bool IsCommandLineVisible { get; set; }

    public bool IsAccountBtnVisible { get; set; }
}

/// <summary>
/// Raw builds use Raw for both channel and SDK type, show the test view and command line, and hide
/// the account button.
/// </summary>
class RawSdkData : SdkDataBase
{
    public RawSdkData()
        : base(SdkSource.Raw, SdkSource.Raw,"http://203.0.113.46/PapaSG/")
    {
        IsTestViewVisible = true;
        IsCommandLineVisible = true;
        IsAccountBtnVisible = false;
    }
}

class CnJailBreakSdkData : SdkDataBase
{
	public CnJailBreakSdkData(SdkSource channelType, SdkSource sdkType, int line)
        : base(channelType, sdkType,string.Format("http://203.0.113.20/PapaSG/{0}/",line))
    {
        WanGameServerDefaultId = 10000000+line;

        IsTestViewVisible = false;
        IsCommandLineVisible = false;
        IsAccountBtnVisible = true;
    }
}

/// <summary>
/// Same as the jailbreak data, except that the server list URL is empty and the default game server
/// IP points at the host of the resource root.
/// </summary>
class CnAndroidSdkData : SdkDataBase
{
	public CnAndroidSdkData(SdkSource channelType, SdkSource sdkType, int line)
        : base(channelType, sdkType,string.Format("http://203.0.113.30/PapaSG/{0}/",line))
    {
        ServerListUrl = String.Empty;
        WanGameServerDefaultId = 10000000+line;
        WanGameServerDefaultIp = "203.0.113.30";

        IsTestViewVisible = false;
        IsCommandLineVisible = false;
        IsAccountBtnVisible = true;
    }
}
