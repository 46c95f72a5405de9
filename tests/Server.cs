/*
 * Runs one ContentServer process for the test run on a loopback port picked when the class loads,
 * and exposes that port, the repository root and a session log path. The static constructor points
 * HTTP_PROXY at the port, and the child process gets the variable removed. After Start reads the
 * server's first output line, a background thread appends each later line to Requests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the content server on one port for the whole test process; the engine stand-in's
    /// downloads reach it through HTTP_PROXY, set here for this process only.
    /// </summary>
    public static class Server
    {
        /// <summary>
        /// Binding port 0 makes the OS pick an unused port; the listener is stopped so the server
        /// can bind that number.
        /// </summary>
        public static readonly int Port = FreePort();
        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so Repo is the parent
        /// of the tests folder.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(SourceDir(), ".."));
        public static readonly string SessionLog = Path.Combine(Path.GetTempPath(), "valrolin-sessions-" + Guid.NewGuid().ToString("N") + ".log");
        public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();
        static Process process;

        static Server()
        {
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Port);
        }

        static string SourceDir([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

        static int FreePort()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Start(bool forceUpdate = false)
        {
            // A running server is reused unless forceUpdate is set, which restarts it.
            if (process != null && !process.HasExited && !forceUpdate) return;
            Stop();
            string dll = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "ContentServer.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var a in new[] { dll, "--port", Port.ToString(), "--data", Path.Combine(Repo, "stubs/ContentServer/data"), "--log", SessionLog })
                info.ArgumentList.Add(a);
            if (forceUpdate) info.ArgumentList.Add("--force-update");
            info.Environment.Remove("HTTP_PROXY");
            process = Process.Start(info);
            // The first line is not recorded, and Start returns only after the server prints it.
            process.StandardOutput.ReadLine();
            var output = process.StandardOutput;
            // Lines arrive on another thread, so readers of Requests must lock it too.
            new Thread(() => { string line; while ((line = output.ReadLine()) != null) lock (Requests) Requests.Add(line); }) { IsBackground = true }.Start();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        }

        public static void Stop()
        {
            if (process == null) return;
            // Waiting for exit means the old process is gone before a forced restart starts
            // another on the same port.
            if (!process.HasExited) { process.Kill(); process.WaitForExit(); }
            process = null;
        }

        /// <summary>A fresh data folder for one app run.</summary>
        public static string DataFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "valrolin-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
