/*
 * Pairs a list of AwardData entries with a title string, both stored exactly as given.
 */
using System.Collections.Generic;

public class GetAwardData
{
    public List<AwardData> awardDatas;
    public string awardTitle;

    public GetAwardData(List<AwardData> awardDatas, string awardTitle)
    {
        this.awardDatas = awardDatas;
        this.awardTitle = awardTitle;
    }
}
