using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

namespace Host
{
    /// <summary>
    /// Plays the engine's part for N devices in one process. Each device is a copy of the game in its
    /// own load context (so every static is per device); all of them meet in one in-memory Photon
    /// cloud. Takes command lines and returns what they print; Main and the tests use it alike.
    /// </summary>
    public class Driver
    {
        class DeviceContext : AssemblyLoadContext
        {
            readonly string directory;

            public DeviceContext(string directory) { this.directory = directory; }

            /// <summary>The game, the engine, the plugins and the scene are loaded again; PhotonCloud stays shared.</summary>
            protected override Assembly Load(AssemblyName name)
            {
                string[] own = { "Game", "UnityEngine", "Plugins", "Host" };
                return Array.IndexOf(own, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(directory, name.Name + ".dll")) : null;
            }
        }

        readonly List<Func<string, bool>> devices = new List<Func<string, bool>>();
        readonly List<bool> running = new List<bool>();
        readonly StringBuilder output = new StringBuilder();

        public bool Quit { get; private set; }

        public Driver(int deviceCount, string dataDirectory)
        {
            PhotonCloud.Cloud cloud = new PhotonCloud.Cloud();
            string directory = Path.GetDirectoryName(typeof(Driver).Assembly.Location);
            for (int n = 1; n <= deviceCount; n++)
            {
                int number = n;
                Action<string> print = line => output.AppendLine("[" + number + "] " + line);
                Assembly host = new DeviceContext(directory).LoadFromAssemblyName(new AssemblyName("Host"));
                MethodInfo start = host.GetType("Host.Device").GetMethod("Start");
                devices.Add((Func<string, bool>)start.Invoke(null, new object[] { cloud, Path.Combine(dataDirectory, n.ToString()), n, print }));
                running.Add(true);
            }
        }

        /// <summary>Runs command lines (one a line, # starts a comment) and returns what they print.</summary>
        public string Run(string commands)
        {
            output.Clear();
            foreach (string raw in commands.Split('\n'))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0 || Quit)
                {
                    continue;
                }
                string[] words = line.Split(' ', 2);
                int n;
                if (words[0] == "quit")
                {
                    Quit = true;
                }
                else if (words[0] == "wait" && words.Length == 2)
                {
                    int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 30);
                    for (int f = 0; f < frames; f++)
                    {
                        for (int i = 0; i < devices.Count; i++)
                        {
                            Send(i, "frame");
                        }
                    }
                }
                else if (int.TryParse(words[0], out n) && n >= 1 && n <= devices.Count && words.Length == 2)
                {
                    Send(n - 1, words[1]);
                }
                else
                {
                    output.AppendLine("unknown command: " + line);
                }
            }
            return output.ToString();
        }

        void Send(int device, string command)
        {
            if (running[device])
            {
                running[device] = devices[device](command);
                if (!running[device])
                {
                    output.AppendLine("[" + (device + 1) + "] quit");
                }
            }
        }
    }
}
