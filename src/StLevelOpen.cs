/// <summary>
/// One system that a player level opens, from t_lv_open.json.
/// </summary>
public struct StLevelOpen
{
    public int id;
    public bool hasNewOpen;     // false when no system opens at the level asked about
    public int needLv;
    public string desc;
    public string detail;
    public string detailMore;
    public string TexName;
}
