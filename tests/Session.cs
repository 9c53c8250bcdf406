using System;
using System.Globalization;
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

        public const string Menu = "UI Root/DrawWallScene(Clone)/DrawMenu/";
        public const string Window = Menu + "Left/InputParameterWindow(Clone)/";
        public const string Roam = "click UI Root/MainRoot/UI/Right/LookTypeSwitch/Roam";
        /// <summary>The top bar's draw-wall button: the draw scene opens.</summary>
        public static readonly string[] OpenDraw = { "click UI Root/MainRoot/Top/AnchorTop/DrawWall", "frames 2" };
        /// <summary>A 4000 x 3000 mm room drawn by parameters and completed: the room built, seen in 2D.</summary>
        public static readonly string[] DrawByParameters = { "click " + Menu + "Left/DrawByParameter", "type " + Window + "LegthText 4000",
            "type " + Window + "widthText 3000", "click " + Window + "SureButton", "click " + Menu + "Right/Complete", "frames 2" };

        /// <summary>MainSence after a first start that accepts the update.</summary>
        public static Session Updated()
        {
            return new Session("CheckUpdates").Do("wait 2", "click UpdateTip(Clone)/Yes", "wait 3");
        }

        /// <summary>The 4000 x 3000 mm room built, seen in 2D, or in Roam with the left panel shown again.</summary>
        public static Session Built(bool roam = false)
        {
            Session s = Updated().Do(OpenDraw).Do(DrawByParameters);
            return roam ? s.Do(Roam, "wait 1", "click UI Root/MainRoot/ShowButton(Clone)/Button", "wait 1") : s;
        }

        /// <summary>Picks a type tab and drags its product at index into the room, onto a world point (or a screen point).</summary>
        public static string[] Drop(string type, int index, Vector3 point, bool screen = false)
        {
            Vector3 p = screen ? point : Camera.main.WorldToScreenPoint(point);
            return new[] { "click UI Root/MainRoot/Left/ProduceType/Grid/" + type, "frames 2",
                string.Format(CultureInfo.InvariantCulture, "drop UI Root/MainRoot/Left/SeriousAndProduce/Produce/Grid/Item{0} {1} {2}", index, p.x, p.y), "frames 2" };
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
