// Stand-in for the game's HTTP servers: the centre (POST /center), the resource server
// (GET /res/jsons/<file>: update_control.json, version.json, logon_server.json and the tables in
// data/tables; asset bundles empty), the server list (GET /info.php) and the account server (GET /QuickReg,
// GET /Login/check_account) and the billing service's payment page (GET /pay).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class HttpFront
    {
        // The account server and the client share this salt for the login flag.
        const string AccountSalt = "YOUR_ACCOUNT_SALT";
        static readonly byte[] Bom = { 0xEF, 0xBB, 0xBF };

        readonly Server _server;
        readonly HttpListener _listener = new HttpListener();

        public HttpFront(Server server)
        {
            _server = server;
            _listener.Prefixes.Add("http://127.0.0.1:" + server.HttpPort + "/");
        }

        public void Start()
        {
            _listener.Start();
            Thread thread = new Thread(Loop) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            try
            {
                body = Route(context.Request, path);
            }
            catch (Exception ex)
            {
                Console.WriteLine("http " + path + ": " + ex.Message);
                response.StatusCode = 500;
            }
            Console.WriteLine("http " + context.Request.HttpMethod + " " + path + " -> " + (body == null ? "404" : body.Length + " bytes"));
            if (body == null)
            {
                if (response.StatusCode == 200) response.StatusCode = 404;
                body = new byte[0];
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        byte[] Route(HttpListenerRequest request, string path)
        {
            if (path == "/center") return Text(Center(request));
            if (path == "/info.php") return Text(JsonText.Write(_server.ServerList()));
            if (path == "/QuickReg") return Text(QuickReg(request.QueryString));
            if (path == "/Login/check_account") return Text(CheckAccount(request.QueryString));
            if (path == "/pay") return Text(_server.PayPage(request.QueryString));
            if (path.StartsWith("/res/jsons/")) return ResJson(path.Substring("/res/jsons/".Length));
            // Asset bundles hold engine assets (prefabs, art), which are not rebuilt: served empty.
            if (path.StartsWith("/res/") && path.EndsWith(".assetbundle")) return new byte[0];
            return null;
        }

        static byte[] Text(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// The form field "data" holds the request as JSON; "func" names what is asked.
        /// </summary>
        string Center(HttpListenerRequest request)
        {
            string form;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form = reader.ReadToEnd();
            }
            Dictionary<string, object> data = (Dictionary<string, object>)JsonText.Read(HttpUtility.ParseQueryString(form)["data"]);
            string func = data["func"].ToString();
            Dictionary<string, object> reply = new Dictionary<string, object> { { "err_code", 0 }, { "err_msg", string.Empty } };
            if (func == "logon.logic_server_info.get_cdns")
            {
                reply["rst"] = _server.HttpRoot + "/res";
            }
            else if (func == "logon.logic_server_info.get_split_version")
            {
                reply["rst"] = "1";
            }
            else if (func == "logon.logic_server_info.get_appraise_urls")
            {
                // No store page to rate the game on.
                reply["rst"] = string.Empty;
            }
            else
            {
                reply["err_code"] = 1;
                reply["err_msg"] = "unknown func " + func;
            }
            return JsonText.Write(reply);
        }

        string QuickReg(System.Collections.Specialized.NameValueCollection query)
        {
            string account = query["account"];
            string password = query["password"];
            Dictionary<string, object> reply = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
            {
                reply["result"] = "fail";
                reply["msg"] = "account and password are required";
            }
            else if (_server.Store.Register(account, JsonText.Md5(password.ToLowerInvariant())) == 0)
            {
                reply["result"] = "fail";
                reply["msg"] = "account exists";
            }
            else
            {
                reply["result"] = "ok";
            }
            return JsonText.Write(reply);
        }

        string CheckAccount(System.Collections.Specialized.NameValueCollection query)
        {
            string user = query["user"] ?? string.Empty;
            string pwd = query["pwd"] ?? string.Empty;
            Dictionary<string, object> reply = new Dictionary<string, object>();
            if (query["flag"] != JsonText.Md5(AccountSalt + user + pwd))
            {
                reply["ret"] = 0;
                reply["msg"] = "bad flag";
            }
            else if (_server.Store.Check(user, pwd) == 0)
            {
                reply["ret"] = 0;
                reply["msg"] = "wrong account or password";
            }
            else
            {
                reply["ret"] = 1;
            }
            return JsonText.Write(reply);
        }

        /// <summary>
        /// Every file is served with a UTF-8 byte order mark, which the client strips.
        /// </summary>
        byte[] ResJson(string name)
        {
            Dictionary<string, byte[]> files = _server.ResFiles();
            if (name == "update_control.json")
            {
                Dictionary<string, object> md5s = new Dictionary<string, object>();
                foreach (KeyValuePair<string, byte[]> kv in files) md5s[kv.Key] = JsonText.Md5(kv.Value);
                return WithBom(Text(JsonText.Write(new Dictionary<string, object> { { "jsons", md5s } })));
            }
            return files.TryGetValue(name, out byte[] file) ? file : null;
        }

        public static byte[] WithBom(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == Bom[0] && bytes[1] == Bom[1] && bytes[2] == Bom[2]) return bytes;
            byte[] result = new byte[bytes.Length + 3];
            Bom.CopyTo(result, 0);
            bytes.CopyTo(result, 3);
            return result;
        }
    }
}
