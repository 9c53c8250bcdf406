// The host's typed commands: each delivers input as a user would, then runs a frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Each Execute call parses one line, applies it to the current scene, and then runs one Player
    /// frame. Exceptions from a command are caught and printed as "error: message", and the frame
    /// still runs.
    /// </summary>
    public class Shell
    {
        readonly TextWriter output;
        public Shell(TextWriter output) { this.output = output; }

        /// <summary>The scene object at a '/' path, inactive ones included.</summary>
        public static GameObject Find(string path)
        {
            // The first path segment picks a root object by name, and Transform.Find resolves the
            // rest. Since several roots can share a name, each one is tried until one contains the
            // path. For example, "UI Root/MainRoot/Left" finds root "UI Root" and then looks up
            // "MainRoot/Left".
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Player.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
            {
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// The invariant culture means "0.5" parses the same whatever the machine's locale is.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public void Execute(string line)
        {
            // The line is split only at the first space, so the rest keeps its spaces, and
            // commands that need a path plus trailing arguments cut it apart from the end.
            string[] w = line.Trim().Split(new[] { ' ' }, 2);
            string cmd = w[0], rest = w.Length > 1 ? w[1] : "";
            try
            {
                switch (cmd)
                {
                    case "": return;
                    case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(rest); break;
                    case "click": UICamera.Click(Need(rest)); break;
                    case "type":
                        {
                            // If the whole rest names an object, its input is cleared. Otherwise
                            // the last word is the text and the part before it is the path. For
                            // example, "type Login/Panel/InputUser/InputAccount bob" sets the
                            // value "bob". The typed text therefore cannot contain a space.
                            GameObject whole = Find(rest);
                            int cut = rest.LastIndexOf(' ');
                            GameObject go = whole ?? Need(rest.Substring(0, Math.Max(cut, 0)));
                            go.GetComponent<UIInput>().value = whole != null ? "" : rest.Substring(cut + 1);
                            break;
                        }
                    case "popup":
                        {
                            int cut = rest.LastIndexOf(' ');
                            UIPopupList list = Need(rest.Substring(0, cut)).GetComponent<UIPopupList>();
                            string v = rest.Substring(cut + 1);
                            // An item is picked by its text without spaces ("   打 开" as 打开).
                            list.value = list.items.FirstOrDefault(i => i.Replace(" ", "") == v) ?? v;
                            break;
                        }
                    // Takes two screen coordinates, X then Y.
                    case "mouse": { string[] a = rest.Split(' '); Input.MoveMouse(F(a[0]), F(a[1])); break; }
                    // With no argument, mouse button 0 is used.
                    case "press": Input.Press(rest == "" ? 0 : int.Parse(rest)); break;
                    case "release": Input.Release(rest == "" ? 0 : int.Parse(rest)); break;
                    case "drag":
                        {
                            // The press is held at the start for one frame, then the mouse moves
                            // in five equal steps with a frame each. For example, "drag 0 0 100
                            // 50" moves through (20,10), (40,20) and so on up to (100,50). The
                            // frame after the switch then handles the release.
                            float[] a = rest.Split(' ').Select(F).ToArray();
                            Input.MoveMouse(a[0], a[1]);
                            Input.Press(0);
                            Player.Frame();
                            for (int i = 1; i <= 5; i++)
                            {
                                Input.MoveMouse(a[0] + (a[2] - a[0]) * i / 5f, a[1] + (a[3] - a[1]) * i / 5f);
                                Player.Frame();
                            }
                            Input.Release(0);
                            break;
                        }
                    case "drop":
                        {
                            // The mouse goes to the object's screen point, then drags from there to X Y, as a user's would.
                            string[] a = rest.Split(' ');
                            // The object path may contain spaces, so only the last two words are
                            // the target X and Y.
                            Vector3 from = UICamera.ScreenPointOf(Need(string.Join(" ", a.Take(a.Length - 2))));
                            string at = string.Format(CultureInfo.InvariantCulture, "{0} {1}", from.x, from.y);
                            Execute("mouse " + at);
                            Execute("drag " + at + " " + a[a.Length - 2] + " " + a[a.Length - 1]);
                            // Returns without the trailing frame because the nested Execute calls
                            // have already run their own frames.
                            return;
                        }
                    case "wheel": Input.Scroll(F(rest)); break;
                    case "key":
                        {
                            string[] a = rest.Split(' ');
                            // The key is held down unless the second word is "up".
                            Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0]), a.Length < 2 || a[1] != "up");
                            break;
                        }
                    case "network": Player.NetworkOn = rest == "on"; break;
                    // Runs n-1 frames here because the frame after the switch makes n in total.
                    // "frames 1" runs just that one.
                    case "frames": for (int i = int.Parse(rest); i > 1; i--) Player.Frame(); break;
                    // Runs frames until game time reaches the target. The 1e-4 slack absorbs float
                    // rounding, and the early return adds no extra frame.
                    case "wait": for (float end = Time.time + F(rest); Time.time < end - 1e-4f;) Player.Frame(); return;
                    case "register":
                        {
                            // An empty argument registers the key that CreateKey produces. The
                            // line printed reports whether the code was accepted and the resulting
                            // state.
                            string code = rest == "" ? CreateKey.Instance.GetKey() : rest;
                            bool valid = RegisterProgram.Instance.SetRegister(code);
                            output.WriteLine("register " + (valid ? "valid" : "refused") + ", state " + RegisterProgram.Instance.GetRegister());
                            break;
                        }
                    // Only writes the hierarchy and runs no frame, so the scene is left as it was.
                    case "show": output.Write(Show(rest)); return;
                    case "open": UnityEngine.Object.Instantiate(Resources.Load<GameObject>(rest)); break;
                    default: output.WriteLine("unknown command: " + cmd); return;
                }
            }
            catch (Exception e) { output.WriteLine("error: " + e.Message); }
            // This frame also runs after a caught error, but not after the early returns above.
            Player.Frame();
        }

        static GameObject Need(string path)
        {
            GameObject go = Find(path);
            // The ArgumentException reaches Execute's catch and is printed as "error: no object
            // path".
            if (go == null) throw new ArgumentException("no object " + path);
            return go;
        }

        /// <summary>The hierarchy under a path (every root when empty), with what a user would see.</summary>
        public static string Show(string path)
        {
            var sb = new StringBuilder();
            if (path == "") foreach (GameObject go in Player.SceneObjects().Where(g => g.transform.parent == null)) Show(go.transform, 0, sb);
            else Show(Need(path).transform, 0, sb);
            return sb.ToString();
        }

        /// <summary>
        /// Children are indented two spaces per level. The position is printed in world space, and
        /// only when the local position is not zero.
        /// </summary>
        static void Show(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            if (!go.activeSelf) sb.Append(" (inactive)");
            UILabel label = go.GetComponent<UILabel>();
            if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
            UIInput input = go.GetComponent<UIInput>();
            if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
            if (t.localPosition != Vector3.zero) sb.Append(" pos=").Append(t.position);
            MeshFilter mf = go.GetComponent<MeshFilter>();
            // The mesh is shown by its vertex count, for example "mesh=24v".
            if (mf != null && mf.sharedMesh != null) sb.Append(" mesh=").Append(mf.sharedMesh.vertices.Length).Append("v");
            sb.AppendLine();
            foreach (Transform child in t) Show(child, depth + 1, sb);
        }
    }
}
