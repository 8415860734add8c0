// Stand-in for the game's server, run alone: dotnet run --project stubs/Backend -- --port 8777
using System;
using System.Threading;

namespace Backend
{
    static class Program
    {
        static void Main(string[] args)
        {
            int index = Array.IndexOf(args, "--port");
            int port = new Server().Start(index >= 0 && index + 1 < args.Length ? int.Parse(args[index + 1]) : 0);
            Console.WriteLine("Backend listening on 127.0.0.1:" + port + " (http_proxy=http://127.0.0.1:" + port + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
