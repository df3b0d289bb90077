/*
 * Holds one record as public fields (ids, names, levels, fight power, current and maximum player
 * counts, notice texts, rank and experience progress) with no behaviour.
 */
using Skill;

public class ShiLiData
{
    public int Id;
    public string Name;
    public int Player_id;
    public int Groups_level;
    public int FightPower;
    public int Players_now;
    public int Players_max;
    public int People;
    public string Flag_img;
    public string Notice;
    public string GongGao;
    public int Create_time;
    public string Nick_name;
    public int Player_level;
    public int Vip;
    public int MaxPage;
    public int HasApply;
    public int rank;
    public int nowExp;
    public int needExp;
    public string lastTaoFaInfo;
}
