// Stand-in for the maker's server of the framework's services, not a rebuilt one. It listens on
// 127.0.0.1 only:
// - GET /hello.echo: JSON of the caller's address and the country and language that the query gives;
// - POST (any other path): the AMF gateway. It reads executor.execute with its CommonRemoteCommand and
//   answers a DtoList of the replies computed from the request, then whatever is queued for that
//   player. A player is known by the "pid" cookie that its welcome sets;
// - typed commands queue what only a real server decides (see Command).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Timeout = com.zalrotor.domain.domain.maskavo.Timeout;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.remoting;

namespace Gateway
{
    public class Gateway
    {
        class Account { public int pid; public string first, last, email, phone; }

        readonly object mLock = new object();
        readonly Dictionary<string, Account> mByCredential = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> mAccounts = new Dictionary<int, Account>();
        readonly Dictionary<int, List<object>> mQueued = new Dictionary<int, List<object>>();
        readonly int mPort;
        HttpListener mHttp;
        int mLastPid;

        public Action<string> Log = Console.WriteLine;
        public string Address => "http://127.0.0.1:" + mPort;

        public Gateway(int port)
        {
            mPort = port;
            RemoteClassRegistry.Register();
        }

        public void Start()
        {
            mHttp = new HttpListener();
            mHttp.Prefixes.Add(Address + "/");
            mHttp.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Log("gateway on " + Address + " (hello.echo, AMF on any other path)");
        }

        public void Stop() => mHttp?.Close();

