using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat dialog: one channel's messages (ChatSystem keeps the last 50) above an input line.
/// The message list follows new messages while it is open; closing it gives the head frame its
/// chat button back.
/// </summary>
public class ChatDialogCtrl : MonoBehaviour
{
    const string PrefabPath = "ScenePrefabs/Chat/ChatDialog";

    public UILabel labelMessages;
    public UIInput inputMsg;
    public GameObject btnSend;
    public GameObject btnClose;

    private ChatMessageType _type;

    public static ChatDialogCtrl Show(ChatMessageType type)
    {
        GameObject go = Instantiate(Resources.Load(PrefabPath)) as GameObject;
        Transform t = go.transform;
        t.parent = ObjectManage.GetBaseObject("Panel").transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        ChatDialogCtrl ctrl = go.GetComponent<ChatDialogCtrl>();
        ctrl._type = type;
        return ctrl;
    }

    void Start()
    {
        UIEventListener.Get(btnSend).onClick = OnClickSend;
        UIEventListener.Get(btnClose).onClick = OnClickClose;
        RefreshMessages();
    }

    void Update()
    {
        Dictionary<ChatMessageType, bool> needUpdate = ChatSystem.GetInstance().IsMessageNeedUpdate;
        if (needUpdate.ContainsKey(_type) && needUpdate[_type])
        {
            RefreshMessages();
        }
    }

    /// <summary>
    /// Shows the channel oldest first, one line a message, and marks it read. In the guild channel
    /// another member's request for support is a line of its own under the messages, which opens
    /// the support screen for its sender.
    /// </summary>
    private void RefreshMessages()
    {
        ChatSystem.GetInstance().IsMessageNeedUpdate[_type] = false;
        HeadFrameBehaviour.hasNewMsgsDic[_type] = false;
        List<ChatMsgData> msgs = ChatSystem.GetInstance().GetMessages(_type);
        string text = string.Empty;
        Common.ClearAllOldContents(labelMessages.transform, true);
        if (msgs != null)
        {
            foreach (ChatMsgData msg in msgs)
            {
                if (_type == ChatMessageType.ShiLiMessage)
                {
                    ChatShiLiData d = msg.GetShiliData();
                    if (d != null && d.isQYInfo)
                    {
                        ShowSupportRequest(d);
                    }
                    else if (d != null)
                    {
                        text += d.nickNameToChat + d.msg + "\n";
                    }
                }
                else
                {
                    text += msg.TransformToString() + "\n";
                }
            }
        }
        labelMessages.text = text;
    }

    private void ShowSupportRequest(ChatShiLiData d)
    {
        GameObject line = new GameObject("support" + d.playerId);
        line.transform.parent = labelMessages.transform;
        line.transform.localPosition = Vector3.zero;
        line.transform.localScale = Vector3.one;
        line.AddComponent<UILabel>().text = d.nickNameToChat + d.msg;
        line.AddComponent<BoxCollider>();
        UIEventListener.Get(line).onClick = delegate(GameObject go)
        {
            OnClickClose(go);
            ShiLiSupportFriendsCtrl.currPlayerInfo = d;
            App.Forward(Scenes.ShiLiSupportFriends);
        };
    }

    /// <summary>
    /// Empty or blank input sends nothing.
    /// </summary>
    private void OnClickSend(GameObject go)
    {
        string msg = inputMsg.text;
        if (string.IsNullOrEmpty(msg) || msg.Trim() == string.Empty)
        {
            return;
        }
        ChatSystem.GetInstance().SendMsg(msg, _type);
        inputMsg.text = string.Empty;
    }

    private void OnClickClose(GameObject go)
    {
        HeadFrameBehaviour headFrame = HeadFrameBehaviour.GetInstance();
        if (headFrame != null)
        {
            headFrame.ReShowChatBtn();
        }
        Destroy(gameObject);
    }
}
