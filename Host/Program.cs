using System;

namespace GameHost
{
    public static class Program
    {
        /// <summary>Starts the game at the Splash scene (or the scene named as the argument) and reads commands.</summary>
        public static int Main(string[] args)
        {
            GameHost.Configure();
            GameHost host = new GameHost();
            host.Boot(args.Length > 0 ? args[0] : "Splash");
            Console.WriteLine("Type commands (help lists them).");
            host.Run(Console.In, Console.Out);
            GameHost.Shutdown();
            return 0;
        }
    }
}
