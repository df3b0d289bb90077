/*
 * Fetches a single announcement from the logon server and shows it in a dialog frame.
 * ShowAnnouncement connects first, sends the ANNOUNCEMENT request and reads title and content from
 * the reply; empty content skips the dialog and calls cbClose at once. cbInitSuccess runs first on
 * both the reply and the failure path. cbClose runs on failure, on empty content, or after the
 * confirm button closes the frame.
 */
using System.Collections.Generic;

using UnityEngine;



public class AnnouncementCtrl : MonoBehaviour
{
    public UILabel              titleLabel;
    public UILabel              descLabel;
    public UILabel              btnlabel;
	public CommonDialogFrameCtrl    frameCtrl;
    CallBackVoid _cbClose;

    void Start()
    {
			btnlabel.text = Strings._(Strings.Certain);
    }

    void Update()
    {
    }

    public static void ShowAnnouncement(bool canClose, CallBackVoid cbInitSuccess, CallBackVoid cbClose)
    {
        DataHelper.GetInstance().JudgeConnectLogonSvr(()=>{
            Dictionary<string, object> ht = new Dictionary<string, object>();
            DataHelper.GetInstance().SendDataAsync((ushort)1, (ushort)SocketCommand.ANNOUNCEMENT, ht, true, (m, s, rst) =>
            {
                if (cbInitSuccess != null)
                {
                    cbInitSuccess();
                }

                string title, content;
                // The reply must carry both title and content keys; the dictionary indexer throws
                // if either is missing.
                title = rst["title"].ToString();
                content = rst["content"].ToString();

                CommonDialogFrameCtrl frameCtrl;

                if (string.IsNullOrEmpty(content))
                {
                    if (cbClose != null)
                    {
                        cbClose();
                    }

                    return;
                }

                frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Common/Announcement",0.7f,200, canClose, 0f, 0f, 0f);

                // The controller lives inside the frame prefab, so it is found among the frame's
                // children and given a back-reference for closing.
                AnnouncementCtrl cs = frameCtrl.GetComponentInChildren<AnnouncementCtrl>();
                frameCtrl.canClose = canClose;
                frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
                cs.frameCtrl = frameCtrl;
                // Init stores cbClose so OnClickConfirm can call it later.
                cs.Init(title, content, cbClose);
            }, () =>
            {
                if (cbInitSuccess != null)
                {
                    cbInitSuccess();
                }

                if (cbClose != null)
                {
                    cbClose();
                }
            });
        });
    }

    void Init(string title, string content, CallBackVoid cbClose)
    {
        _cbClose = cbClose;
        titleLabel.text = title;
        descLabel.text = content;
    }

    void OnClickConfirm()
    {
		// The frame is closed first, then the stored callback runs, so a null callback only
		// closes.
		frameCtrl.OnClickClose ();
		if(_cbClose != null)
		{
            _cbClose();
		}
    }
}