        void Serve()
        {
            while (mHttp.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = mHttp.GetContext(); } catch { return; }
                try
                {
                    byte[] reply;
                    var path = ctx.Request.Url.AbsolutePath;
                    if (path == "/hello.echo") reply = Encoding.UTF8.GetBytes(Hello(ctx.Request));
                    else reply = Amf(ctx);
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                }
                catch (Exception e)
                {
                    Log("! " + e.Message);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        // ---- HTTP side channels ----
        static string Json(params (string key, object value)[] fields) => "{" + string.Join(",", fields.Select(f =>
            "\"" + f.key + "\":" + (f.value is bool b ? (b ? "true" : "false") : f.value == null ? "null" : "\"" + f.value.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""))) + "}";

        static readonly Dictionary<string, string> sPhoneCodes = new Dictionary<string, string>
        { { "US", "1" }, { "BR", "55" }, { "PT", "351" }, { "GB", "44" }, { "DE", "49" }, { "FR", "33" }, { "ES", "34" }, { "IT", "39" } };

        string Hello(HttpListenerRequest request)
        {
            var q = request.QueryString;
            var locale = string.IsNullOrEmpty(q["locale"]) ? "en_US" : q["locale"];
            var country = string.IsNullOrEmpty(q["country"]) ? locale.Substring(locale.IndexOf('_') + 1) : q["country"];
            var json = Json(("ip", request.RemoteEndPoint.Address.ToString()), ("translationCode", locale), ("groupCode", locale),
                ("phoneCountryCode", sPhoneCodes.TryGetValue(country, out var code) ? code : "1"), ("country", country), ("remoteLog", true));
            Log("> hello.echo " + request.Url.Query);
            Log("< " + json);
            return json;
        }

        // ---- the AMF gateway ----
        byte[] Amf(HttpListenerContext ctx)
        {
            var body = new MemoryStream();
            ctx.Request.InputStream.CopyTo(body);
            var input = new WireArray(body.ToArray());
            input.ReadShort();
            for (int h = input.ReadShort(); h > 0; h--) { input.ReadUTF(); input.ReadBoolean(); input.ReadInt(); input.ReadByte(); input.ReadObject(); }
            input.ReadShort();
            var method = input.ReadUTF();
            var response = input.ReadUTF();
            input.ReadInt();
            input.ReadByte();
            input.ReadInt();
            input.ReadByte();
            var command = (Wire)input.ReadObject();
            var dto = command[1];

            int.TryParse(ctx.Request.Cookies["pid"]?.Value, out int pid);
            var replies = new List<object>();
            lock (mLock)
            {
                if (!(dto is Wire w && w.type == typeof(RemoteLog))) Log("> " + pid + ": " + method + " " + dto);
                Reply(ref pid, dto, replies);
                if (mQueued.TryGetValue(pid, out var queued)) { replies.AddRange(queued); queued.Clear(); }
            }
            if (pid > 0) ctx.Response.SetCookie(new Cookie("pid", pid.ToString(), "/"));
            foreach (var r in replies) Log("< " + pid + ": " + r);

            var output = new WireArray();
            output.WriteShort(3); output.WriteShort(0); output.WriteShort(1);
            output.WriteUTF(response + "/onResult");
            output.WriteUTF("null");
            output.WriteInt(-1);
            output.WriteByte(0x11);
            output.WriteObject(new Wire(typeof(DtoList), replies));
            return output.ToArray();
        }

        /// <summary>The replies that the request itself decides.</summary>
        void Reply(ref int pid, object dto, List<object> replies)
        {
            if (!(dto is Wire w)) return;
            if (w.type == typeof(MHello))
            {
                var credential = (Wire)w[0];
                var key = credential.alias + ":" + credential[0];
                if (!mByCredential.TryGetValue(key, out var account))
                {
                    account = new Account { pid = mAccounts.Count + 1 };
                    mByCredential[key] = mAccounts[account.pid] = account;
                }
                pid = mLastPid = account.pid;
                Log("  welcome " + key + " as pid " + pid);
                replies.Add(new Wire(typeof(MWelcome), Identity(account), account.email == null && account.phone == null, (bool)w[8], ""));
            }
            else if (w.type == typeof(RemoteLog)) Log("  log " + pid + ": " + ((string)w[0]).TrimEnd());
        }

        Wire Identity(Account a) => new Wire(typeof(Identity), a.pid, null, a.first, a.last, null, a.email, a.phone, false, "");

        // ---- typed commands ----
        /// <summary>
        /// Queues a reply for the last welcomed player, or for the one that "@PID" names first:
        /// signup | timeout SECONDS | version SUPPORTED LATEST | blocked | error MESSAGE | reload | list
        /// </summary>
        public string Command(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            lock (mLock)
            {
                int pid = mLastPid;
                if (words.Count > 0 && words[0].StartsWith("@")) { pid = int.Parse(words[0].Substring(1)); words.RemoveAt(0); }
                if (words.Count == 0) return "?";
                if (words[0] == "list") return string.Join("\n", mAccounts.Values.Select(a => "pid " + a.pid + " " + mByCredential.First(p => p.Value == a).Key));
                if (!mAccounts.TryGetValue(pid, out var account)) return "no player " + pid;
                string Arg(int i, string otherwise = null) => i < words.Count ? words[i] : otherwise;
                object reply;
                switch (words[0])
                {
                    case "signup": reply = new Wire(typeof(SignUp), true, new List<object> { Identity(account) }, ""); break;
                    case "timeout": reply = new Wire(typeof(Timeout), Identity(account), int.Parse(Arg(1, "60")), new List<object>(), ""); break;
                    case "version": reply = new Wire(typeof(VersionInfo), Arg(1, "true") == "true", Arg(2, "false") == "true"); break;
                    case "blocked": reply = new Wire(typeof(Blocked)); break;
                    case "error": reply = new Wire(typeof(ErrorDto), string.Join(" ", words.Skip(1))); break;
                    case "reload": reply = new Wire(typeof(Reload)); break;
                    default: return "unknown command " + words[0];
                }
                if (!mQueued.ContainsKey(pid)) mQueued[pid] = new List<object>();
                mQueued[pid].Add(reply);
                return "queued for " + pid + ": " + reply;
            }
        }
    }
}
