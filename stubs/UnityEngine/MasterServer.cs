// Stand-in for the Unity master server (not the server itself): hosts register in a folder on
// this machine that every program here reads. The addresses the scripts set are kept but never
// dialled; the folder comes from the MASTER_SERVER_DIR setting (default: a folder in the temp dir).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class MasterServer
    {
        private static HostData[] found = new HostData[0];
        private static string registered;
        private static string registeredType;
        private static string registeredName;

        public static string ipAddress;
        public static int port;

        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("MASTER_SERVER_DIR");
                if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Path.GetTempPath(), "masterserver");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>Records this host: game type, name, players, limit and how to reach it.</summary>
        public static void RegisterHost(string gameType, string gameName)
        {
            registeredType = gameType;
            registeredName = gameName;
            registered = Path.Combine(Folder, Network.listenPort + ".host");
            UpdateHost(0);
        }

        internal static void UpdateHost(int clients)
        {
            if (registered == null) return;
            File.WriteAllLines(registered, new[]
            {
                registeredType, registeredName, (clients + 1).ToString(), (NetworkLink.maxConnections + 1).ToString(),
                "127.0.0.1:" + Network.listenPort, Process.GetCurrentProcess().Id.ToString(),
            });
        }

        internal static void UnregisterHost()
        {
            if (registered != null && File.Exists(registered)) File.Delete(registered);
            registered = null;
        }

        /// <summary>Reads the hosts of that game type whose program still runs.</summary>
        public static void RequestHostList(string gameType)
        {
            List<HostData> hosts = new List<HostData>();
            foreach (string file in Directory.GetFiles(Folder, "*.host"))
            {
                string[] lines;
                try { lines = File.ReadAllLines(file); }
                catch (IOException) { continue; }
                if (lines.Length < 6 || lines[0] != gameType) continue;
                if (!Running(int.Parse(lines[5])))
                {
                    File.Delete(file);
                    continue;
                }
                hosts.Add(new HostData
                {
                    gameType = lines[0], gameName = lines[1], connectedPlayers = int.Parse(lines[2]),
                    playerLimit = int.Parse(lines[3]), guid = lines[4],
                });
            }
            found = hosts.ToArray();
        }

        private static bool Running(int processId)
        {
            try { return !Process.GetProcessById(processId).HasExited; }
            catch (ArgumentException) { return false; }
        }

        public static HostData[] PollHostList() { return found; }

        public static void ClearHostList() { found = new HostData[0]; }
    }
}
