// Stand-in for the game server's recharge and VIP: the VIP levels' privileges, the recharge goods,
// orders, and the billing service's payment page (which leaves every order unpaid).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GameServer
{
    public partial class Server
    {
        // 2,214: the privileges of VIP level "vip_lv", the texts of data/server/vip_privileges.json
        // ("#" the value) for each column of the level's row in vip.json that is not 0.
        [Command("2,214")]
        Reply VipPrivileges(Dictionary<string, object> req)
        {
            List<object> privileges = new List<object>();
            if (ReadTable("vip.json").TryGetValue(req["vip_lv"].ToString(), out object o))
            {
                Dictionary<string, object> row = (Dictionary<string, object>)o;
                foreach (KeyValuePair<string, object> text in (Dictionary<string, object>)ReadData("vip_privileges.json"))
                {
                    if (row.TryGetValue(text.Key, out object value) && Convert.ToInt64(value) != 0) privileges.Add(text.Value.ToString().Replace("#", value.ToString()));
                }
            }
            return new Reply { Body = new Dictionary<string, object> { { "privileges", privileges } } };
        }

        // 8,801: the recharge goods (data/server/recharge_goods.json) and "goods_id", the goods the
        // player has paid for (none: no order is ever paid).
        [Command("8,801")]
        Reply RechargeGoods(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            List<string> paid = new List<string>();
            if (player.TryGetValue("recharge_orders", out object orders))
            {
                foreach (object order in (List<object>)orders)
                {
                    Dictionary<string, object> o = (Dictionary<string, object>)order;
                    if (o["state"].ToString() == "paid" && !paid.Contains(o["goods_id"].ToString())) paid.Add(o["goods_id"].ToString());
                }
            }
            return new Reply { Body = new Dictionary<string, object> { { "goods_list", ReadData("recharge_goods.json") }, { "goods_id", string.Join(",", paid) } } };
        }

        // 5,520: an order of recharge goods "goods_id" at its "price", kept unpaid in the player's
        // recharge_orders until the billing service says it is paid; "order_id" empty for goods
        // that are not sold or a wrong price.
        [Command("5,520")]
        Reply RechargeOrder(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> body = new Dictionary<string, object> { { "order_id", string.Empty }, { "result_out", 0 } };
            Dictionary<string, object> goods = (Dictionary<string, object>)ReadData("recharge_goods.json");
            string id = req["goods_id"].ToString();
            if (!goods.TryGetValue(id, out object row) || Convert.ToDouble(((Dictionary<string, object>)row)["money_price"]) != Convert.ToDouble(req["price"])) return new Reply { Body = body };
            if (!player.ContainsKey("recharge_orders")) player["recharge_orders"] = new List<object>();
            List<object> orders = (List<object>)player["recharge_orders"];
            string orderId = player["player_id"] + "-" + (orders.Count + 1);
            orders.Add(new Dictionary<string, object> { { "order_id", orderId }, { "goods_id", id }, { "price", req["price"] }, { "state", "unpaid" } });
            Save(player);
            body["order_id"] = orderId;
            return new Reply { Body = body };
        }

        // GET /pay: the billing service's payment page that config url_wellevel_recharge names. Its
        // stand-in takes no payment: the order stays unpaid and no gold is given.
        public string PayPage(NameValueCollection query)
        {
            return "Payment for goods " + query["goods_id"] + " of " + query["user"] + " on server " + query["gs_id"] + ": not paid (the billing service is not available here)";
        }
    }
}
