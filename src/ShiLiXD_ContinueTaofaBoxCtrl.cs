/*
 * Opens the continue-expedition box in a frame without the common background, at the caller's
 * extra depth. Closing through the frame is disabled, and the frame and depth are handed to the
 * component. InitUI then runs with an empty body.
 */
using UnityEngine;

public class ShiLiXD_ContinueTaofaBoxCtrl : MonoBehaviour {


    private CommonDialogFrameCtrl _framCtrl;
    private int _addDepth;

    public static void Show(int addDepth = 0)
    {
        CommonDialogFrameCtrl framCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiXD_ContinueTaofaBox", 1f, addDepth);

        framCtrl.canClose = false;
        ShiLiXD_ContinueTaofaBoxCtrl finishPanel = framCtrl.GetComponentInChildren<ShiLiXD_ContinueTaofaBoxCtrl>();
        finishPanel._framCtrl = framCtrl;
        finishPanel._addDepth = addDepth;
        finishPanel.InitUI();
    }

    private void InitUI()
    { }
}
