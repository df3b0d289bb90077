using System.Collections.Generic;

/// <summary>
/// The total recharge (yuanbao) each VIP level needs, from the "yuanbao" column of vip.json. The
/// table is read once, until Reset on logout.
/// </summary>
public class VipDialogModel
{
    static Dictionary<int, int> _yuanbao;

    /// <summary>
    /// A level past the last one in the table needs nothing more: 0.
    /// </summary>
    public static int GetYunbao(int vipLv)
    {
        if (_yuanbao == null)
        {
            _yuanbao = new Dictionary<int, int>();
            Dictionary<string, object> dic = DataService.GetData("vip.json") as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kv in dic)
            {
                Dictionary<string, object> row = kv.Value as Dictionary<string, object>;
                _yuanbao[int.Parse(kv.Key)] = int.Parse(row["yuanbao"].ToString());
            }
        }
        int yuanbao;
        _yuanbao.TryGetValue(vipLv, out yuanbao);
        return yuanbao;
    }

    public static void Reset()
    {
        _yuanbao = null;
    }
}
