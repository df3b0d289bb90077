using System.Collections.Generic;

namespace DataResource
{
    /// <summary>
    /// One row of the shop, from card_package.json: a card pack (bought once, five or ten times),
    /// a recharge pack or another good, its prices and the currency they are paid in.
    /// </summary>
    public class GoodsModel
    {
        public int id;
        public int type;
        public int subType;
        public int package_id;
        public int price;
        public int priceCard5;
        public int priceCard10;
        public string currency;
        public string describe;
        public string mPackageName;
        public string image;
        public int rechargeDdaobi;

        public GoodsModel(int id, Dictionary<string, object> dic)
        {
            this.id = id;
            type = int.Parse(dic["type"].ToString());
            subType = int.Parse(dic["sub_type"].ToString());
            package_id = int.Parse(dic["package_id"].ToString());
            price = int.Parse(dic["price"].ToString());
            priceCard5 = int.Parse(dic["price_card5"].ToString());
            priceCard10 = int.Parse(dic["price_card10"].ToString());
            currency = dic["currency"].ToString();
            describe = dic.ContainsKey("describe") ? dic["describe"].ToString() : null;
            mPackageName = dic.ContainsKey("name") ? dic["name"].ToString() : null;
            image = dic["image"].ToString();
            rechargeDdaobi = dic.ContainsKey("recharge_daobi") ? int.Parse(dic["recharge_daobi"].ToString()) : 0;
        }
    }
}
