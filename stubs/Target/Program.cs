// Stands in for the controller target, a device: starts the server from the command line.
using System;
using System.Threading;

namespace Target
{
    static class Program
    {
        /// <summary>
        /// Target.exe folder [port [password]]: serves the folder on 127.0.0.1, port 8002 by default.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Target.exe folder [port [password]]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 8002;
            uint? password = args.Length > 2 ? uint.Parse(args[2]) : (uint?)null;
            TargetServer server = new TargetServer(args[0], port, password);
            server.Start();
            Console.WriteLine("target stand-in: serving " + args[0] + " on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
