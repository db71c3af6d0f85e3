// Stand-in for the game's server, not a rebuilt one. It listens on 127.0.0.1 only:
// - HTTP GET /r?n=NAME on the HTTP port answers "pid,rid,x,y,skin,weapon,name" for a new player;
// - TCP on rid+1000 runs the room: it reads the client's frames (2-byte length, alias, body), keeps
//   each player's last state, sends a newcomer the others' "s" and every weapon ("i"), relays what a
//   client sends to the others in the server's frame (4-byte length, 2-byte alias length, alias,
//   body), and sends the others "u" when a connection ends;
// - typed commands send what only a real server decides: k, p, wr, b, u (see Command).
// The bodies are the game's own DTO classes, written as its DirectByteArray writes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.main.dto;
using com.zalrotor.domain.domain.remoting;
using com.zalrotor.domain.remoting;

namespace GameServer
{
    public class Server
    {
        class Client
        {
            public TcpClient tcp;
            public NetworkStream stream;
            public PlayerStatusInitial status;
            public bool left;
            public int pid => status?.pid ?? -1;
        }

        class Player { public int pid; public string name; public short x, y; public byte skin; public int kills, deaths; public bool dead; }
        class Weapon { public short uid; public byte type; public short x, y; public int holder = -1; }

        readonly object mLock = new object();
        readonly List<Client> mClients = new List<Client>();
        readonly Dictionary<int, Player> mPlayers = new Dictionary<int, Player>();
        readonly List<Weapon> mWeapons = new List<Weapon>();
        readonly Random mRandom = new Random();
        readonly short mRid;
        readonly int mHttpPort;
        HttpListener mHttp;
        TcpListener mRoom;
        int mNextPid;
        short mNextUid;

        public Action<string> Log = Console.WriteLine;
        public int RoomPort => mRid + 1000;

        public Server(int httpPort = 8080, short rid = 1)
        {
            mHttpPort = httpPort;
            mRid = rid;
            DtoRegistry.start();
            foreach (var (type, x, y) in new (byte, short, short)[] { (1, -2000, 1000), (5, 2000, 1000), (6, -2000, -1500), (7, 2000, -1500) })
                mWeapons.Add(new Weapon { uid = ++mNextUid, type = type, x = x, y = y });
        }

        public void Start()
        {
            mHttp = new HttpListener();
            mHttp.Prefixes.Add("http://127.0.0.1:" + mHttpPort + "/");
            mHttp.Start();
            mRoom = new TcpListener(IPAddress.Loopback, RoomPort);
            mRoom.Start();
            new Thread(ServeHttp) { IsBackground = true }.Start();
            new Thread(ServeRoom) { IsBackground = true }.Start();
            Log($"registration on http://127.0.0.1:{mHttpPort}/r?n=NAME, room {mRid} on 127.0.0.1:{RoomPort}");
        }

        public void Stop()
        {
            mHttp?.Close();
            mRoom?.Stop();
            lock (mLock) foreach (var c in mClients) c.tcp.Close();
        }

