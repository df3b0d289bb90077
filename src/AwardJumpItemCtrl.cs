/*
 * Provides a clickable row inside an award description popup that jumps elsewhere by command.
 * ShowItem instantiates the prefab under the given parent, raises its depth and calls InitUi,
 * which stores the owning AwardDescCtrl, the command and the label text. OnClickItem forwards with
 * the stored command through SceneManager, then closes the owning popup.
 */
using Carriage2;
using UnityEngine;

public class AwardJumpItemCtrl : MonoBehaviour
{
    public UILabel title;

    /// <summary>
    /// Owning popup; OnClickItem closes it after forwarding, so it must be set through ShowItem
    /// first.
    /// </summary>
    private AwardDescCtrl _descCtrl;

    private string _forwardCmd = string.Empty;
    private string _forwardDesc = string.Empty;

    private void Start()
    {
    }

    private void Update()
    {
    }


    public static AwardJumpItemCtrl ShowItem(AwardDescCtrl descCtrl, Transform parent, string forwardCmd, string forwardDesc, int addDepth)
    {
        GameObject subDialogGo = GameObject.Instantiate(Resources.Load("ScenePrefabs/LoginAward/AwardJumpItem")) as GameObject;

        Transform trans = subDialogGo.transform;
        trans.parent = parent;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;

        // addDepth lifts every widget in the row above the popup's existing content.
        Common.AddDepthOfChilds(subDialogGo, addDepth);

        AwardJumpItemCtrl ctrl = subDialogGo.GetComponent<AwardJumpItemCtrl>();
        ctrl.InitUi(descCtrl, forwardCmd, forwardDesc);
        return ctrl;
    }

    private void InitUi(AwardDescCtrl descCtrl, string forwardCmd, string forwardDesc)
    {
        _descCtrl = descCtrl;
        _forwardCmd = forwardCmd;
        _forwardDesc = forwardDesc;

        title.text = _forwardDesc;
    }

    private void OnClickItem()
    {
        SceneManager.GetInstance().ForwardWithCmd(_forwardCmd, null);
        // Closes the popup after the forward command has been issued.
        _descCtrl.OnCloseFrame();
    }
}
