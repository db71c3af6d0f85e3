// Stand-in for the maker's server of the framework's services, not a rebuilt one. It listens on
// 127.0.0.1 only:
// - GET /hello.echo: JSON of the caller's address and the country and language that the query gives;
// - GET /phone.echo?c=CODE&p=NUMBER: the number checked and formatted, as JSON {text, status};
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
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.profl;
using com.zalrotor.domain.domain.props;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using ucss;

namespace Gateway
{
    public class Gateway
    {
        class Account
        {
            public int pid, logins, coins, pix;
            public string first, last, email, phone;
            public readonly HashSet<int> flags = new HashSet<int>();
            public readonly Dictionary<int, int> iflags = new Dictionary<int, int>();
        }

        readonly object mLock = new object();
        readonly Dictionary<string, Account> mByCredential = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> mAccounts = new Dictionary<int, Account>();
        readonly Dictionary<int, List<object>> mQueued = new Dictionary<int, List<object>>();
        readonly Dictionary<string, (string code, int tries)> mCodes = new Dictionary<string, (string, int)>();
        readonly Random mRandom = new Random();
        long mNextRid;
        bool mAcks = true;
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
                    else if (path == "/phone.echo") reply = Encoding.UTF8.GetBytes(Phone(ctx.Request));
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

        /// <summary>A phone number checked for its country and length, and formatted with the country's code.</summary>
        string Phone(HttpListenerRequest request)
        {
            var code = request.QueryString["c"] ?? "";
            var number = request.QueryString["p"] ?? "";
            var digits = new string(number.Where(char.IsDigit).ToArray());
            string status = number.Any(c => !char.IsDigit(c) && " -()+".IndexOf(c) < 0) ? PhoneFormat.INVALID_CHARACTER
                : !sPhoneCodes.ContainsValue(code) ? PhoneFormat.INVALID_COUNTRY_CODE
                : digits.Length < 8 ? PhoneFormat.TOO_SHORT : digits.Length > 12 ? PhoneFormat.TOO_LONG : PhoneFormat.IS_POSSIBLE;
            var json = Json(("text", status == PhoneFormat.IS_POSSIBLE ? "+" + code + " " + digits : number), ("status", status));
            Log("> phone.echo " + request.Url.Query);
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
                if (!(dto is Wire w && w.Is<RemoteLog>())) Log("> " + pid + ": " + method + " " + dto);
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
            output.WriteObject(Wire.Of<DtoList>(replies));
            return output.ToArray();
        }

