// Stand-in for the game's server: the command line that starts it (`dotnet run --project stubs/GameServer -- <port>`) and serves until Ctrl+C.
using System;
using System.Threading;

namespace GameServerStandIn;

internal static class Program
{
    static int Main(string[] args)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
        {
            Console.Error.WriteLine("usage: GameServer <port>   (0 picks a free port)");
            return 2;
        }
        GameServer server = GameServer.Start(port);
        server.Log = Console.Out;
        Console.WriteLine("Game server stand-in at " + server.BaseUrl + " (set GAME_SERVER_URL to it); Ctrl+C stops it.");

        var stopped = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stopped.Set();
        };
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
        stopped.WaitOne();
        server.Stop();
        return 0;
    }
}