        // ---- registration ----
        void ServeHttp()
        {
            while (mHttp.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = mHttp.GetContext(); } catch { return; }
                string reply;
                int status = 200;
                var name = ctx.Request.QueryString["n"];
                if (ctx.Request.Url.AbsolutePath != "/r" || string.IsNullOrEmpty(name)) { status = 404; reply = "not found"; }
                else reply = Register(name);
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                // Each registration closes its connection, so no idle one outlives a stopped server.
                ctx.Response.KeepAlive = false;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>A new player: a pid counted up, a place in the arena, a skin and a weapon.</summary>
        public string Register(string name)
        {
            lock (mLock)
            {
                var p = new Player { pid = ++mNextPid, name = name, x = (short)mRandom.Next(-3000, 3001), y = (short)mRandom.Next(-2000, 2001), skin = (byte)((mNextPid - 1) % 4) };
                mPlayers[p.pid] = p;
                var weapon = (byte)mRandom.Next(0, 8);
                Log($"register {name}: pid {p.pid}");
                return $"{p.pid},{mRid},{p.x},{p.y},{p.skin},{weapon},{name}";
            }
        }

        // ---- the room ----
        void ServeRoom()
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = mRoom.AcceptTcpClient(); } catch { return; }
                var client = new Client { tcp = tcp, stream = tcp.GetStream() };
                lock (mLock) mClients.Add(client);
                new Thread(() => Read(client)) { IsBackground = true }.Start();
            }
        }

        static byte[] ReadExactly(Stream s, int n)
        {
            var b = new byte[n];
            for (int read = 0; read < n;)
            {
                int r = s.Read(b, read, n - read);
                if (r <= 0) throw new EndOfStreamException();
                read += r;
            }
            return b;
        }

        void Read(Client client)
        {
            try
            {
                while (true)
                {
                    var head = ReadExactly(client.stream, 2);
                    int length = head[0] << 8 | head[1];
                    if (length == 0)
                    {
                        // 00 00 00 00 is a keep-alive; 00 00 00 01 is the client's goodbye.
                        var rest = ReadExactly(client.stream, 2);
                        if (rest[1] == 1) break;
                        continue;
                    }
                    var body = new DirectByteArray(new MemoryStream(ReadExactly(client.stream, length)));
                    var dto = (Dto)RemoteClassRegistry.createInstance(body.ReadUTF());
                    dto.ReadExternal(body);
                    lock (mLock) Receive(client, dto);
                }
            }
            catch (Exception e) when (e is IOException || e is EndOfStreamException || e is ObjectDisposedException || e is KeyNotFoundException) { }
            lock (mLock)
            {
                mClients.Remove(client);
                client.tcp.Close();
                if (client.pid < 0) return;
                Log($"pid {client.pid} left");
                // The leaver's character goes with the weapon in its hands.
                mWeapons.RemoveAll(w => w.holder == client.pid);
                mPlayers.Remove(client.pid);
                if (!client.left) SendOthers(client, Unregister(client.pid));
            }
        }

        void Receive(Client client, Dto dto)
        {
            Log($"< {client.pid}: {dto}");
            switch (dto)
            {
                case PlayerStatusInitial s:
                    client.status = s;
                    if (!mPlayers.TryGetValue(s.pid, out var player)) mPlayers[s.pid] = player = new Player { pid = s.pid, name = s.name, skin = s.skin };
                    player.x = s.x; player.y = s.y;
                    foreach (var other in mClients.Where(c => c != client && c.status != null))
                        Send(client, Status(mPlayers.TryGetValue(other.pid, out var op) ? op : null, other.status));
                    var own = new Weapon { uid = ++mNextUid, type = (byte)mRandom.Next(0, 8), holder = s.pid };
                    mWeapons.Add(own);
                    foreach (var w in mWeapons) Send(client, Initial(w));
                    SendOthers(client, s);
                    SendOthers(client, Initial(own));
                    break;
                case PlayerMoved m:
                    if (mPlayers.TryGetValue(m.pid, out var mover)) { mover.x = m.x; mover.y = m.y; }
                    SendOthers(client, m);
                    break;
                case WeaponPickupDrop wpd:
                    var weapon = mWeapons.FirstOrDefault(w => w.uid == wpd.weaponId);
                    if (weapon != null)
                    {
                        weapon.holder = wpd.pickup ? wpd.pid : -1;
                        weapon.x = wpd.x; weapon.y = wpd.y;
                    }
                    SendOthers(client, wpd);
                    break;
                case PlayerKilled k:
                    // The victim repeats its report until it is respawned: count and relay it once.
                    if (!mPlayers.TryGetValue(k.pid, out var victim) || victim.dead) break;
                    victim.dead = true;
                    victim.deaths++;
                    if (mPlayers.TryGetValue(k.killer, out var killer)) killer.kills++;
                    SendOthers(client, k);
                    break;
                case PlayerUnregister u:
                    client.left = true;
                    SendOthers(client, u);
                    break;
                default:
                    SendOthers(client, dto);
                    break;
            }
        }

        PlayerStatusInitial Status(Player p, PlayerStatusInitial last)
        {
            var s = new PlayerStatusInitial(p?.x ?? last.x, p?.y ?? last.y, last.skin, last.weapon, last.name) { pid = last.pid, rid = mRid };
            return s;
        }

        InitialWeaponPosition Initial(Weapon w) => new InitialWeaponPosition(w.holder, mRid, w.uid, w.x, w.y, w.type);

        PlayerUnregister Unregister(int pid) => new PlayerUnregister { pid = pid, rid = mRid };

        // ---- sending ----
        static byte[] Frame(Dto dto)
        {
            var alias = Encoding.UTF8.GetBytes(ucss.UCSS.Instance.mapAlias(dto.GetType()));
            var body = new DirectByteArray();
            dto.WriteExternal(body);
            var bytes = body.ToArray();
            var frame = new ucss.amf.ByteArray();
            frame.WriteInt(2 + alias.Length + bytes.Length);
            frame.WriteShort((short)alias.Length);
            frame.WriteBytes(alias);
            frame.WriteBytes(bytes);
            return frame.ToArray();
        }

        void Send(Client client, Dto dto)
        {
            try { var f = Frame(dto); client.stream.Write(f, 0, f.Length); Log($"> {client.pid}: {dto}"); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        void SendOthers(Client from, Dto dto) { foreach (var c in mClients.Where(c => c != from && c.status != null && !c.left).ToList()) Send(c, dto); }
        void SendAll(Dto dto) { foreach (var c in mClients.Where(c => c.status != null && !c.left).ToList()) Send(c, dto); }

        // ---- what a real server decides ----
        /// <summary>
        /// k VICTIM KILLER | p PID [X Y [WEAPON]] | wr WEAPON X Y | b [BOARD] | u PID | list.
        /// Positions are in hundredths of a unit, as on the wire.
        /// </summary>
        public string Command(string line)
        {
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return "";
            lock (mLock)
            {
                switch (a[0])
                {
                    case "k":
                        {
                            int victim = int.Parse(a[1]), killerPid = int.Parse(a[2]);
                            if (mPlayers.TryGetValue(victim, out var v)) { v.dead = true; v.deaths++; }
                            if (mPlayers.TryGetValue(killerPid, out var kp)) kp.kills++;
                            SendAll(new PlayerKilled(killerPid) { pid = victim, rid = mRid });
                            return "killed " + victim;
                        }
                    case "p":
                        {
                            int pid = int.Parse(a[1]);
                            short x = a.Length > 3 ? short.Parse(a[2]) : (short)mRandom.Next(-3000, 3001);
                            short y = a.Length > 3 ? short.Parse(a[3]) : (short)mRandom.Next(-2000, 2001);
                            byte type = a.Length > 4 ? byte.Parse(a[4]) : (byte)mRandom.Next(0, 8);
                            var w = new Weapon { uid = ++mNextUid, type = type, holder = pid, x = x, y = y };
                            mWeapons.Add(w);
                            if (mPlayers.TryGetValue(pid, out var p)) { p.dead = false; p.x = x; p.y = y; }
                            SendAll(new PlayerRespawn(x, y, type, w.uid) { pid = pid, rid = mRid });
                            return "respawned " + pid;
                        }
                    case "wr":
                        {
                            var w = new Weapon { uid = ++mNextUid, type = byte.Parse(a[1]), x = short.Parse(a[2]), y = short.Parse(a[3]) };
                            mWeapons.Add(w);
                            SendAll(new WeaponRespawn(w.uid, w.x, w.y, w.type));
                            return "weapon " + w.uid;
                        }
                    case "b":
                        {
                            var board = a.Length > 1 ? line.Substring(2).Trim() : Board();
                            SendAll(new Scoreboard(board));
                            return "board " + board;
                        }
                    case "u":
                        {
                            int pid = int.Parse(a[1]);
                            SendAll(Unregister(pid));
                            mPlayers.Remove(pid);
                            return "unregistered " + pid;
                        }
                    case "list":
                        return string.Join("\n", mPlayers.Values.Select(p => $"{p.pid} {p.name} ({p.x},{p.y}) kills {p.kills} deaths {p.deaths}{(p.dead ? " dead" : "")}"));
                    default:
                        return "commands: k VICTIM KILLER | p PID [X Y [WEAPON]] | wr WEAPON X Y | b [BOARD] | u PID | list";
                }
            }
        }

        /// <summary>pid|name|kills|deaths rows joined by ';', most kills first.</summary>
        string Board() => string.Join(";", mPlayers.Values.OrderByDescending(p => p.kills).ThenBy(p => p.deaths).Select(p => $"{p.pid}|{p.name}|{p.kills}|{p.deaths}"));
    }
}
