using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SOLRIFEN.WMDM.Common;

namespace WMDM.Tests
{
    /// <summary>
    /// Starts the ERP stand-in (stubs/ErpStandIn, with its data file) once in the test process on a free port of
    /// 127.0.0.1, and points the program's settings at it: a copy of the program's Config.xml whose webservice
    /// names that port, then the server's configuration (600), as the program loads them at start.
    /// </summary>
    public static class StandIn
    {
        public static string Folder;
        public static string LogFile;

        public static void Start()
        {
            if (null != Folder) return;
            string repository = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
            Folder = Path.Combine(Path.GetTempPath(), "wmdm-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            LogFile = Path.Combine(Folder, "erp-standin.log");

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string data = Path.Combine(repository, "stubs", "ErpStandIn", "erp-data.xml");
            Exception failure = null;
            Thread server = new Thread(() =>
            {
                try { ErpStandIn.Program.Main(new[] { port.ToString(), data, LogFile }); }
                catch (Exception ex) { failure = ex; }
            });
            server.IsBackground = true;
            server.Start();
            while (!Listening(port))
            {
                if (null != failure) throw failure;
                Thread.Sleep(50);
            }

            string config = File.ReadAllText(Path.Combine(repository, "SOLRIFEN.WMDM.UI", "Config.xml")).Replace("127.0.0.1:8090", "127.0.0.1:" + port);
            File.WriteAllText(Path.Combine(Folder, ConfigManager.ExpectedConfigName), config);
            ConfigManager.Instance.ConfigFileFullPath = Path.Combine(Folder, ConfigManager.ExpectedConfigName);
            ConfigManager.Instance.ReloadConfigurationFile();
            ConfigManager.Instance.LoadFromNAV();
        }

        static bool Listening(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// The stand-in's log: one line per request, tab-separated (time, handler, key=value...).
        /// </summary>
        public static string[] Requests()
        {
            return File.Exists(LogFile) ? File.ReadAllLines(LogFile) : new string[0];
        }
    }
}
