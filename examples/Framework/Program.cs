// The framework's example: a short scene in the engine stand-in's frame loop that starts the
// framework, says hello to the gateway (FRAMEWORK_GATEWAY, http://127.0.0.1:8090 unless set), prints
// the welcome and quits. It waits for the gateway as long as --wait SECONDS says (60).
using System;
using System.Diagnostics;
using System.Threading;
using com.zalrotor.airong.threads;
using com.zalrotor.domain.domain.maskavo;
using UnityEngine;

namespace com.example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "--wait");
            double wait = i >= 0 && i + 1 < args.Length ? double.Parse(args[i + 1]) : 60;
            EngineHost.PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "framework-example.prefs");
            MainThread.initiate();
            MainThread.setMainThread();
            Caller.start();

            var clock = Stopwatch.StartNew();
            while (!CredentialsServices.ME.welcomed && clock.Elapsed.TotalSeconds < wait)
            {
                EngineHost.Frame(0.02f);
                Thread.Sleep(20);
            }
            if (CredentialsServices.ME.welcomed) Console.WriteLine("welcome: pid " + CredentialsServices.ME.identity.pid);
            else Console.WriteLine("no welcome");
            EngineHost.Quit();
            return CredentialsServices.ME.welcomed ? 0 : 1;
        }
    }
}
