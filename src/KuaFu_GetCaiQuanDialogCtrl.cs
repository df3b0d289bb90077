/*
 * Opens a scaled-in dialog that lists the given tickets, and runs the caller's callback when the
 * dialog frame closes. show stores the callback in a static field before building the dialog, so
 * only the most recent caller's callback is kept. OnFrameClose, hooked to the frame in init,
 * invokes the callback if one is set and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_GetCaiQuanDialogCtrl : MonoBehaviour
{
    public UIGrid grid;
    public UILabel name;
    static CallBackVoid _onAwardDialogClose;

    void Start()
    {

    }
    void Update()
    {

    }

    public static void show(List<KF_CaiQuanData> datas, CallBackVoid f)
    {
        _onAwardDialogClose = f;

        CommonDialogFrameCtrl cdCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KuaFu_GetCaiQuanDialog", 1, 100);
        cdCtrl.playScaleShow(null);
        KuaFu_GetCaiQuanDialogCtrl ctrl = cdCtrl.GetComponentInChildren<KuaFu_GetCaiQuanDialogCtrl>();
        ctrl.init(datas, cdCtrl);

    }
    void init(List<KF_CaiQuanData> datas, CommonDialogFrameCtrl frame)
    {
        frame.onClose = OnFrameClose;
        name.text = Strings._(Strings.KF_CaiPiao);
        KuaFu_CaiQuanCtrl.showCaiQuan(grid, datas, 150, 0.6f, 0.7f);
    }

    public bool OnFrameClose()
    {
        if (_onAwardDialogClose != null)
        {
            _onAwardDialogClose();
        }
        return true;
    }

}
