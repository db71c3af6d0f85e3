// The gateway stand-in as a program: --port PORT (8090). Type commands to queue what a real server
// decides; see Gateway.Command.
using System;

namespace Gateway
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8090;
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
            var gateway = new Gateway(port);
            gateway.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.WriteLine(gateway.Command(line));
            // Without a console (its input closed), it serves until it is stopped.
            if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            gateway.Stop();
            return 0;
        }
    }
}
