/// <summary>
/// Sub-commands of cmdkiy.FRIEND_RQUEST: one player's detail by "search_player_id".
/// </summary>
public enum FriendKind
{
    FRIEND_PALYER_DETAIL = NetDef.REQ_SUB_SEARCH_PLAYER_INFO,  // 717
}
