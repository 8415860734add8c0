// The start: launches the game's server stand-in, names the data folder, builds the scene and reads typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AquariumEngine;
using CalbeVio.Persistence;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public const string Usage = "usage: Host [--data DIR] | --write-default-game FILE\n  commands on stdin: " + Commands.Help;

        /// <summary>The in-process backend; requests reach it through http_proxy and https_proxy.</summary>
        public static Backend.Server Backend { get; private set; }

        public static int Main(string[] args)
        {
            string data = "data", defaultGame = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--write-default-game" && i + 1 < args.Length) defaultGame = args[++i];
                else { Console.Error.WriteLine(Usage); return 2; }
            }
            if (defaultGame != null)
            {
                WriteDefaultGame(defaultGame);
                return 0;
            }
            Start(data);
            try { new Commands(Console.Out).Run(Console.In); }
            finally { Stop(); }
            return 0;
        }

        /// <summary>Starts the backend on 127.0.0.1 (an externalsettings.json in the data folder takes the place of its
        /// bundled settings) and routes the game's HTTP and HTTPS through it, names the data folder
        /// (Application.persistentDataPath), builds the scene and so starts the game. Only a test's own call sets harness
        /// (the framework's test harness, which flips premium without paying).</summary>
        public static void Start(string dataDir, bool harness = false)
        {
            // As Host.csproj's EnableUnsafeBinaryFormatterSerialization, for a test process that starts the game in-process.
            AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
            if (Backend == null)
            {
                Backend = new Backend.Server(Path.Combine(dataDir, "externalsettings.json"));
                int port = Backend.Start(0);
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
                Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + port);
            }
            Directory.CreateDirectory(dataDir);
            EngineDriver.SetDataPath(Path.GetFullPath(dataDir));
            Scene.Build(harness);
        }

        public static void Stop()
        {
            if (Backend != null) Backend.Stop();
            Backend = null;
        }

        /// <summary>
        /// Writes the default game the scene's GameManager ships (src/Resources/defaultGame.bytes) with the game's own
        /// byte-array persistence: a tank for each of the GameManager.maxAquariums slots, each with the first gravel (its
        /// own seed) and background, no fish, no decorations. The GameManager is made but not woken; its persistence is set
        /// up as its Awake does.
        /// </summary>
        public static void WriteDefaultGame(string file)
        {
            var dir = Path.Combine(Path.GetTempPath(), "host-default-game");
            Directory.CreateDirectory(dir);
            EngineDriver.SetDataPath(dir);
            var go = new GameObject("GameManager");
            go.SetActive(false);
            var gm = go.AddComponent<GameManager>();
            typeof(GameManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, gm);
            typeof(GameManager).GetMethod("AwakePersistence", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, null);
            var settings = (PersistenceSettings)Scene.Get(gm, "persistenceSettings");

            var tanks = new List<AquaPersister>();
            for (int i = 1; i <= GameManager.maxAquariums; i++)
                tanks.Add(new AquaPersister(null, null, new BackgroundPersister(1, false), new GravelPersister(1, 100 * i), false));
            var game = new GamePersister(tanks, 0);
            var handler = settings.GetPersistenceByteArray();
            // GameManager's own file and tag names (its private constants), so Load finds the game.
            Func<string, string> name = n => (string)typeof(GameManager).GetField(n, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var result = handler.SaveOwnType(name("_fileName"), name("_fileTag"), game);
            if (!result.IsSuccess) throw new InvalidOperationException("saving the default game failed");
            var bytes = handler.ExtractBytes();
            File.WriteAllBytes(file, bytes);
            Console.WriteLine("wrote " + bytes.Length + " bytes to " + file);
        }
    }
}