        /// <summary>The replies that the request itself decides.</summary>
        void Reply(ref int pid, object dto, List<object> replies)
        {
            mAccounts.TryGetValue(pid, out var me);
            if (dto is ProflPropagate profl && me != null)
            {
                me.first = profl.firstName ?? me.first;
                me.last = profl.lastName ?? me.last;
                if (profl.pix > 0) me.pix = profl.pix;
                return;
            }
            if (!(dto is Wire w)) return;
            if (w.Is<MHello>())
            {
                var account = AccountOf((Wire)w[0]);
                if (w[1] is Wire associate)
                {
                    var owner = Owner(associate);
                    if (owner == null) Own(associate, account);
                    else if ((bool)w[8]) { account = owner; mByCredential[Key((Wire)w[0])] = owner; }
                }
                pid = mLastPid = account.pid;
                account.logins++;
                Log("  welcome " + Key((Wire)w[0]) + " as pid " + pid);
                replies.Add(Wire.Of<MWelcome>(Identity(account), account.email == null && account.phone == null, (bool)w[8], ""));
                replies.Add(new Wire("xp", new Wire("xu", account.pid, null, account.first, account.last, account.first, account.pix), account.logins));
            }
            else if (w.Is<CredentialDispatch>() || w.Is<CredentialVerify>())
            {
                string type = (string)w[1], payload = (string)w[2], key = (type == "EMAIL" ? "cre:" : "crp:") + payload;
                if (w.Is<CredentialDispatch>())
                {
                    bool valid = type == "EMAIL" ? payload != null && payload.Contains("@") : payload != null && payload.Trim('+').All(char.IsDigit);
                    if (valid)
                    {
                        mCodes[key] = (mRandom.Next(100000, 1000000).ToString(), 0);
                        Log("  sent code " + mCodes[key].code + " to " + type + " " + payload);
                    }
                    replies.Add(Wire.Of<CredentialDispatchReply>(type, payload, valid, valid ? null : "INVALID_FORMAT", ""));
                    return;
                }
                bool verified = mCodes.TryGetValue(key, out var sent) && sent.code == (string)w[5];
                int remaining = 0;
                if (sent.code != null) { if (!verified) mCodes[key] = (sent.code, sent.tries + 1); remaining = Math.Max(0, 3 - mCodes[key].tries); }
                var owner = verified ? mByCredential.GetValueOrDefault(key) : null;
                bool other = owner != null && owner != me;
                replies.Add(Wire.Of<CredentialVerifyReply>(type, payload, verified, remaining, other && (bool)w[6], verified && !other, ""));
            }
            else if (w.Is<StatsFlags>() || w.Is<IFlagWrites>() || w.Is<SFlagWrite>() || w.Is<StatsDiffsBatch>())
            {
                if (me != null && w.Is<StatsFlags>())
                {
                    foreach (int f in (List<int>)w[0]) me.flags.Add(f);
                    foreach (int f in (List<int>)w[1]) me.flags.Remove(f);
                }
                if (me != null && w.Is<IFlagWrites>()) foreach (Wire write in (List<object>)w[0]) me.iflags[(int)write[0]] = (int)write[1];
                if (me != null && w.Is<StatsDiffsBatch>())
                    foreach (Wire diffs in (List<object>)w[0]) if (diffs[0] is Wire money) me.coins += (int)money[1];
                if (mAcks) replies.Add(Wire.Of<Ack>(UCSS.Instance.mapType(w.alias).Name));
            }
            else if (w.Is<ReverseStats2>()) replies.Add(Wire.Of<ReverseStatsCommitted>(w));
            else if (w.Is<AdUnavailable>()) replies.Add(Wire.Of<AdInfo>(0L, Money(StatsActions.AD.id, 10)));
            else if (w.Is<AdView>()) replies.Add(Wire.Of<AdInfo>(60000L, Money(StatsActions.AD.id, 10)));
            else if (w.Is<RemoteLog>()) Log("  log " + pid + ": " + ((string)w[0]).TrimEnd());
        }

        Account AccountOf(Wire credential)
        {
            var key = Key(credential);
            if (!mByCredential.TryGetValue(key, out var account))
            {
                account = new Account { pid = mAccounts.Count + 1 };
                mByCredential[key] = mAccounts[account.pid] = account;
            }
            return account;
        }

        static string Key(Wire credential) => credential.alias + ":" + credential[0];
        Account Owner(Wire credential) => mByCredential.GetValueOrDefault(Key(credential));

        void Own(Wire credential, Account account)
        {
            mByCredential[Key(credential)] = account;
            if (credential.Is<EmailCredential>()) account.email = (string)credential[0];
            if (credential.Is<PhoneCredential>()) account.phone = (string)credential[0];
        }

        Wire Identity(Account a) => Wire.Of<Identity>(a.pid, null, a.first, a.last, null, a.email, a.phone, false, "");

        static Wire Money(int action, int coins) => new Wire("xm", action, coins);

        static Dictionary<object, object> Pairs(IEnumerable<string> words) => words.Select(p => p.Split('=', 2)).ToDictionary(p => (object)p[0], p => (object)(p.Length > 1 ? p[1] : ""));

