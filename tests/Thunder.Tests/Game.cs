// Test helpers: the game booted in the engine stand-in as the host does, the game server stand-in
// on 127.0.0.1, and a second game played by the host program.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using com.main.engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Thunder.Tests
{
    public static class Game
    {
        public static readonly List<string> Log = new List<string>();

        static Game()
        {
            EngineHost.EchoLog = false;
            EngineHost.OnLog += line => { lock (Log) Log.Add(line); };
            Environment.SetEnvironmentVariable("THUNDER_HOST", "127.0.0.1");
        }

        public static string Root()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Thunder.csproj"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string Resources => Path.Combine(Root(), "Resources");
        public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "thunder-test-" + Guid.NewGuid().ToString("N") + ".prefs");

        /// <summary>A fresh scene with Startup, after its first frame; PlayerPrefs start empty unless kept.</summary>
        public static void Boot(bool keepPrefs = false)
        {
            // A round of the last test leaves its connection, as a player who leaves would.
            if (EngineController.ME?.settings != null) EngineController.ME.disconnect();
            EngineHost.Reset();
            EngineHost.ResourcesPath = Resources;
            if (!keepPrefs) EngineHost.PrefsPath = NewPrefs();
            lock (Log) Log.Clear();
            UnityPlayer.Program.BuildScene();
            Frames(1);
            // One program builds one scene: point the game's singleton at this scene's camera.
            typeof(com.main.controllers.CharacterController).GetField("mCameraMoviment", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(com.main.controllers.CharacterController.ME, Camera.main.GetComponent<com.main.moviment.CameraMoviment>());
            com.main.controllers.CharacterController.ME.ResetAll();
            com.main.controllers.MapController.ME.ResetAll();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineHost.Frame(0.02f);
        }

        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / 0.02f));

        /// <summary>Plays frames in real time until the condition holds, for at most the given seconds.</summary>
        public static bool Until(Func<bool> condition, float seconds = 5)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                EngineHost.Frame(0.02f);
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        public static GameObject Find(string path) => EngineHost.AllObjects().FirstOrDefault(g => g.activeInHierarchy && EngineHost.PathMatches(g, path));

        public static void Click(string path) => Assert.True(UnityEngine.EventSystems.EventSystem.Click(Find(path)), "nothing to click on " + path);

        public static bool Logged(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }

        /// <summary>Types a name and presses Play, then plays until the round has begun.</summary>
        public static void Join(string name)
        {
            Find("InputField").GetComponent<UnityEngine.UI.InputField>().text = name;
            Click("ButtonPlay");
            Assert.True(Until(() => com.main.components.GameHud.ME != null), "the round did not begin: " + string.Join("\n", Log));
            Assert.True(Until(() => com.main.player.Player.ME.playerWeapon.weapon != null), "no weapon from the server");
        }
    }

    /// <summary>The game server stand-in on 127.0.0.1, in a room whose port the test picks.</summary>
    public sealed class Online : IDisposable
    {
        public readonly GameServer.Server Server;
        readonly List<string> mLog = new List<string>();

        public Online()
        {
            Server = new GameServer.Server(8080, (short)new System.Random().Next(20000, 29000)) { Log = line => { lock (mLog) mLog.Add(line); } };
            Server.Start();
        }

        public bool Received(string text) { lock (mLog) return mLog.Any(l => l.StartsWith("<") && l.Contains(text)); }
        public int Count(string text) { lock (mLog) return mLog.Count(l => l.StartsWith("<") && l.Contains(text)); }

        /// <summary>The game leaves first: a server that drops it mid-round sends it reconnecting (EngineController.notifyDisconnected).</summary>
        public void Dispose()
        {
            if (EngineController.ME?.settings != null) EngineController.ME.disconnect();
            Server.Stop();
        }
    }

    /// <summary>A second game: the host program with its own PlayerPrefs, driven by typed commands.</summary>
    public sealed class SecondGame : IDisposable
    {
        readonly Process mProcess;
        readonly StringBuilder mOut = new StringBuilder();

        public SecondGame()
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll")}\" --resources \"{Game.Resources}\" --prefs \"{Game.NewPrefs()}\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            info.Environment["THUNDER_HOST"] = "127.0.0.1";
            mProcess = Process.Start(info);
            mProcess.OutputDataReceived += (s, e) => { lock (mOut) mOut.AppendLine(e.Data); };
            mProcess.BeginOutputReadLine();
        }

        public void Type(string command) { mProcess.StandardInput.WriteLine(command); mProcess.StandardInput.Flush(); }

        public string Output { get { lock (mOut) return mOut.ToString(); } }

        /// <summary>Asks for the hierarchy until it shows the text, playing the in-process game meanwhile.</summary>
        public bool TreeShows(string text, bool shows = true, float seconds = 10)
        {
            return Game.Until(() =>
            {
                int from = Output.Length;
                Type("tree");
                System.Threading.Thread.Sleep(300);
                return Output.Substring(from).Contains(text) == shows;
            }, seconds);
        }

        public void Dispose()
        {
            if (!mProcess.HasExited) { Type("quit"); if (!mProcess.WaitForExit(5000)) mProcess.Kill(); }
        }
    }
}
