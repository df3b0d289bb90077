/*
 * Builds one entry of the server list. Create loads the ServerItem prefab under the parent, raises
 * its widget depths by addDepth and places it at z equal to -addDepth-1. Setup then stores the
 * server and fills the name, the optional badge and the status sprite. Awake hides the badge, so
 * only symbols 1 and 2 show it.
 */
#region

using DataResource;
using UnityEngine;

#endregion

/// <summary>
///     分组目录的item
///     register this item script to a list item prefab
///     本脚本挂载在分组目录的公共item上，处理上次登陆和常规分组目录显示。
/// </summary>
public class ServerItemCtrl : MonoBehaviour
{
    public UILabel labelLast;
    public UILabel labelCommon;
    public UILabel nameLabel;
    public UILabel symbolLabel;
    public UISprite status;
    public GameObject lastSvr;
    public GameObject commonSvr;
    public GameObject symbolGo;
    private ServerInfoModel _svr;

    private void Awake()
    {
        symbolGo.SetActive(false);
    }

    public ServerInfoModel svr
    {
        get { return _svr; }
    }

    /// <summary>
    ///     初始化创建ServerItem
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="isLast"></param>
    /// <param name="svr"></param>
    public static GameObject Create(GameObject parent, bool isLast, ServerInfoModel svr, int addDepth)
    {
        // A null parent or server logs an error and returns null; LogonRecentlyCtrl checks for
        // that null.
        if (parent == null || svr == null)
        {
            Debug.LogError(parent == null || svr == null);
            return null;
        }
        var prefab = Resources.Load("ScenePrefabs/logon/ServerItem") as GameObject;
        var go = Instantiate(prefab) as GameObject;
        var tf = go.transform;
        tf.parent = parent.transform;
        tf.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);
        // For example, addDepth 10 places the item at z -11.
        tf.localPosition = new Vector3(0, 0, -addDepth - 1);
        var ctrl = go.GetComponent<ServerItemCtrl>();
        ctrl.Setup(svr, isLast);
        return go;
    }

    public void Setup(ServerInfoModel svr, bool isLast)
    {
        _svr = svr;

        // The label reads as the number and name joined by a colon, such as "3:Name".
        var name = svr.number + ":" + svr.name;

        nameLabel.text = name;

        // Symbol 1 uses ServerSymbol[1] and symbol 2 uses ServerSymbol[0]. Any other value leaves
        // the badge hidden.
        if (svr.serverSymbol == 1)
        {
            symbolLabel.text = Strings.@_(Strings.ServerSymbol[1]);
            symbolGo.SetActive(true);
        }
        else if (svr.serverSymbol == 2)
        {
            symbolLabel.text = Strings.@_(Strings.ServerSymbol[0]);
            symbolGo.SetActive(true);
        }
        // serverStatus is 1-based: status 1 reads index 0. A status of 0 or less would index
        // outside the array.
        status.spriteName = Strings.@_(Strings.ServerStatusSpriteName[svr.serverStatus - 1]);
    }
}
