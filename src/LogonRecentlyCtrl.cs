/*
 * Shows a dialog listing the game servers. ShowLogonRecently opens the frame prefab and passes the
 * LogonManagerCtrl through Setup. Start runs later and needs that manager to read the last-used
 * server id. Start then requests the server list and creates one grid item per server, plus a
 * second copy of the last-used server at its own anchor. Clicking any item hands its server to the
 * manager's quick-logon control and closes the frame.
 */
#region

using System.Collections.Generic;
using DataResource;
using UnityEngine;

#endregion

public class LogonRecentlyCtrl : MonoBehaviour
{
    public GameObject content;
    public CommonDialogFrameCtrl frameCtrl;
    public GameObject gridSvrs;
    public GameObject lastSvrAnchor;
    private int _itemAddDepth;
    private LogonManagerCtrl _manager;

    private void Start()
    {
        Common.SetCustEvent(2);
        // New items get this depth offset so that they draw above the frame's existing children.
        _itemAddDepth = Common.GetMaxDepthOfChilds(gameObject);
        var data = _manager.getCookieLogonInfo();
        LogonBase.inst.RequestServerList(delegate(List<ServerInfoModel> svrs)
        {
            createServerItems(svrs, data.gsId);
        }, delegate(string err)
        {
            AlertManager.ShowMini(err);
        });
    }

    private void createServerItems(List<ServerInfoModel> svrs, int lastGsId)
    {
        for (var i = 0; i < svrs.Count; i++)
        {
            createItem(gridSvrs, svrs[i], i);
            if (svrs[i].id == lastGsId)
            {
                // A server whose id matches the cookie's gsId gets a second item at lastSvrAnchor,
                // flagged isLast.
                createItem(lastSvrAnchor, svrs[i], 0, true);
            }
        }
        gridSvrs.GetComponent<UIGrid>().Reposition();
    }

    private void createItem(GameObject anchor, ServerInfoModel svr, int num, bool isLast = false)
    {
        var item = ServerItemCtrl.Create(anchor, isLast, svr, _itemAddDepth);
        if (item != null)
        {
            // For example, orderNum 5 and id 12 give "server99999995(id:12)".
            item.name = "server" + (100000000 - svr.orderNum) + "(id:" + svr.id + ")";
            UIEventListener.Get(item).onClick = OnClickServer;
        }
    }

    public static void ShowLogonRecently(LogonManagerCtrl manager)
    {
        var frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/logon/LogonRecently",
            0.85f, 200, false, 0f, 0f, 0.9f);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.25f);
        var ctrl = frameCtrl.GetComponentInChildren<LogonRecentlyCtrl>();
        ctrl.frameCtrl = frameCtrl;
        ctrl.Setup(manager);
    }

    public void Setup(LogonManagerCtrl manager)
    {
        _manager = manager;
    }

    #region UI回调函数

    /// <summary>
    ///     选择服务器
    /// </summary>
    public void OnClickServer(GameObject go)
    {
        var server = go.GetComponent<ServerItemCtrl>();
        _manager.logonQuickCtrl.SetNewSvr(server.svr);
        // Closes the whole dialog frame, not only this item.
        frameCtrl.OnClickClose();
    }

    #endregion
}
