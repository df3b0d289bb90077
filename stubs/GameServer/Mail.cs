// Stand-in for the game server's mail (7,712-718): each player's mails kept in his record, the welcome mail from data/server/mail_welcome.json.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The player's mails by id ({time, look_over, isget, title, isReward, type, content,
        // awards}); a player who has none yet gets the welcome mail, which his new record counts in
        // new_email_number as unread.
        Dictionary<string, object> Mails(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("mails"))
            {
                Dictionary<string, object> welcome = new Dictionary<string, object>((Dictionary<string, object>)ReadData("mail_welcome.json"));
                welcome["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                welcome["look_over"] = 0L;
                welcome["isget"] = 0L;
                welcome["isReward"] = string.IsNullOrEmpty(welcome["awards"].ToString()) ? 0L : 1L;
                player["mails"] = new Dictionary<string, object> { { "1", welcome } };
            }
            return (Dictionary<string, object>)player["mails"];
        }

        // The unread mails, as the red point of the home screen's mail button reads them.
        void CountUnread(Dictionary<string, object> player)
        {
            long unread = 0;
            foreach (object mail in Mails(player).Values)
            {
                if (Convert.ToInt64(((Dictionary<string, object>)mail)["look_over"]) == 0) unread++;
            }
            player["new_email_number"] = unread;
        }

        // 7,712: the mail list, {"<id>": {time, look_over, isget, title, isReward, type}}.
        [Command("7,712")]
        Reply MailList(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> list = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in Mails(player))
            {
                Dictionary<string, object> mail = (Dictionary<string, object>)kv.Value;
                list[kv.Key] = new Dictionary<string, object> { { "time", mail["time"] }, { "look_over", mail["look_over"] }, { "isget", mail["isget"] },
                    { "title", mail["title"] }, { "isReward", mail["isReward"] }, { "type", mail["type"] } };
            }
            Save(player);
            return new Reply { Body = list };
        }

        // 7,713: mail "email_id" read: its text and its awards to take ("s_awards_yl").
        [Command("7,713")]
        Reply OpenMail(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null || !Mails(player).TryGetValue(req["email_id"].ToString(), out object m)) return null;
            Dictionary<string, object> mail = (Dictionary<string, object>)m;
            mail["look_over"] = 1L;
            CountUnread(player);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "content", mail["content"] }, { "s_awards_yl", mail["awards"] } } };
        }

        // 7,714: the awards of mail "email_id" taken once (result 0, s_awards); result 1 when it
        // has none or they were taken.
        [Command("7,714")]
        Reply TakeMailAwards(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> body = new Dictionary<string, object> { { "result", 1 } };
            if (!Mails(player).TryGetValue(req["email_id"].ToString(), out object m)) return new Reply { Body = body };
            Dictionary<string, object> mail = (Dictionary<string, object>)m;
            if (Convert.ToInt64(mail["isReward"]) == 0 || Convert.ToInt64(mail["isget"]) == 1) return new Reply { Body = body };
            string awards = "new#" + mail["awards"];
            Give(player, awards);
            mail["isget"] = 1L;
            Save(player);
            body["result"] = 0;
            body["s_awards"] = "[\"" + awards + "\"]";
            return new Reply { Body = body };
        }

        // 7,715: mail "email_id" deleted (result 0; 1 when there is no such mail).
        [Command("7,715")]
        Reply DeleteMail(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            bool removed = Mails(player).Remove(req["email_id"].ToString());
            CountUnread(player);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result", removed ? 0 : 1 } } };
        }

        // 7,718: every read mail without awards left to take deleted.
        [Command("7,718")]
        Reply DeleteReadMails(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> mails = Mails(player);
            foreach (string id in new List<string>(mails.Keys))
            {
                Dictionary<string, object> mail = (Dictionary<string, object>)mails[id];
                if (Convert.ToInt64(mail["look_over"]) == 1 && (Convert.ToInt64(mail["isReward"]) == 0 || Convert.ToInt64(mail["isget"]) == 1)) mails.Remove(id);
            }
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result", 0 } } };
        }
    }
}
