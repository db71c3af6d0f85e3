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
using com.zalrotor.domain.chat.angie;
using com.zalrotor.domain.domain.ads.dto;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.profl;
using com.zalrotor.domain.domain.props;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.domain.reverse;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.domain.zappy;
using com.zalrotor.domain.domain.zappy.actions;
using com.zalrotor.domain.domain.zappy.plugins;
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
            public readonly List<Wire> support = new List<Wire>();
        }

        /// <summary>A social chat: its members' pids and names, and its messages.</summary>
        class Chat
        {
            public int id;
            public string name;
            public readonly List<(int pid, string name)> members = new List<(int, string)>();
            public readonly List<Wire> messages = new List<Wire>();
            public readonly Dictionary<int, DateTime> read = new Dictionary<int, DateTime>();
            public DateTime created = DateTime.UtcNow, active = DateTime.UtcNow;
        }

        /// <summary>The other users of the social chats, and the support agent.</summary>
        static readonly (int pid, string name)[] sPeople = { (900, "Zoe"), (901, "Max") };
        const int Agent = 999;
        readonly List<Chat> mChats = new List<Chat>();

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
            int asked = pid;
            var replies = new List<object>();
            bool support = dto is Wire a && a.alias.StartsWith("ang");
            lock (mLock)
            {
                if (!(dto is Wire w && w.Is<RemoteLog>())) Log("> " + pid + ": " + method + " " + dto);
                Reply(ref pid, dto, replies);
                if (mQueued.TryGetValue(pid, out var queued))
                {
                    // The support chat's news go out as its recent activities, on its own requests.
                    var news = queued.OfType<Wire>().Where(IsSupport).ToList();
                    replies.AddRange(queued.Where(r => !news.Contains(r)));
                    queued.RemoveAll(r => !news.Contains(r));
                    if (support && news.Count > 0) { replies.Add(Wire.Of<AngieRecentActivities>("", news.Cast<object>().ToList())); queued.Clear(); }
                }
                if (support) replies.Add(Wire.Of<AngieAvailable>(""));
            }
            // Only a welcome names the player, so that a late answer to an earlier request leaves it.
            if (pid != asked) ctx.Response.SetCookie(new Cookie("pid", pid.ToString(), "/"));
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
                replies.Add(new Wire("xp", new Wire("xu", account.pid, null, account.first, account.last, account.first, account.pix), account.logins, w[7]));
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
            else if (me != null) Chats(me, w, replies);
        }

        // ---- the chats ----
        static Wire User(int pid, string name, bool agent = false) => new Wire("xu", pid, null, name, agent ? "<MODERATOR>" : null, name, 1);
        Wire User(Account a) => User(a.pid, a.first);
        static bool IsSupport(Wire reply) => reply.Is<AngieMessage>() || reply.Is<AngieMetaMessage>();
        static Wire Support(int pid, string text, Wire moderator, bool meta = false) => meta ? Wire.Of<AngieMetaMessage>("", pid, text, DateTime.UtcNow, moderator) : Wire.Of<AngieMessage>("", pid, text, DateTime.UtcNow, moderator);

        void Chats(Account me, Wire w, List<object> replies)
        {
            if (w.Is<AngieLoadPlayer>())
            {
                // The history holds what was queued for the chat: each message goes out once.
                mQueued.GetValueOrDefault(me.pid)?.RemoveAll(r => r is Wire s && IsSupport(s));
                replies.Add(Wire.Of<AngieChat>("", User(me), "en_US", 0, 0, me.support.Cast<object>().ToList()));
            }
            else if (w.Is<AngiePostPlayer>())
            {
                Log("  support " + me.pid + " posts: " + w[1]);
                Queue(me.pid, Support(me.pid, (string)w[1], null), Support(me.pid, "{\"receive\":{\"payload\":\"\"}}", null, true));
            }
            else if (w.Is<AngieKickoff>()) Queue(me.pid, Support(me.pid, "{\"kickoff\":{\"subject\":\"" + w[1] + "\"}}", null, true));
            else if (w.Is<AngieZipping>()) Queue(me.pid, Support(me.pid, "{\"zip\":{\"rating\":" + w[1] + "}}", null, true));
            // The player read the agent's messages: the read mark goes into the player's chat.
            else if (w.Is<AngieReadNotification>() && me.support.Any(m => m.Is<AngieMessage>() && m[4] != null))
                Queue(me.pid, Support(me.pid, "{\"read\":{\"payload\":\"\"}}", null, true));
            else if (w.Is<ZappyLoad>())
            {
                if (!mChats.Any(c => c.members.Any(m => m.pid == me.pid)))
                {
                    Open(null, (me.pid, me.first), sPeople[0]);
                    Open("Friends", (me.pid, me.first), sPeople[0], sPeople[1]);
                }
                replies.Add(Wire.Of<ZappyChats>(mChats.Where(c => c.members.Any(m => m.pid == me.pid)).Select(ChatWire).Cast<object>().ToList(),
                    Wire.Of<ZappyProps>(new Dictionary<int, int>(), 3, 0, false, null, null, DateTime.UtcNow)));
            }
            else if (w.Is<ZappyPost>() || w.Is<ZappyDirect>())
            {
                var chat = w.Is<ZappyPost>() ? mChats.FirstOrDefault(c => c.id == (int)w[1])
                    : Open(null, (me.pid, me.first), sPeople.Concat(new[] { (me.pid, me.first) }).First(p => p.pid == (int)w[1]));
                if (chat == null) return;
                Say(chat, me.pid, me.first, (string)w[0], w.Is<ZappyDirect>());
            }
            else if (w.Is<ZappyChatAction>())
            {
                var chat = mChats.FirstOrDefault(c => c.id == (int)w[0]);
                if (chat == null || (int)w[1] != 1) return;
                chat.read[me.pid] = DateTime.UtcNow;
                Log("  chat " + chat.id + " read by " + me.pid);
                replies.Add(Wire.Of<ZappyActivities>(new List<object> { Member(chat, chat.members.First(m => m.pid == me.pid)) }));
            }
        }

        Chat Open(string name, params (int pid, string name)[] members)
        {
            var chat = mChats.FirstOrDefault(c => name == null && c.name == null && c.members.Count == members.Length && members.All(m => c.members.Any(x => x.pid == m.pid)));
            if (chat != null) return chat;
            chat = new Chat { id = mChats.Count + 1, name = name };
            chat.members.AddRange(members);
            mChats.Add(chat);
            return chat;
        }

        /// <summary>A message to a chat, sent to each of its members that the gateway knows (a new chat goes with it).</summary>
        void Say(Chat chat, int pid, string name, string text, bool withChat = false)
        {
            var message = Wire.Of<ZappyMessage>(chat.id, (long)(chat.messages.Count + 1), Wire.Of<ZappyUser>(User(pid, name)), text, DateTime.UtcNow);
            chat.messages.Add(message);
            chat.active = DateTime.UtcNow;
            Log("  chat " + chat.id + " " + name + ": " + text);
            foreach (var m in chat.members.Where(m => mAccounts.ContainsKey(m.pid)))
                Queue(m.pid, Wire.Of<ZappyActivities>(new List<object> { withChat ? ChatWire(chat) : message }));
        }

        Wire Member(Chat chat, (int pid, string name) m) => Wire.Of<ZappyMember>(Wire.Of<ZappyUser>(User(m.pid, m.name)), Wire.Of<ZappyPlugins>(new List<object>()), chat.id,
            chat.created, chat.created, chat.read.GetValueOrDefault(m.pid, chat.created), DateTime.MinValue.ToUniversalTime(), chat.name != null && m.pid == chat.members[0].pid, chat.name != null && m.pid == chat.members[0].pid, false);

        Wire ChatWire(Chat chat)
        {
            var members = chat.members.Select(m => (object)Member(chat, m)).ToList();
            var messages = chat.messages.Cast<object>().ToList();
            return chat.name == null ? Wire.Of<ZappyContact>(chat.id, members, messages, chat.created, chat.active)
                : Wire.Of<ZappyGroup>(chat.id, members, messages, chat.created, chat.active, chat.name, "group");
        }

        void Queue(int pid, params object[] replies)
        {
            if (!mQueued.ContainsKey(pid)) mQueued[pid] = new List<object>();
            mQueued[pid].AddRange(replies);
            // The support chat keeps what was said, for its next load.
            if (mAccounts.TryGetValue(pid, out var a)) a.support.AddRange(replies.OfType<Wire>().Where(IsSupport));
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
        /// that commits itself) | inbox TITLE MESSAGE | noack (writes are not acked until "ack") |
        /// agent TEXT | agentread (the support agent writes, or reads) | zmsg CHAT TEXT (another member writes)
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
                if (words[0] == "list") return string.Join("\n", mAccounts.Values.Select(a => "pid " + a.pid + " " + string.Join(" ", mByCredential.Where(p => p.Value == a).Select(p => p.Key))));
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
                    case "agent": Queue(pid, Support(pid, string.Join(" ", words.Skip(1)), User(Agent, "Agent", true))); return "queued for " + pid + ": the agent says it";
                    case "agentread": Queue(pid, Support(pid, "{\"read\":{\"payload\":\"\"}}", User(Agent, "Agent", true), true)); return "queued for " + pid + ": the agent read it";
                    case "zmsg":
                        var chat = mChats.FirstOrDefault(c => c.id == int.Parse(Arg(1, "0")));
                        if (chat == null) return "no chat " + Arg(1);
                        var from = chat.members.First(m => !mAccounts.ContainsKey(m.pid));
                        Say(chat, from.pid, from.name, string.Join(" ", words.Skip(2)));
                        return "said in chat " + chat.id + " as " + from.name;
                    case "inbox": reply = Wire.Of<InboxxMessages>(new List<object> { Wire.Of<InboxxMessage>(++mNextRid, 0, Arg(1), string.Join(" ", words.Skip(2)), "OK", null, null) }); break;
                    default: return "unknown command " + words[0];
                }
                Queue(pid, reply);
                return "queued for " + pid + ": " + reply;
            }
        }
    }
}
