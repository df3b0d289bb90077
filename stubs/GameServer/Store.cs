// Stand-in for the game's servers: accounts and players, kept as JSON files in the run folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public static class JsonText
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Write(object value)
        {
            return JsonSerializer.Serialize(value, Options);
        }

        /// <summary>
        /// JSON to Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null.
        /// </summary>
        public static object Read(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return ToObject(doc.RootElement);
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dic[p.Name] = ToObject(p.Value);
                    return dic;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public static string Md5(string text)
        {
            return Md5(Encoding.UTF8.GetBytes(text));
        }

        public static string Md5(byte[] bytes)
        {
            return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
        }
    }

    /// <summary>
    /// accounts.json: account name to {user_id, pwd (md5 of the lower-cased password)};
    /// players.json: user_id to the player's record (see data/server/player_new.json); the server's
    /// own state that is no player's (e.g. arena battles) as &lt;name&gt;.json.
    /// </summary>
    public class Store
    {
        readonly string _runDir;
        readonly string _accountsPath;
        readonly string _playersPath;
        readonly Dictionary<string, object> _accounts;
        readonly Dictionary<string, object> _players;

        public Store(string runDir)
        {
            Directory.CreateDirectory(runDir);
            _runDir = runDir;
            _accountsPath = Path.Combine(runDir, "accounts.json");
            _playersPath = Path.Combine(runDir, "players.json");
            _accounts = Load(_accountsPath);
            _players = Load(_playersPath);
        }

        static Dictionary<string, object> Load(string path)
        {
            return File.Exists(path) ? (Dictionary<string, object>)JsonText.Read(File.ReadAllText(path)) : new Dictionary<string, object>();
        }

        /// <summary>
        /// The new account's user id, or 0 if the name is taken.
        /// </summary>
        public long Register(string account, string pwdMd5)
        {
            lock (this)
            {
                if (_accounts.ContainsKey(account)) return 0;
                long uid = 10001 + _accounts.Count;
                _accounts[account] = new Dictionary<string, object> { { "user_id", uid }, { "pwd", pwdMd5 } };
                File.WriteAllText(_accountsPath, JsonText.Write(_accounts));
                return uid;
            }
        }

        /// <summary>
        /// The account's user id if the password's md5 matches, else 0.
        /// </summary>
        public long Check(string account, string pwdMd5)
        {
            lock (this)
            {
                Dictionary<string, object> acc;
                if (!_accounts.TryGetValue(account, out object o) || (acc = (Dictionary<string, object>)o)["pwd"].ToString() != pwdMd5) return 0;
                return Convert.ToInt64(acc["user_id"]);
            }
        }

        public Dictionary<string, object> GetPlayer(long userId)
        {
            lock (this)
            {
                return _players.TryGetValue(userId.ToString(), out object p) ? (Dictionary<string, object>)p : null;
            }
        }

        public List<Dictionary<string, object>> Players()
        {
            lock (this)
            {
                List<Dictionary<string, object>> players = new List<Dictionary<string, object>>();
                foreach (object p in _players.Values) players.Add((Dictionary<string, object>)p);
                return players;
            }
        }

        public bool NickNameUsed(string nickName)
        {
            lock (this)
            {
                foreach (object p in _players.Values)
                {
                    if (((Dictionary<string, object>)p)["nick_name"].ToString() == nickName) return true;
                }
                return false;
            }
        }

        public void SavePlayer(long userId, Dictionary<string, object> player)
        {
            lock (this)
            {
                _players[userId.ToString()] = player;
                File.WriteAllText(_playersPath, JsonText.Write(_players));
            }
        }

        /// <summary>
        /// The server's own state kept as &lt;name&gt;.json in the run folder, empty if there is none yet.
        /// </summary>
        public Dictionary<string, object> GetState(string name)
        {
            lock (this)
            {
                return Load(Path.Combine(_runDir, name + ".json"));
            }
        }

        public void SaveState(string name, Dictionary<string, object> state)
        {
            lock (this)
            {
                File.WriteAllText(Path.Combine(_runDir, name + ".json"), JsonText.Write(state));
            }
        }
    }
}
