/*
 * Dialog for editing the champion notice text. Show opens the frame, finds this controller and
 * calls init with the current text and the item to update. On confirm, checkInfo cleans and
 * validates the input and writes the cleaned text back into the field; only then is the text sent
 * by RPC. A successful reply copies it to the item's notice label.
 */
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_MRTModifyJiYuCtrl : MonoBehaviour
{
    private CommonDialogFrameCtrl _frame;
    private KuaFu_MRTDescItemCtrl _ctrl;
    private string _oldJiYu;

    /// <summary>
    /// Length limit of 72 as measured by GetLengthDistinguishEnglish; the tip text shows 72 in
    /// place of @ and 36 in place of $.
    /// </summary>
    private int _maxtipCount = 36 * 2;
    private string _inputContentTip = string.Empty;

    public UILabel title;
    public UIInput newJiyu;
    public UILabel btnLabel;

    public UILabel tip;

    void Start()
    {
        btnLabel.text = Strings._(Strings.ConfirmChange, true);
        title.text = Strings._(Strings.GuanJunJiYu, true);

        
        _inputContentTip = Strings._(Strings.InputStringIsTooLongTip, true).Replace("#", Strings._(Strings.GuanJunJiYu, true)).Replace("@", _maxtipCount.ToString()).Replace("$", (_maxtipCount / 2).ToString());
        tip.text = "(" + _inputContentTip + ")";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void Show(string oldJiYu, KuaFu_MRTDescItemCtrl ctrl)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KuaFu_mrdModifyJiYu");
        KuaFu_MRTModifyJiYuCtrl dataCtrl = frame.GetComponentInChildren<KuaFu_MRTModifyJiYuCtrl>();
        dataCtrl.init(oldJiYu, frame, ctrl);
    }

    private void init(string oldJiYu, CommonDialogFrameCtrl frame, KuaFu_MRTDescItemCtrl ctrl)
    {
        newJiyu.text = oldJiYu;
        _frame = frame;
        _ctrl = ctrl;
    }

    private void OnClickConfirm()
    {
        if (!checkInfo())
        {
            return;
        }

        string content = newJiyu.text;
        Dictionary<string, object> postDic = new Dictionary<string, object>();
        postDic["notice"] = content;
        // The reply arrives later: on "1" the parent item's notice label shows the new text, and
        // any other value shows a failure alert.
        DataHelper.Rpc("cross.logic_winner_his.on_change_winner_notice", postDic, (m, s, rst) =>
        {
            if (rst["rst"].ToString() == "1")
            {
                //update parent item show
                _ctrl.notice.text = content;

                AlertManager.ShowMini(Strings._(Strings.KF_ModifySuccess, true));
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.KF_ModifyFaild, true));
            }
        });
        // The dialog closes right after the request is sent, without waiting for the reply; the
        // callback only touches _ctrl, not this dialog.
        _frame.DestoryDialog();
    }

    private bool checkInfo()
    {
        string inputContent = newJiyu.text;
        if (string.IsNullOrEmpty(inputContent))
        {
            // Empty input falls back to the default notice text before cleaning, so the empty
            // check below only triggers if cleaning strips everything.
            inputContent = Strings._(Strings.GuNJunJiYuDefault, true);
        }

        string nickName = inputContent.Trim();
        nickName = Common.ReplaceSpecialChars(nickName);
        nickName = Common.ChangeOffString(nickName);

        newJiyu.text = nickName;
        if (string.IsNullOrEmpty(nickName))
        {
            AlertManager.ShowMini(Strings._(Strings.InputStringIsNullTip, true).Replace("#", Strings._(Strings.GuanJunJiYu, true)));
            return false;
        }

        // Rejects text whose measured length exceeds _maxtipCount and shows the same tip that
        // Start built.
        if (Common.GetLengthDistinguishEnglish(nickName) > _maxtipCount)
        {
            AlertManager.ShowMini(_inputContentTip);
            return false;
        }
        return true;
    }
}
