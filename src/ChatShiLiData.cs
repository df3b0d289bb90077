/// <summary>
/// A guild chat message taken apart: its text, the sender and their guild, and whether it is
/// someone else's request for support.
/// </summary>
public class ChatShiLiData
{
    public string msg;
    public string shiliId;
    public string nickNameToChat;   // the sender's name as shown in front of the text
    public string nickName;
    public int playerId;
    public int time;
    public bool isQYInfo;
}
