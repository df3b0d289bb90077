/*
 * CardModel with a time value; expired once TimeSystem reports no remaining time.
 */
using UnityEngine;

public class ShiliCardModel : CardModel
{
    public int time;

    public ShiliCardModel()
    { 
    
    }

    public bool IsExpired()
    {
        return TimeSystem.GetInstance().RemainTime(time) <= 0;
    }
}
