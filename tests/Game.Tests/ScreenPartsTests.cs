using UnityEngine;
using Xunit;

// Screen parts the first commit was missing, joined as the program joins them: the chat dialog
// that the home screen's chat button opens shows what ChatSystem received.
[Collection("Engine")]
public class ScreenPartsTests
{
    [Fact]
    public void ChatDialogListsItsChannelAndFollowsNewMessages()
    {
        EngineLoop.Reset();
        new GameObject("Panel").tag = "BaseObject";
        ChatSystem chat = ChatSystem.GetInstance();
        chat.Init();
        chat.RecvMsg((uint)ChatMessageType.WorldMessge, "{\"nick\":\"A\",\"msg\":\"hi\"}");
        chat.RecvMsg((uint)ChatMessageType.SystemMessage, "{\"nick\":\"S\",\"msg\":\"other channel\"}");

        ChatDialogCtrl ctrl = ChatDialogCtrl.Show(ChatMessageType.WorldMessge);
        EngineLoop.Frame(0.1f);
        Assert.Equal("[DEE290][A][-]：hi\n", ctrl.labelMessages.text);
        Assert.False(HeadFrameBehaviour.hasNewMsgsDic[ChatMessageType.WorldMessge]);

        chat.RecvMsg((uint)ChatMessageType.WorldMessge, "{\"nick\":\"B\",\"msg\":\"yo\"}");
        EngineLoop.Frame(0.1f);
        Assert.Equal("[DEE290][A][-]：hi\n[DEE290][B][-]：yo\n", ctrl.labelMessages.text);
        EngineLoop.Reset();
    }
}
