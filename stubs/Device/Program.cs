// Stand-in for the Android device's start: `--server URL`, then one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FenraRo.DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = Array.IndexOf(args, "--server") is int at && at >= 0 && at + 1 < args.Length ? args[at + 1] : "";
            var screen = Console.Out;
            var separator = new string('-', 40) + "\n";
            var phone = new Phone();
            screen.Write(separator + phone.Start(server) + separator);

            // Standard input is read beside the main thread, which keeps running the app's loop.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = Console.In.ReadLine()) != null;)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!lines.IsCompleted && !phone.Closed)
            {
                if (!lines.TryTake(out var command, 50))
                    screen.Write(phone.Pump());
                else if (command.Trim() == "quit")
                    break;
                else
                    screen.Write(separator + phone.Run(command) + separator);
                screen.Flush();
            }
            phone.Stop();
            return 0;
        }
    }
}
