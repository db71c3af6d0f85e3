// The game server stand-in as a program: --http-port PORT (8080) and --rid ROOM (1, so the room
// listens on 1001). Type commands to send what a real server decides; see Server.Command.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int http = 8080; short rid = 1;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--http-port") http = int.Parse(args[i + 1]);
                if (args[i] == "--rid") rid = short.Parse(args[i + 1]);
            }
            var server = new Server(http, rid);
            server.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.WriteLine(server.Command(line));
            // Without a console (its input closed), it serves until it is stopped.
            if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
