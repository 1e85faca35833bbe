// Stand-in replacement for the app's HTTP server: the console program that runs AppServer
// (--port, default 8080; --data, default stubs/Server/data.json) until it is stopped.
using System;
using System.Threading;

namespace StubServer
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = 8080;
            string data = "stubs/Server/data.json";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            AppServer server = new AppServer(data);
            Console.WriteLine("Listening on " + server.Start(port));
            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
        }
    }
}
