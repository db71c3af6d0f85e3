// Test helpers for the framework as a library: the gateway stand-in on 127.0.0.1, and the example's
// caller started once against it (the framework starts once a process, as written).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.example;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using Xunit;

namespace Thunder.Tests
{
    public static class Framework
    {
        public static Gateway.Gateway Gateway;
        static readonly List<string> sHeard = new List<string>();

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static Gateway.Gateway NewGateway(int port, List<string> log)
        {
            var gateway = new Gateway.Gateway(port) { Log = line => { lock (log) log.Add(line); } };
            gateway.Start();
            return gateway;
        }

        /// <summary>The framework started and welcomed; the scene of a game test before it is gone, so the main thread is made again.</summary>
        public static void Start()
        {
            lock (Game.Log) Game.Log.Clear();
            MainThread.initiate();
            if (Gateway == null)
            {
                Gateway = NewGateway(FreePort(), sHeard);
                Environment.SetEnvironmentVariable("FRAMEWORK_GATEWAY", Gateway.Address);
                UnityEngine.EngineHost.PrefsPath = Game.NewPrefs();
                Caller.start();
            }
            else if (!CredentialsServices.ME.welcomed) CredentialsServices.ME.hello();
            // The game's own "s" (PlayerStatusInitial) takes the alias over when a game test boots.
            ucss.UCSS.Instance.RegisterAlias("s", new com.zalrotor.domain.domain.stats.Stats());
            Assert.True(Game.Until(() => CredentialsServices.ME.welcomed, 10), "no welcome");
        }

        /// <summary>Whether the gateway printed a line with the text, waiting up to the given seconds while the frames play.</summary>
        public static bool Heard(string text, float seconds = 10) => Game.Until(() => { lock (sHeard) return sHeard.Any(l => l.Contains(text)); }, seconds);

        public static int Count(string text) { lock (sHeard) return sHeard.Count(l => l.Contains(text)); }

        /// <summary>Says hello as the device with that hardware id, and gives the pid of the welcome.</summary>
        public static int Hello(string hid)
        {
            Utils.PROPS["hid"] = hid;
            var welcome = "welcome crh:" + hid + " as pid ";
            int heard = Count(welcome);
            var before = CredentialsServices.ME.welcome;
            CredentialsServices.ME.hello();
            // Each welcome is a new object: the one applied after this hello, not one still in flight from before.
            Assert.True(Game.Until(() => Count(welcome) > heard && CredentialsServices.ME.welcome != before, 20), "no welcome for " + hid);
            int pid = int.Parse(Line(welcome).Substring(Line(welcome).IndexOf(welcome) + welcome.Length));
            Assert.True(Game.Until(() => CredentialsServices.ME.identity.pid == pid && Player.ME?.uinfo?.pid == pid, 20));
            return pid;
        }

        /// <summary>The last line that the gateway printed with the text.</summary>
        public static string Line(string text) { lock (sHeard) return sHeard.LastOrDefault(l => l.Contains(text)); }

        public static bool Hud(string text, float seconds = 20) => Game.Until(() => Game.Logged("hud." + text), seconds);
    }
}
