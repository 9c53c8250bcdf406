/*
 * Drives MainSence's top bar and its popups through Session commands, checking labels, active
 * flags, files and host state such as Player.QuitRequested and Screen.fullScreen. Main is the base
 * of most sessions: it starts at CheckUpdates and clears the scheme name, save state, scheme list
 * and room. It also gives the session its own data folder of symbolic links and accepts the
 * update. Room adds the 4000 x 3000 mm room, and SaveAs returns the command sequence for the file
 * menu's save as, which SchemeTests also uses. Several tests change statics that outlive a session
 * (saveState, ConfigData's jsonData, Player.DataPath), and Session's assembly attribute keeps the
 * tests from running in parallel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CS.Data.Left;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The top bar, exit, save reminder, screenshot, messages and the book catalogue (jobs F4-F10).</summary>
    public class TopBarTests
    {
        public const string Bar = "UI Root/MainRoot/Top/AnchorTop/";
        const string Remind = "UI Root/MainRoot/Top/SaveRemind/RemindLabel", Lasting = "UI Root/warningMessage/LastingRemind";
        const string Close = "UI Root/AnchorClose/";
        const string Shelf = "Book Root/BookMain/Bookshelf/Scroll View/Grid/";
        const string Book = "Book Root/BookMain/Book/";

        /// <summary>
        /// MainSence after the update, as a user reaches it, with nothing saved or changed yet. Schemes
        /// and the log are written under the data path, so the session gets its own: links to the
        /// checkout's Assets, with Resources and StreamingAssets folders of its own.
        /// </summary>
        public static Session Main()
        {
            // The session starts at CheckUpdates, and the statics below are reset before the
            // update is accepted, so the main scene loads from them.
            var s = new Session("CheckUpdates");
            // fileName and saveState are statics that outlive sessions; clearing them makes the
            // program see an unnamed, unchanged scheme.
            ModelDataReadAndWrite.Instance.fileName = string.Empty;
            SelectModeDataDictionary.Instance.saveState = false;
            // The copy sits in the persistent folder, so Dispose deletes it with the session.
            string data = Path.Combine(s.Persistent, "Assets");
            string[] own = { "Resources", "StreamingAssets" };
            // Each top-level folder is linked whole, except Resources and StreamingAssets, whose
            // entries are linked one by one so files written into them stay in the session.
            // Top-level files of the data path are not linked.
            foreach (string dir in Directory.GetDirectories(Player.DataPath))
                foreach (string e in own.Contains(Path.GetFileName(dir)) ? Directory.GetFileSystemEntries(dir) : new[] { dir })
                {
                    string link = Path.Combine(data, Path.GetRelativePath(Player.DataPath, e));
                    // Creates the parent folder, such as Assets/Resources in the copy, before the
                    // link goes in.
                    Directory.CreateDirectory(Path.GetDirectoryName(link));
                    // Model and Log.txt are left out, so the schemes and the log written later are
                    // new files of this session, not writes into the checkout.
                    if (Path.GetFileName(e) != "Model" && Path.GetFileName(e) != "Log.txt") File.CreateSymbolicLink(link, e);
                }
            // Repointed only after every link is made from the old path; it stays repointed after
            // the session ends.
            Player.DataPath = data;
            // A fresh start of the program's own records: no scheme, no room, no change.
            Directory.CreateDirectory(Path.Combine(data, "Resources", "Model"));
            // ToList takes a copy, so DeleteScenario can change the list being emptied.
            foreach (ScenarioObject listed in RecordScenarioList.Instance.ScenarioObjectList.ToList()) RecordScenarioList.Instance.DeleteScenario(listed);
            CS.Data.SpaceData.SpaceData.Instance.Reset();
            // The same steps as Session.Updated: two seconds for the tip, accept, then three
            // seconds to load.
            return s.Do("wait 2", "click UpdateTip(Clone)/Yes", "wait 3");
        }

        /// <summary>The file menu's save as, under the given name.</summary>
        public static string[] SaveAs(string name)
        {
            // The Input type comes after the popup, so the name lands in the box the popup opened.
            return new[] { "popup " + Bar + "File 另存为", "type UI Root/SaveScheme/Input " + name, "click UI Root/SaveScheme/Button_affirm" };
        }

        [Fact]
        public void F4_ExitQuitsWhenSaved_WithChangesAsksFirst()
        {
            // Nothing changed (as at a fresh start): the program quits at once and the host reads no further command.
            SelectModeDataDictionary.Instance.saveState = false;
            // This part runs the host's own Main with scripted console input and captured output
            // rather than a Session.
            var output = new StringWriter();
            TextWriter console = Console.Out;
            string persistent = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
            // The show line follows the exit click, so output naming MainRoot would mean a command
            // was read after the quit.
            Console.SetIn(new StringReader("wait 2\nclick UpdateTip(Clone)/Yes\nwait 3\nclick " + Bar + "ExitButton\nshow\n"));
            Console.SetOut(output);
            try
            {
                // Main reads the lines from the replaced Console.In.
                Host.Program.Main(new[] { "--scene", "CheckUpdates", "--persistent", persistent });
            }
            finally
            {
                // The console is restored and the folder removed even if Main throws.
                Console.SetOut(console);
                Directory.Delete(persistent, true);
            }
            Assert.Contains("关闭了", output.ToString());
            Assert.DoesNotContain("MainRoot", output.ToString());
            // A dropped product is an unsaved change.
            using (Session s = Room().Do(Session.Drop("product", 0, new Vector3(-1f, -1.4f, 0f))))
            {
                s.Do("click " + Bar + "ExitButton");
                // With no scheme name the question asks about the unsaved project.
                Assert.Equal("当前项目未保存，是否需要退出", s.Label(Close + "LabelDescribe"));
                // Cancel closes the question and the program stays.
                s.Do("click " + Close + "ButtonCancel");
                Assert.False(s.Active(Close));
                s.Do("click " + Bar + "ExitButton", "click " + Close + "ButtonNo");
                // No closes the question without a quit being requested.
                Assert.False(s.Active(Close) || Player.QuitRequested);
                s.Do(SaveAs("plan")).Do(Session.Drop("product", 1, new Vector3(1f, -1.4f, 0.5f))).Do("click " + Bar + "ExitButton");
                // After save as plan and another drop, the question names plan.
                Assert.Equal("是否在关闭之前存储对\"plan\"的更改", s.Label(Close + "LabelDescribe"));
                // The question is on the UI layer, where the UI camera shows it to a mouse click.
                Vector3 yes = s.Find("UI Root/Camera").GetComponent<Camera>().WorldToScreenPoint(s.Find(Close + "ButtonYes").transform.position);
                // A real press and release at the button's screen point reach it through the UI
                // camera, rather than through the click command.
                s.Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", yes.x, yes.y), "press", "release");
                // Yes saves the new P002 into plan before the quit is requested.
                Assert.Contains("P002", File.ReadAllText(Path.Combine(Player.DataPath, "Resources", "Model", "plan.xml")));
                Assert.True(Player.QuitRequested);
            }
        }

        [Fact]
        public void F5_UnsavedForTheRemindTimeShowsTheReminder()
        {
            // The settings as the program reads them from the checkout, with time.remind made 60 s.
            Player.DataPath = Path.Combine(Host.World.Root, "Assets");
            // The old value is kept for the finally block, so later tests see the setting
            // unchanged.
            int remind = ConfigData.instance.GetInt("time", "remind");
            JsonData config = (JsonData)typeof(ConfigData).GetField("jsonData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Changed in the loaded JSON, with no file written, before Main starts the program.
            config["time"]["remind"] = 60;
            try
            {
                using (Session s = Main())
                {
                    // The reminder counts from the save: at 50 s of 60 nothing shows.
                    s.Do(SaveAs("plan")).Do("wait 50");
                    Assert.Equal("", s.Label(Remind));
                    s.Do("wait 11");
                    // At 61 s the 60-second remind time has passed and the label speaks of one
                    // minute.
                    Assert.Equal("您已经超过1分钟未保存了", s.Label(Remind));
                    Assert.Equal(660f, s.Find(Remind).transform.parent.localPosition.y);
                }
            }
            finally
            {
                config["time"]["remind"] = remind;
            }
        }

        [Fact]
        public void F6_ScreenshotHidesTheUiAndWritesAScreenSizedPng()
        {
            // The folder may already exist, so the files there before the shot are kept aside, and
            // only a folder this test made is removed.
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\MUDA截图文件夹/";
            string[] before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            using (Session s = Main())
            {
                // The camera button hides MainRoot and brings up the screenshot buttons.
                s.Do("click " + Bar + "CameraButton");
                Assert.False(s.Active("UI Root/MainRoot"));
                s.Do("click UI Root/ScreenButton(Clone)/TakeButton");
                // The take button is hidden while the shot is taken and comes back after.
                Assert.False(s.Active("UI Root/ScreenButton(Clone)/TakeButton"));
                // 0.6 s lets the file be written; Single then needs exactly one new file.
                s.Do("wait 0.6");
                string shot = Directory.GetFiles(folder).Except(before).Single();
                byte[] png = File.ReadAllBytes(shot);
                File.Delete(shot);
                if (before.Length == 0) Directory.Delete(folder);
                // In a PNG the IHDR width and height are big-endian at bytes 16-19 and 20-23. The
                // low two bytes suffice for these sizes, as 1920 is 0x0780 in bytes 18 and 19.
                Assert.Equal(new[] { 1920, 1080 }, new[] { png[19] | png[18] << 8, png[23] | png[22] << 8 });
                Assert.Equal("图片已保存到:桌面->MUDA截图文件夹", s.Label("UI Root/warningMessage/Remind/RemindLabel"));
                Assert.True(s.Active("UI Root/ScreenButton(Clone)/TakeButton"));
                // Cancel restores MainRoot and removes the screenshot buttons.
                s.Do("click UI Root/ScreenButton(Clone)/CancelButton");
                Assert.True(s.Active("UI Root/MainRoot"));
                Assert.False(s.Active("UI Root/ScreenButton(Clone)"));
            }
        }

        [Fact]
        public void F7_MessagesShowAndHideTheirLabels()
        {
            using (Session s = Main())
            {
                // MessageTool is called directly, and the label shows at once.
                MessageTool.Prompted("已保存");
                Assert.Equal("已保存", s.Label("UI Root/warningMessage/Remind/RemindLabel"));
                Assert.True(s.Active("UI Root/warningMessage/Remind"));
                // 2.1 s later the prompt has hidden itself.
                s.Do("wait 2.1");
                Assert.False(s.Active("UI Root/warningMessage/Remind"));
                MessageTool.Begin();
                MessageTool.LastingRemind("正在加载");
                Assert.True(s.Active(Lasting) && s.Label(Lasting + "/LastingLabel") == "正在加载");
                // End hides the lasting remind after 0.5 s: it is still shown at 0.4 and gone at
                // 0.6.
                MessageTool.End(0.5f);
                s.Do("wait 0.4");
                Assert.True(s.Active(Lasting));
                s.Do("wait 0.2");
                Assert.False(s.Active(Lasting));
            }
        }

        /// <summary>Main with the 4000 x 3000 mm room built, seen in 2D.</summary>
        public static Session Room() { return Main().Do(Session.OpenDraw).Do(Session.DrawByParameters); }

        /// <summary>
        /// Invariant formatting keeps a dot as the decimal sign whatever the machine's culture, as
        /// Drop does.
        /// </summary>
        static string Mouse(Vector3 p) { return FormattableString.Invariant($"mouse {p.x} {p.y}"); }

        [Fact]
        public void F8_MeasuringAlongAFourMetreWallGives4000()
        {
            using (Session s = Room())
            {
                // The back wall runs from x = -2 to 2 at z = 1.5: its ends on the screen, 1 m inward.
                Vector3 a = Camera.main.WorldToScreenPoint(new Vector3(-2f, 0f, 1f)), b = Camera.main.WorldToScreenPoint(new Vector3(2f, 0f, 1f));
                s.Do("click " + Bar + "RangingButton");
                Assert.True(s.Active(Bar + "RangingButton/RangingButtonSprite"));
                // Press and release at a sets the first point, the mouse passes the midpoint, and
                // the second click lands 3 px above b; the length is still read as 4000 mm.
                s.Do(Mouse(a), "press", "release", Mouse((a + b) / 2), Mouse(b + new Vector3(0f, 3f, 0f)), "press", "release");
                Assert.Equal("4000", s.Label("UI Root/MainRoot/Ranging1"));
            }
        }

        [Fact]
        public void ScrollingWhileMeasuringDropsTheMeasurement_TheNextClickStartsAnew()
        {
            using (Session s = Room())
            {
                // The wheel between the two clicks drops the first point, so the second click
                // yields no length.
                s.Do("click " + Bar + "RangingButton", "mouse 720 400", "press", "release", "mouse 900 400", "wheel 0.5", "mouse 1200 403", "press", "release");
                Assert.Equal("", s.Label("UI Root/MainRoot/Ranging1"));
            }
        }

        [Fact]
        public void F9_BookCatalogueShelfPagesAndBack()
        {
            using (Session s = Room())
            {
                // The catalogue hides MainRoot; two frames let the shelf be built, with its two
                // books in this order.
                s.Do("click " + Bar + "Atlas", "frames 2");
                Assert.False(s.Active("UI Root/MainRoot"));
                Assert.Equal(new[] { "catalog", "lookbook" }, s.Find(Shelf).GetComponentsInChildren<UITexture>().Select(t => t.name));
                s.Do("click " + Shelf + "catalog");
                // The page label reads current over total.
                Assert.Equal("1/2", s.Label(Book + "Texture/Label"));
                // Prev is hidden on the first page.
                Assert.False(s.Active(Book + "Prev"));
                s.Do("click " + Book + "Next");
                Assert.Equal("2/2", s.Label(Book + "Texture/Label"));
                s.Do("click " + Book + "Prev");
                Assert.Equal("1/2", s.Label(Book + "Texture/Label"));
                // A swipe to the left turns to the next page, and leaves the room's camera where it is.
                Vector3 eye = Camera.main.transform.position;
                // A 160 px drag to the left with the mouse held.
                s.Do("mouse 960 540", "press", "mouse 900 540", "mouse 800 540", "release", "frames 2");
                Assert.Equal("2/2", s.Label(Book + "Texture/Label"));
                Assert.Equal(eye, Camera.main.transform.position);
                s.Do("click " + Book + "TopBanner/Back");
                // Back returns to the shelf.
                Assert.True(s.Active(Shelf + "lookbook"));
                s.Do("click Book Root/BookMain/BackMain", "frames 2");
                // BackMain removes Book Root, so Find returns null, and MainRoot is shown again.
                Assert.Null(s.Find("Book Root"));
                Assert.True(s.Active("UI Root/MainRoot"));
            }
        }

        [Fact]
        public void ABookOpenedAfterAnotherStartsAtItsFirstPage()
        {
            using (Session s = Main())
            {
                // Opened from the OperatorSchema button; the catalogue is left on page 2 before
                // the lookbook is picked.
                s.Do("click UI Root/MainRoot/UI/OperatorSchema/Atlas", "frames 2", "click " + Shelf + "catalog", "click " + Book + "Next",
                    "click " + Book + "TopBanner/Back", "click " + Shelf + "lookbook");
                // The page index is not carried from one book to the next.
                Assert.Equal("1/2", s.Label(Book + "Texture/Label"));
            }
        }

        [Fact]
        public void F10_FullScreenHelpSearchAndTheScreenHelpers()
        {
            using (Session s = Main())
            {
                Assert.Equal(1.78f, Camera.main.aspect);
                Assert.False(Screen.fullScreen);
                s.Do("click " + Bar + "FullScreenButton");
                // The button's sprite marks full screen while it lasts.
                Assert.True(Screen.fullScreen && s.Active(Bar + "FullScreenButton/Sprite"));
                s.Do("click " + Bar + "FullScreenButton");
                Assert.False(Screen.fullScreen || s.Active(Bar + "FullScreenButton/Sprite"));
                // Two frames let the help panel be instantiated the first time.
                s.Do("click " + Bar + "HelpButton", "frames 2");
                Assert.StartsWith("使用帮助", s.Label("UI Root/MainRoot/HelpTextBG(Clone)/Label"));
                s.Do("click UI Root/MainRoot/HelpTextBG(Clone)/Close");
                Assert.False(s.Active("UI Root/MainRoot/HelpTextBG(Clone)"));
                // A second click shows the same panel again with no frames waited, since Close
                // left it inactive rather than removed.
                s.Do("click " + Bar + "HelpButton");
                Assert.True(s.Active("UI Root/MainRoot/HelpTextBG(Clone)"));
                s.Do("type " + Bar + "SearchInput 沙发", "click " + Bar + "SearchButton");
                // The search writes the typed text to the log, read back as the last line of
                // Debug.Lines.
                Assert.Equal("沙发", Debug.Lines.Last());
                var webcam = (WebCamTexture)s.Find("WebCam").GetComponent<Renderer>().material.mainTexture;
                // The webcam texture is requested at 400 x 300 and not started.
                Assert.True(webcam.requestedWidth == 400 && webcam.requestedHeight == 300 && !webcam.isPlaying);
                // Frames over more than the FPS interval of real time give a rate.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (clock.ElapsedMilliseconds < 600) s.Do("frames 1");
                // The private fps field is read by reflection from ShowFPS on Screen.
                Assert.True((float)typeof(ShowFPS).GetField("fps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.Find("Screen").GetComponent<ShowFPS>()) > 0f);
            }
        }

        [Fact]
        public void F10_RoamHidesTheLeftPanelAndItsShowButtonBringsItBack_TheMinimapLogs()
        {
            const string view = "UI Root/MainRoot/UI/Right/LookTypeSwitch/";
            using (Session s = Room())
            {
                // The first hide only makes the panel's tween; the second hides it.
                s.Do("click " + view + "Roam", "click " + view + "2D", "click " + view + "Roam", "wait 0.6");
                Assert.True(s.Active("UI Root/MainRoot/Left") && s.Active("UI Root/MainRoot/ShowButton(Clone)"));
                // 0.2 s later the second hide has taken the left panel away.
                s.Do("wait 0.2");
                Assert.False(s.Active("UI Root/MainRoot/Left"));
                // The show button brings the panel back and hides itself.
                s.Do("click UI Root/MainRoot/ShowButton(Clone)/Button");
                Assert.True(s.Active("UI Root/MainRoot/Left"));
                Assert.False(s.Active("UI Root/MainRoot/ShowButton(Clone)"));
                s.Do("open Jy/MinMapCamera");
                // Main leaves Log.txt unlinked, so the trimmed log holds only the minimap's line.
                Assert.Equal("开始查找", File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Log.txt")).Trim());
            }
        }
    }
}
