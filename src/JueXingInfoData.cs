/*
 * Holds a card's JueXing state in public fields: the rebirth count it needs, its current JueXing
 * count and skill id, and its AwardData cost list. The constructor copies each argument.
 */
using System.Collections.Generic;
using UnityEngine;

public class JueXingInfoData
{
    public int cardId;
    
    public int needRebirthTime;

    public int currJueXingTime;

    public int currJueXingSkillId;

    public List<AwardData> jueXingCost;
    
    public JueXingInfoData(int cardId, int needRebirthTime, int currJueXingTime,int currJueXingSkillId,
        List<AwardData> jueXingCost)
    {
        this.cardId = cardId;
        this.needRebirthTime = needRebirthTime;
        this.currJueXingTime = currJueXingTime;
        this.currJueXingSkillId = currJueXingSkillId;
        this.jueXingCost = jueXingCost;
    }
}
