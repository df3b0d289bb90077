// Stand-in for ShareSDK's Unity plugin: src only imports cn.sharesdk.unity3d (logon screens) and calls nothing in it.
namespace cn.sharesdk.unity3d
{
}
