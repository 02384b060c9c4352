using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenraRo.Tests
{
    /// <summary>
    /// Runs the device stand-in (stubs/Device) as its own process, the way the README starts it,
    /// against a server stand-in hosted in this process on a free 127.0.0.1 port.
    /// </summary>
    public static class DeviceSession
    {
        private static readonly ConcurrentDictionary<string, string> serverOfHome = new ConcurrentDictionary<string, string>();
        private static readonly Lazy<string> shared = new Lazy<string>(StartServer);

        /// <summary>A server for tests that call the app's services directly.</summary>
        public static string ServerAddress => shared.Value;

        /// <summary>A new install: an empty HOME with a server of its own, or the given address.</summary>
        public static string NewHome(string server = null)
        {
            var home = Path.Combine(Path.GetTempPath(), "fenraro-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            serverOfHome[home] = server ?? StartServer();
            return home;
        }

        /// <summary>The server of the install in home.</summary>
        public static string ServerOf(string home) => serverOfHome[home];

        /// <summary>Starts the device on a new install and types the commands; returns all it printed.</summary>
        public static string Run(params string[] commands) => RunIn(NewHome(), commands);

        /// <summary>Starts the device again on the install in home (a restart) and types the commands.</summary>
        public static string RunIn(string home, params string[] commands)
        {
            var device = Path.Combine(AppContext.BaseDirectory, "FenraRo.Device.dll");
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            foreach (var arg in new[] { device, "--server", serverOfHome[home] })
                start.ArgumentList.Add(arg);
            start.Environment["HOME"] = home;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill(true);
                throw new TimeoutException("the device did not end: " + output.Result);
            }
            return output.Result + error.Result;
        }

        /// <summary>
        /// Runs the device inside this process on the install in home, for the pages that only the
        /// app's own calls open (no screen does).
        /// </summary>
        public static void InProcess(string home, Action<FenraRo.DeviceStandIn.Phone> use)
        {
            var oldHome = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", home);
            var phone = new FenraRo.DeviceStandIn.Phone();
            try
            {
                phone.Start(serverOfHome[home]);
                use(phone);
            }
            finally
            {
                phone.Stop();
                Environment.SetEnvironmentVariable("HOME", oldHome);
            }
        }

        private static string StartServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "http://127.0.0.1:" + port;
            FenraRo.Server.ServerHost.Start(address);
            return address;
        }
    }
}