        // ---- typed commands ----
        /// <summary>
        /// Queues a reply for the last welcomed player, or for the one that "@PID" names first:
        /// signup | timeout SECONDS | version SUPPORTED LATEST | blocked | error MESSAGE | reload | list |
        /// stats COINS [FLAG...] | iflags K=V... | sflags K=TEXT... | rollback COINS | props K=V... |
        /// dictio K=TEXT... | reverse TYPE COINS MESSAGE (type 0 manual, 1 reverse, ...; "auto" for one
        /// that commits itself) | inbox TITLE MESSAGE | noack (writes are not acked until "ack")
        /// </summary>
        public string Command(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            lock (mLock)
            {
                int pid = mLastPid;
                if (words.Count > 0 && words[0].StartsWith("@")) { pid = int.Parse(words[0].Substring(1)); words.RemoveAt(0); }
                if (words.Count == 0) return "?";
                if (words[0] == "noack" || words[0] == "ack") { mAcks = words[0] == "ack"; return "acks " + (mAcks ? "on" : "off"); }
                if (words[0] == "list") return string.Join("\n", mAccounts.Values.Select(a => "pid " + a.pid + " " + mByCredential.First(p => p.Value == a).Key));
                if (!mAccounts.TryGetValue(pid, out var account)) return "no player " + pid;
                string Arg(int i, string otherwise = null) => i < words.Count ? words[i] : otherwise;
                object reply;
                switch (words[0])
                {
                    case "signup": reply = Wire.Of<SignUp>(true, new List<object> { Identity(account) }, ""); break;
                    case "timeout": reply = Wire.Of<Timeout>(Identity(account), int.Parse(Arg(1, "60")), new List<object>(), ""); break;
                    case "version": reply = Wire.Of<VersionInfo>(Arg(1, "true") == "true", Arg(2, "false") == "true"); break;
                    case "blocked": reply = Wire.Of<Blocked>(); break;
                    case "error": reply = Wire.Of<ErrorDto>(string.Join(" ", words.Skip(1))); break;
                    case "reload": reply = Wire.Of<Reload>(); break;
                    case "stats":
                        account.coins = int.Parse(Arg(1, "0"));
                        account.flags.Clear();
                        foreach (var f in words.Skip(2)) account.flags.Add(int.Parse(f));
                        reply = Wire.Of<Stats>(Money(StatsActions.DEFAULT.id, account.coins), new StatsHash(), Wire.Of<StatsFlags>(account.flags.ToList(), new List<int>()));
                        break;
                    case "iflags":
                        var ipairs = Pairs(words.Skip(1));
                        reply = Wire.Of<IFlags>(ipairs.Keys.Select(k => int.Parse((string)k)).ToList(), ipairs.Values.Select(v => int.Parse((string)v)).ToList());
                        break;
                    case "sflags":
                        var spairs = Pairs(words.Skip(1));
                        reply = Wire.Of<SFlags>(spairs.Keys.Select(k => int.Parse((string)k)).ToList(), spairs.Values.ToList());
                        break;
                    case "rollback": reply = Wire.Of<Rollback>(Money(StatsActions.ROLLBACK.id, int.Parse(Arg(1, "0")))); break;
                    case "props":
                        var props = new RemoteProps();
                        foreach (var p in Pairs(words.Skip(1))) props.with((string)p.Key, (string)p.Value);
                        reply = props;
                        break;
                    case "dictio": reply = Wire.Of<Diction>(Pairs(words.Skip(1))); break;
                    case "reverse":
                        var money = Money(StatsActions.ADMIN_GIFT.id, int.Parse(Arg(2, "0")));
                        var message = string.Join(" ", words.Skip(3));
                        reply = Wire.Of<ReverseStatsList>(new List<object> { Arg(1) == "auto" ? Wire.Of<ReverseStats1>(message, money)
                            : Wire.Of<ReverseStats2>((byte)int.Parse(Arg(1, "1")), ++mNextRid, message, money) });
                        break;
                    case "inbox": reply = Wire.Of<InboxxMessages>(new List<object> { Wire.Of<InboxxMessage>(++mNextRid, 0, Arg(1), string.Join(" ", words.Skip(2)), "OK", null, null) }); break;
                    default: return "unknown command " + words[0];
                }
                if (!mQueued.ContainsKey(pid)) mQueued[pid] = new List<object>();
                mQueued[pid].Add(reply);
                return "queued for " + pid + ": " + reply;
            }
        }
    }
}
