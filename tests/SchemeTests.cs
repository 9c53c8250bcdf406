/*
 * Drives the file menu's save, save as, open and delete through Session commands. It then reads
 * the scheme XML files, the MyScenarioList file beside them and the rows of the LoadScheme grid.
 * Furnished builds on TopBarTests.Room, which starts from TopBarTests.Main, so schemes land in the
 * session's own Resources/Model folder under Player.DataPath and begin empty. A wait of 1.1 s
 * after a save lets the save box close by itself before the next menu command. The scene is read
 * back through SpaceData.Instance, the ItemData objects and the Floor renderer.
 */
using System.IO;
using System.Linq;
using CS.Data;
using CS.Data.SpaceData;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Saving, opening and deleting schemes through the file menu (jobs F1-F3).</summary>
    public class SchemeTests
    {
        /// <summary>
        /// The item text follows the space, as in File_ + item.
        /// </summary>
        const string File_ = TopBarTests.Bar + "File ";
        const string Box = "UI Root/SaveScheme/";
        const string Rows = "UI Root/LoadScheme/Scroll View/Grid";

        /// <summary>
        /// Also used for the list file MyScenarioList, which sits with the schemes.
        /// </summary>
        static string Scheme(string name) { return Path.Combine(Player.DataPath, "Resources", "Model", name + ".xml"); }
        /// <summary>
        /// Label texts come in hierarchy order; with nothing saved the grid holds one placeholder
        /// row.
        /// </summary>
        static string[] Listed(Session s) { return s.Find(Rows).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }
        /// <summary>
        /// Single throws unless exactly one P001 product is in the scene.
        /// </summary>
        static Vector3 DeskAt() { return Object.FindObjectsOfType<ItemData>().Single(d => d.data.productID == "P001").transform.position; }

        /// <summary>The 4 x 3 m room with a desk and an oak floor.</summary>
        static Session Furnished()
        {
            // Drop turns the world point into a screen point with the camera as it stands when
            // Drop is called, here the 2D view Room leaves. Product 0 is the P001 desk and
            // environment 1 the floor02 texture checked below.
            return TopBarTests.Room().Do(Session.Drop("product", 0, new Vector3(-1f, -1.4f, 0f))).Do(Session.Drop("environment", 1, new Vector3(1f, -1.4f, -1f)));
        }

        [Fact]
        public void F1_SaveAsksForANewNameAndWritesTheScheme_SaveAsRefusesATakenOne()
        {
            using (Session s = Furnished())
            {
                // The camera's place is recorded by a right-button pan in Roam.
                s.Do(Session.Roam, "mouse 700 500", "press 1", "mouse 740 500", "release 1",
                    "wait 1", "click UI Root/MainRoot/ShowButton(Clone)/Button", "wait 1");
                // With no scheme name yet, saving opens the naming box, and confirming it empty is
                // refused.
                s.Do("popup " + File_ + "保存", "click " + Box + "Button_affirm");
                Assert.Equal("方案名不能为空", s.Label(Box + "Prompt"));
                s.Do("type " + Box + "Input plan", "click " + Box + "Button_affirm");
                Assert.Equal("保存成功", s.Label(Box + "Prompt"));
                string xml = File.ReadAllText(Scheme("plan"));
                // Splitting on the tag gives one piece more than its count, so this asks for five
                // point tags, four of them the room's corners.
                Assert.Equal(4, xml.Split("<point ").Length - 2);
                Assert.Contains("<texture parent=\"Floor\" textureName=\"floor02\" productID=\"E002\" />", xml);
                Assert.Contains("productID=\"P001\" produceType=\"product\"", xml);
                // The camera element carries the pose set by the pan above.
                Assert.Contains("<Camera>", xml);
                Assert.Contains("name=\"plan\"", File.ReadAllText(Scheme("MyScenarioList")));
                s.Do("wait 1.1");
                // 1.1 s after a successful save the box has closed by itself.
                Assert.False(s.Active(Box));
                // other is saved first, so the second save as names a scheme already on disk.
                s.Do(TopBarTests.SaveAs("other")).Do("wait 1.1").Do(TopBarTests.SaveAs("plan"));
                Assert.Equal("保存失败，该名称已存在", s.Label(Box + "Prompt"));
                // A refused name leaves "other" the current scheme, and a repeated 保存 saves again.
                s.Do("click " + Box + "bgCollider").Do(Session.Drop("product", 1, new Vector3(1f, -1.4f, 0.5f))).Do("popup " + File_ + "保存");
                // That save wrote to other, not plan.
                Assert.DoesNotContain("productID=\"P002\"", File.ReadAllText(Scheme("plan")));
                s.Do(Session.Drop("product", 1, new Vector3(0f, -1.4f, -0.5f))).Do("popup " + File_ + "保存");
                // Three pieces means two P002 entries: each save writes every product in the room,
                // not just those added since.
                Assert.Equal(3, File.ReadAllText(Scheme("other")).Split("productID=\"P002\"").Length);
            }
        }

        [Fact]
        public void F1_ASaveThatFailsKeepsTheSchemeItWouldOverwrite()
        {
            using (Session s = Furnished())
            {
                // A saved plan exists first, so the failing save has something to overwrite.
                s.Do(TopBarTests.SaveAs("plan")).Do("wait 1.1");
                string saved = File.ReadAllText(Scheme("plan"));
                // A product of a type the program does not know cannot be written.
                SpaceData.Instance.modelInRoom.Values.Single().produceType = "chair";
                s.Do("popup " + File_ + "保存");
                // The failed write leaves the earlier file unchanged.
                Assert.Equal(saved, File.ReadAllText(Scheme("plan")));
            }
        }

        [Fact]
        public void ABoxClosedWithinASecondOfASaveSavesAgain()
        {
            using (Session s = TopBarTests.Main())
            {
                // The box is closed before its one-second close, and the next save as still
                // succeeds and writes its file.
                s.Do(TopBarTests.SaveAs("plan")).Do("click " + Box + "bgCollider").Do(TopBarTests.SaveAs("other"));
                Assert.Equal("保存成功", s.Label(Box + "Prompt"));
                Assert.True(File.Exists(Scheme("other")));
            }
        }

        [Fact]
        public void F2_OpenListsTheSchemes_ARowBringsBackTheRoomItsProductsAndTextures()
        {
            using (Session s = Furnished())
            {
                s.Do("popup " + File_ + "打开");
                // With nothing saved the list holds only the placeholder row.
                Assert.Equal(new[] { "暂时没有保存项目" }, Listed(s));
                // The placeholder row opens nothing and names nothing: 保存 still asks for a name.
                s.Do("click " + Rows + "/LoadButton/Button", "click UI Root/LoadScheme/BGCollider", "popup " + File_ + "保存");
                // The box opening shows no scheme name was taken from the placeholder.
                Assert.True(s.Active(Box));
                // A right-button drag in Roam moves the camera, so the restored pose can be told
                // apart from the default.
                s.Do("click " + Box + "bgCollider", Session.Roam, "mouse 700 500", "press 1", "mouse 700 540", "release 1");
                Vector3 pose = Camera.main.transform.position;
                s.Do(TopBarTests.SaveAs("plan")).Do("wait 1.1");
                // ToArray copies the corners, so redrawing the room below cannot change the saved
                // copy.
                Vector3[] saved = SpaceData.Instance.Point3.ToArray();
                Vector3 desk = DeskAt();
                const string menu = "UI Root/DrawWallScene(Clone)/DrawMenu/", window = menu + "Left/InputParameterWindow(Clone)/";
                // Redrawing with a 6000 mm length replaces the room, removes every product and
                // changes the corners.
                s.Do("click " + TopBarTests.Bar + "DrawWall", "click " + menu + "Left/DrawByParameter", "type " + window + "LegthText 6000",
                    "click " + window + "SureButton", "click " + menu + "Right/Complete", "frames 2");
                Assert.NotEqual(saved, SpaceData.Instance.Point3);
                Assert.Empty(Object.FindObjectsOfType<ItemData>());
                s.Do("popup " + File_ + "打开");
                Assert.Equal(new[] { "plan" }, Listed(s));
                // Three frames let the scheme rebuild the room, products and textures.
                s.Do("click " + Rows + "/LoadButton/Button", "frames 3");
                Assert.Equal(saved, SpaceData.Instance.Point3);
                // The floor's width is compared to three decimal places.
                Assert.Equal(3.76f, s.Find("Room/Floor").GetComponent<Renderer>().bounds.size.x, 3);
                Assert.Equal(desk, DeskAt());
                Assert.Equal("floor02", s.Find("Room/Floor").GetComponent<Renderer>().material.mainTexture.name);
                // Loading closes the list.
                Assert.False(s.Active("UI Root/LoadScheme"));
                s.Do(Session.Roam);
                // The camera pose saved in the scheme is applied when Roam is entered.
                Assert.Equal(pose, Camera.main.transform.position);
            }
        }

        [Fact]
        public void F3_DeleteRemovesTheFileTheRowAndTheListEntry()
        {
            using (Session s = TopBarTests.Main())
            {
                s.Do(TopBarTests.SaveAs("plan")).Do("wait 1.1", "popup " + File_ + "打开");
                Assert.Equal(new[] { "plan" }, Listed(s));
                // Button2 on the row deletes the scheme; one frame is enough.
                s.Do("click " + Rows + "/LoadButton/Button2", "frames 1");
                Assert.False(File.Exists(Scheme("plan")));
                // The grid is emptied, with no placeholder until the list is opened again.
                Assert.Empty(Listed(s));
                s.Do("click UI Root/LoadScheme/BGCollider", "popup " + File_ + "另存为", "popup " + File_ + "打开");
                // Reopened after another menu command, the list shows the placeholder, so plan is
                // gone from MyScenarioList too.
                Assert.Equal(new[] { "暂时没有保存项目" }, Listed(s));
            }
        }
    }
}
