// Stand-in for the red-packet server (and the time service): a small HTTP server on 127.0.0.1. Any GET answers with a Date header;
// the four POSTs (base64 of JSON) are checked against their MD5 signs and answered signed; balances and withdrawals stay in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace HongbaoServer
{
    public class Tier { public int type; public float amount; public bool isComplete; public string desc; }
    public class Record { public string date; public string amount; public string desc; }

    public class User
    {
        public int balance; // fen, as the game reports it
        public List<Tier> tiers = new List<Tier>
        {
            new Tier { type = 1, amount = 0.3f, desc = "5级坦克" },
            new Tier { type = 3, amount = 10f, desc = "" },
            new Tier { type = 3, amount = 30f, desc = "" },
            new Tier { type = 3, amount = 100f, desc = "" },
        };
        public List<Record> history = new List<Record>();
    }

    public static class Server
    {
        const string md5Key = "REQUEST_SIGN_KEY_PLACEHOLDER";
        const string resMd5Key = "RESPONSE_SIGN_KEY_PLACEHOLDER";
        const int MAX_BALANCE = 9905;

        static HttpListener listener;
        static readonly Dictionary<string, User> users = new Dictionary<string, User>();
        public static readonly List<string> events = new List<string>();

        public static void Main(string[] args)
        {
            int port = Start(args.Length > 0 ? int.Parse(args[0]) : 6107);
            Console.WriteLine("red-packet server on http://127.0.0.1:" + port + "/ (Ctrl+C ends it)");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts listening on 127.0.0.1:port (0: a free port) and returns the port.</summary>
        public static int Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            HttpListener own = listener;
            new Thread(() => Serve(own)) { IsBackground = true }.Start();
            return port;
        }

        public static void Stop()
        {
            listener?.Close();
            listener = null;
        }

        public static User UserOf(string lsn)
        {
            lock (users)
            {
                if (!users.TryGetValue(lsn ?? "", out User user)) users[lsn ?? ""] = user = new User();
                return user;
            }
        }

        static void Serve(HttpListener own)
        {
            while (own.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = own.GetContext(); } catch (Exception) { return; }
                string body = "";
                try
                {
                    if (ctx.Request.HttpMethod == "POST")
                    {
                        string text = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(text))))
                            body = Answer(ctx.Request.Url.AbsolutePath, doc.RootElement);
                        Console.WriteLine(ctx.Request.Url.AbsolutePath + " -> " + body);
                    }
                }
                catch (Exception e)
                {
                    body = Error(e.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.Headers["Date"] = DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture);
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        static string Str(JsonElement e, string name)
        {
            return e.TryGetProperty(name, out JsonElement v) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()) : "";
        }

        static string MD5Of(string s)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
        }

        static string Error(string msg)
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { ["error"] = 1, ["errmsg"] = msg, ["msg"] = msg });
        }

        static string Answer(string path, JsonElement req)
        {
            string who = Str(req, "lsn") + Str(req, "appid") + Str(req, "pid") + Str(req, "imei");
            User user = UserOf(Str(req, "lsn"));
            string signed;
            switch (path)
            {
                case "/diamondtotalpoint/v4": signed = Str(req, "redBalance") + Str(req, "videoNums"); break;
                case "/redpackDraw/v1": signed = Str(req, "isNewUser"); break;
                case "/redpackwithdraw/v1": signed = Str(req, "openid") + Str(req, "accessToken") + Str(req, "amount"); break;
                case "/eventpostpoint/v1": signed = Str(req, "eventId") + Str(req, "eventValue"); break;
                default: return Error("no such path " + path);
            }
            if (Str(req, "sign") != MD5Of(who + signed + md5Key)) return Error("sign error");

            lock (users)
            {
                Dictionary<string, object> res = new Dictionary<string, object> { ["error"] = 0, ["errmsg"] = "", ["msg"] = "" };
                switch (path)
                {
                    case "/diamondtotalpoint/v4":
                        user.balance = int.Parse(Str(req, "redBalance"));
                        res["redBalance"] = user.balance;
                        res["maxBalance"] = MAX_BALANCE;
                        res["sign"] = MD5Of(who + user.balance + MAX_BALANCE + resMd5Key);
                        break;
                    case "/redpackDraw/v1":
                        string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                        res["data"] = new Dictionary<string, object>
                        {
                            ["timestamp"] = timestamp, ["loginDays"] = 1, ["descriptionUrl"] = "",
                            ["withdrawActivity"] = user.tiers, ["withdrawHistory"] = user.history,
                            ["sign"] = MD5Of(who + timestamp + resMd5Key),
                        };
                        break;
                    case "/redpackwithdraw/v1":
                        float amount = float.Parse(Str(req, "amount"), CultureInfo.InvariantCulture);
                        Tier tier = user.tiers.Find(t => t.amount == amount && t.type == int.Parse(Str(req, "type")));
                        int fen = (int)Math.Round(amount * 100);
                        if (tier == null || tier.isComplete) return Error("不可提现");
                        if (fen > user.balance) return Error("余额不足");
                        user.balance -= fen;
                        tier.isComplete = true;
                        user.history.Add(new Record { date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), amount = Str(req, "amount"), desc = "提现成功" });
                        res["msg"] = "提现成功";
                        Console.WriteLine("withdrew " + fen + " fen, balance now " + user.balance + " fen, " + user.history.Count + " withdrawal(s)");
                        res["withdrawHistory"] = user.history;
                        break;
                    case "/eventpostpoint/v1":
                        events.Add(Str(req, "eventId") + "=" + Str(req, "eventValue"));
                        break;
                }
                return JsonSerializer.Serialize(res, new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            }
        }
    }
}
