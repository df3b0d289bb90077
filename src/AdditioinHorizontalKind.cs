/// <summary>
/// Rule kind of a row in camp_addition.json (column 3): what the five cards of a line must share
/// for the team bonus. Same numbers as CardGroupModel.GetTeamAdditions reads.
/// </summary>
public enum AdditioinHorizontalKind
{
    Camp = 1,       //同阵营
    KindBig = 2,    //同武将定位
    Type = 3,       //指定武将
    Sex = 4,        //娇娥无双
}
