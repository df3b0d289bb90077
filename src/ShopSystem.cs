/*
 * Builds the shop's goods list from card_package.json on the first read of GoodList, one
 * GoodsModel per entry keyed by its numeric id, then sorts it and caches it for every later read
 * through the instance from GetInstance.
 */
using System.Collections.Generic;
using DataResource;

/// <summary>
/// The shop's goods, read once from card_package.json and listed in id order.
/// </summary>
public class ShopSystem
{
    static ShopSystem _instance;

    List<GoodsModel> _goodList;

    public static ShopSystem GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ShopSystem();
        }
        return _instance;
    }

    public List<GoodsModel> GoodList
    {
        get
        {
            if (_goodList == null)
            {
                _goodList = new List<GoodsModel>();
                Dictionary<string, object> dic = DataService.GetData("card_package.json") as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> kv in dic)
                {
                    // Each key must be a decimal integer, or int.Parse throws.
                    _goodList.Add(new GoodsModel(int.Parse(kv.Key), kv.Value as Dictionary<string, object>));
                }
                // Dictionary enumeration order is not guaranteed, so sorting gives ascending id
                // order.
                _goodList.Sort((a, b) => a.id.CompareTo(b.id));
            }
            return _goodList;
        }
    }
}
