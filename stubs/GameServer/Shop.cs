// Stand-in for the game server's shops: the general shop's prop prices and purchases, the shortcut
// buy's counters and unknown goods, the resources kept in sparam, the tavern's free draws.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // 2,200,1048: the general shop's props (data/server/shop_goods.json), each at the price of
        // the player's next purchase of it: {"<goods id>": price}.
        [Command("2,200,1048")]
        Reply PropPrices(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            return new Reply { Body = NextPropPrices(player) };
        }

        Dictionary<string, object> NextPropPrices(Dictionary<string, object> player)
        {
            Dictionary<string, object> prices = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("shop_goods.json"))
            {
                Dictionary<string, object> goods = (Dictionary<string, object>)kv.Value;
                List<object> list = (List<object>)goods["prices"];
                long count = player.TryGetValue(goods["count_key"].ToString(), out object c) ? Convert.ToInt64(c) : 0;
                prices[kv.Key] = list[(int)Math.Min(count, list.Count - 1)];
            }
            return prices;
        }

        // 5,530: buys prop "good_id" at its price in its currency (card_package.json), at most the
        // config's daily count (limit_key) plus the player's VIP level's (vip.json, vip_key) times;
        // "player_info" and the new prices ("expend", a JSON string) go back. result_out 1: none
        // left, 2: the player cannot pay.
        [Command("5,530")]
        Reply BuyProp(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["good_id"].ToString();
            Dictionary<string, object> goods = (Dictionary<string, object>)((Dictionary<string, object>)ReadData("shop_goods.json"))[id];
            string countKey = goods["count_key"].ToString();
            long count = NumOf(player, countKey);
            Dictionary<string, object> vip = (Dictionary<string, object>)ReadTable("vip.json")[player["vip"].ToString()];
            long limit = Convert.ToInt64(((Dictionary<string, object>)ReadTable("config.json")[goods["limit_key"].ToString()])["param1"]) + Convert.ToInt64(vip[goods["vip_key"].ToString()]);
            long price = Convert.ToInt64(NextPropPrices(player)[id]);
            string field = ((Dictionary<string, object>)ReadTable("card_package.json")[id])["currency"].ToString() == "tongqian" ? "tongqian" : "daobi";
            int result = 0;
            if (count >= limit) result = 1;
            else if (Convert.ToInt64(player[field]) < price) result = 2;
            else
            {
                player[field] = Convert.ToInt64(player[field]) - price;
                player[countKey] = count + 1;
                Give(player, "new#" + goods["goods"]);
                Save(player);
            }
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", result } };
            body["player_info"] = PlayerInfoJson(player);
            body["expend"] = JsonText.Write(NextPropPrices(player));
            return new Reply { Body = body };
        }

        // Whether the tavern's free draw stamped in player[stamp] (ming_countdown, shen_countdown:
        // when the last was drawn) is ready: its countdown (config.json's) has run out since.
        bool FreeDrawReady(Dictionary<string, object> player, string stamp)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() - Convert.ToInt64(player[stamp]) >= long.Parse(Config(ReadTable("config.json"), stamp));
        }

        // 5,540: BuyShortcut's buys by "type" (BuyShortcutType): 4 finishes the hang-up at once
        // (HangUp.cs).
        [Command("5,540")]
        Reply BuyShortcutNow(Dictionary<string, object> req)
        {
            return NumOf(req, "type") == 4 ? FinishHangUpNow(req) : null;
        }

        // The sparam field (RoleData.LoadPlayInfo) holding the resources from type 14 on, as
        // "type,id,num,..." triples.
        const int SparamResources = 12;

        // Adds num of resource type/id to the player's resources in sparam.
        static void GiveResource(Dictionary<string, object> player, string type, string id, long num)
        {
            string[] fields = player["sparam"].ToString().Split('#');
            List<string> items = new List<string>();
            if (fields.Length > SparamResources && fields[SparamResources].Length > 0) items.AddRange(fields[SparamResources].Split(','));
            int i = 0;
            while (i + 2 < items.Count && !(items[i] == type && items[i + 1] == id)) i += 3;
            if (i + 2 < items.Count) items[i + 2] = (Convert.ToInt64(items[i + 2]) + num).ToString();
            else items.AddRange(new[] { type, id, num.ToString() });
            SetSparam(player, SparamResources, string.Join(",", items));
        }

        // A shortcut buy of a counter: the amount of the row's count_add ("<text>,<amount>") raises
        // the player's left_field (what is left), lowers used_field (what is used), raises
        // level_field's count of the level the request names (with_param "2,<type>,<level id>"), or,
        // with new_group, adds an empty card group and sends the groups back.
        void ShortcutBuyCounter(Dictionary<string, object> player, Dictionary<string, object> goods, string[] param, Dictionary<string, object> body)
        {
            if (!goods.TryGetValue("count_add", out object add)) return;
            long amount = Convert.ToInt64(add.ToString().Split(',')[1]);
            if (goods.TryGetValue("left_field", out object left)) player[left.ToString()] = (player.TryGetValue(left.ToString(), out object l) ? Convert.ToInt64(l) : 0) + amount;
            if (goods.TryGetValue("used_field", out object used)) player[used.ToString()] = (player.TryGetValue(used.ToString(), out object u) ? Convert.ToInt64(u) : 0) - amount;
            if (goods.TryGetValue("level_field", out object field) && param.Length > 2)
            {
                if (!player.ContainsKey(field.ToString())) player[field.ToString()] = new Dictionary<string, object>();
                Dictionary<string, object> levels = (Dictionary<string, object>)player[field.ToString()];
                levels[param[2]] = NumOf(levels, param[2]) + amount;
            }
            if (goods.ContainsKey("new_group"))
            {
                Dictionary<string, object> groups = (Dictionary<string, object>)player["groups"];
                for (long i = 0; i < amount; i++)
                {
                    string num = (groups.Count + 1).ToString();
                    List<object> row = new List<object> { 0L, string.Empty, string.Empty };
                    for (int slot = 0; slot < 15; slot++) row.Add(0L);
                    row.Add(num);
                    row.Add(string.Empty);
                    groups[num] = new Dictionary<string, object> { { "cards", row } };
                }
                body["groups"] = groups;
            }
        }

        // The shortcut buy's answer for a type without a row in shortcut_buy.json: resultMsg 3 with
        // the text the client shows (result_out), nothing for sale.
        Reply ShortcutBuyUnknown(string[] param)
        {
            string text = "Nothing of this kind is for sale";
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 3 }, { "result_out", text }, { "pur_desc", text } };
            body["buy_count_total"] = 0;
            body["buy_count_remain"] = 0;
            body["goods_type"] = param.Length > 1 && long.TryParse(param[1], out long type) ? type : 0;
            body["goods_info"] = string.Empty;
            body["buy_cost"] = string.Empty;
            body["count_add"] = string.Empty;
            body["count_add_next"] = 0;
            return new Reply { Body = body };
        }
    }
}
