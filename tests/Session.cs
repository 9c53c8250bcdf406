using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A started program with its own persistent folder, driven by the host's commands.</summary>
    public sealed class Session : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        readonly World world;
        readonly Shell shell;
        public readonly string Persistent;

        /// <summary>A start; given the persistent folder of an earlier session, a restart of it.</summary>
        public Session(string scene = SceneBuilders.First, string persistent = null)
        {
            Persistent = persistent ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
            world = new World(Persistent);
            shell = new Shell(Output);
            world.Start(scene);
        }

        public Session Do(params string[] commands)
        {
            foreach (string c in commands) shell.Execute(c);
            return this;
        }

        public GameObject Find(string path) { return Shell.Find(path); }
        public bool Active(string path) { return Find(path).activeInHierarchy; }
        public string Label(string path) { return Find(path).GetComponent<UILabel>().text; }

        public void Dispose()
        {
            world.Dispose();
            if (Directory.Exists(Persistent)) Directory.Delete(Persistent, true);
        }
    }
}
