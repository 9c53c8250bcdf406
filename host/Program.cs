// The start: plays the Unity player's part. It sets the data paths, starts the two server
// stand-ins, builds the first scene and runs frames, reading one command a line from standard input.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            string persistent = null, scene = SceneBuilders.First;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--persistent") persistent = args[i + 1];
                else if (args[i] == "--scene") scene = args[i + 1];
            }
            using (var world = new World(persistent))
            {
                world.Start(scene);
                var shell = new Shell(Console.Out);
                string line;
                while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim() == "quit") break;
                    shell.Execute(line);
                }
            }
            return 0;
        }
    }

    /// <summary>The player and its servers, set up as a start does; tests make one too.</summary>
    public sealed class World : IDisposable
    {
        public static string Root = FindRoot();

        public World(string persistent)
        {
            Player.Reset();
            Player.DataPath = Path.Combine(Root, "Assets");
            Player.PersistentDataPath = persistent ?? Path.Combine(Root, "persistent");
            SceneBuilders.Register();
            StartServers();
        }

        static Stubs.AccountServer accounts;
        static Stubs.ContentServer content;

        /// <summary>The server stand-ins, on this machine at the ports Config.txt names; started once.</summary>
        static void StartServers()
        {
            if (accounts != null) return;
            accounts = new Stubs.AccountServer(new Uri(ConfigData.instance.GetString("url", "user")).Port);
            accounts.Start();
            string assets = Path.Combine(Root, "Assets");
            content = new Stubs.ContentServer(new Uri(ConfigData.instance.GetString("url", "update")).Port,
                Path.Combine(assets, "Bundles"), Path.Combine(assets, "Resources", "data", "produce.xml"));
            content.WriteBundles(Path.Combine(assets, "StreamingAssets"));
            content.Start();
        }

        public void Start(string scene)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            Player.Frame();
            Player.Frame();
        }

        public void Dispose()
        {
            Player.Reset();
        }

        /// <summary>The checkout: above the program, or where it was built from.</summary>
        static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets"))) return dir.FullName;
            foreach (var meta in typeof(World).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
                if (meta.Key == "SourceRoot") return Path.GetFullPath(meta.Value);
            return Directory.GetCurrentDirectory();
        }
    }
}
