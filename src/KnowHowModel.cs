/*
 * Parses a comma-separated string of number pairs into TipBagData items, e.g. "1,2,3,4" gives
 * (1,2) and (3,4).
 */
using System;
using System.Collections.Generic;
public class KnowHowModel
{
    public KnowHowModel()
    {
    }

    public static List<TipBagData> GetTipBagsFromNetString(string str)
    {
        List<TipBagData> datas = new List<TipBagData>();
        string[] split = str.Split(new char[] { ',' });
        int pos = 0;
        // The bound allows a read only when a full pair remains, so "1,2,3" drops the trailing 3
        // and an empty string gives an empty list.
        while (pos < split.Length - 1)
        {
            int tip = Int32.Parse(split[pos++].ToString());
            int bag = Int32.Parse(split[pos++].ToString());
            TipBagData data = new TipBagData(tip, bag);
            datas.Add(data);
        }
        return datas;
    }
}
