/*
 * A dialog for sending a support request message, opened by Show inside a common dialog frame that
 * the control keeps so it can close it. Awake reads the ChatLength config value to cap the input
 * and to build the too-long tip. When that value is missing or empty, it falls back to a
 * 66-character limit and a fixed tip. On send, the text is cleaned, replaced by the default text
 * if empty, length-checked and posted, and the reply's result_out code picks the message shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class AskForSupportCtrl : MonoBehaviour
{
    private CommonDialogFrameCtrl _frameCtrl;
    public UIInput inputInfo;
    public UILabel title;
    public UILabel country;
    public UILabel armyKind;
    public UILabel cardLevel;
    public UILabel btnLabel;

    private int _MsgMaxCount = 66;
    private string _MsgCountTip = string.Empty;
    void Awake()
    {
        initAwake();
    }

    private void initAwake()
    {
        string chatLength = ConfigSystem.GetInstance().GetParamByKey("ChatLength");
        if (!string.IsNullOrEmpty(chatLength))
        {
            _MsgMaxCount = int.Parse(chatLength);
            inputInfo.maxChars = _MsgMaxCount;
            // The tip template gets the chat title in place of '#', the limit in place of '@' and
            // half the limit in place of '$'; for example, ChatLength 40 fills in 40 and 20.
            _MsgCountTip = Strings._(Strings.InputStringIsTooLongTip).Replace("#", Strings._(Strings.ChatTitle2)).Replace("@", _MsgMaxCount.ToString()).Replace("$",(_MsgMaxCount/2).ToString());
        }
        else
        {
            _MsgCountTip = Strings._(Strings.ShiLiAskSupportTip);
        }
        title.text = Strings._(Strings.AskShiLiSupportTitle);
        country.text = Strings._(Strings.AskShiLiSupportCountry);
        armyKind.text = Strings._(Strings.AskShiLiSupportArmyKind);
        cardLevel.text = Strings._(Strings.AskShiLiSupportCardLevel);
        btnLabel.text = Strings._(Strings.AskForSupport);

        inputInfo.defaultText = Strings._(Strings.AskSupportDefaultText);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void Show()
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/ShiLi/AskForSupport", 0.6f);
        frame.playScaleShow(null);

        AskForSupportCtrl ctrlIns = frame.GetComponentInChildren<AskForSupportCtrl>();
        ctrlIns._frameCtrl = frame;
    }

    private void OnClickCountry()
    {

    }

    private void OnClickArmyKind()
    {

    }

    private void OnClickCardLevel()
    {

    }

    /// <summary>
    /// 检查输入的信息,需要检查输入是否为空，是否符合长度要求
    /// </summary>
    private bool checkInputInfo()
    {
        string content = inputInfo.text;
        content = Common.ReplaceSpecialChars(content);
        content = Common.ChangeOffString(content);
        // Text that is empty after cleaning falls back to the default text, and the result is
        // written back to the input because OnClickAskSupport sends inputInfo.text.
        if (string.IsNullOrEmpty(content))
        {
            content = inputInfo.defaultText;
        }
        inputInfo.text = content;
        //长度检查
        if (Common.GetLengthDistinguishEnglish(content) > _MsgMaxCount)
        {
            AlertManager.ShowMini(_MsgCountTip);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 点击请求支援
    /// </summary>
    private void OnClickAskSupport()
    {
        if (!checkInputInfo())
        {
            return;
        }

        // The dialog is closed before the request goes out, so the outcome is reported only
        // through a mini alert.
        _frameCtrl.OnClickClose();

        string content = inputInfo.text;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ShiLiAskForSupport, false, content, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            // result_out 0 means success; 1001 and 1002 each have their own message, and any other
            // code is shown appended to the generic error text.
            int ret = int.Parse(rst["result_out"].ToString());
            if (ret == 0)
            {                
                AlertManager.ShowMini(Strings._(Strings.ShiLiAskSupportSuccess));
            }
            else if(ret == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.AskSupportFailed2));
            }
            else if (ret == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.Err) + ret);
            }
        }, null, true);
    }
}
