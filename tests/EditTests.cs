/*
 * Drives a built scene through Session's scripted input commands and checks transforms, UI fields,
 * labels and scene data after each editing action on placed items. The helpers turn world points
 * into screen pixels through Camera.main, so a command can aim the mouse at an item. Place drops a
 * catalogue product through Session.Drop, and Selected adds a click so the edit panel under Fun is
 * filled. Each test opens its own Session in a using block and builds every item it checks.
 * Several tests need an item selected by a click before they type into the panel or open the
 * right-click menu.
 */
using System.Globalization;
using System.Linq;
using CS.CreateSpace.Space;
using CS.Data;
using CS.Data.SpaceData;
using CS.Drag;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Editing placed items: select, move, rotate, resize, info, mirror, delete, copy, multi-select, ceiling, tiling, materials (jobs E1-E10).</summary>
    public class EditTests
    {
        /// <summary>
        /// Path prefix of the edit panel. The Scale, Rotate and Colour fields are found by
        /// appending their names to it.
        /// </summary>
        const string Fun = "UI Root/AnchorMenu/Panel/";
        const string RightMenu = "UI Root/AnchorCenter/UIRightMenu";
        /// <summary>
        /// A command string taken from Session and passed to Do like any other command.
        /// </summary>
        const string Roam = Session.Roam;
        /// <summary>
        /// Label whose text the tests compare with the refusal messages shown after a rejected
        /// action.
        /// </summary>
        const string Message = "UI Root/warningMessage/Remind/RemindLabel";


        /// <summary>
        /// Formats with the invariant culture so floats are always written with a dot. A comma
        /// separator would split "mouse 12,5 30" into the wrong words. For example, Cmd("mouse {0}
        /// {1}", 12.5f, 30f) gives "mouse 12.5 30".
        /// </summary>
        static string Cmd(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }
        /// <summary>
        /// Screen pixel of a world point. Commands use only its x and y.
        /// </summary>
        static Vector3 Px(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
        static string At(Vector3 world) { Vector3 p = Px(world); return Cmd("mouse {0} {1}", p.x, p.y); }
        static string Value(Session s, string path) { return s.Find(path).GetComponent<UIInput>().value; }
        static string Text(Session s, string path) { return s.Find(path).GetComponent<UILabel>().text; }
        /// <summary>
        /// Three decimals per axis, used only in Near's failure text.
        /// </summary>
        static string F(Vector3 v) { return Cmd("{0:F3},{1:F3},{2:F3}", v.x, v.y, v.z); }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // The tolerance is 0.002 world units, which is 2 mm at the scale these tests use: a
            // 1400 mm desk plus a 100 mm gap is 1.5 units.
            Assert.True((expected - actual).magnitude < 2e-3f, "expected " + F(expected) + ", got " + F(actual));
        }

        /// <summary>Drags the product of a type tab at index onto a world point (or a screen point); the placed item.</summary>
        static GameObject Place(Session s, string type, int index, Vector3 world, bool screen = false)
        {
            // The screen flag makes the drop point a pixel rather than a world point.
            s.Do(Session.Drop(type, index, world, screen));
            // Takes the last ItemData in the array as the item just dropped, so callers depend on
            // that ordering.
            return Object.FindObjectsOfType<ItemData>().Last().gameObject;
        }

        /// <summary>A click (or a double click) with the mouse on a world point.</summary>
        static void Click(Session s, Vector3 world, bool twice = false)
        {
            // Presses within 0.3 seconds of the last count on, so a click waits for the last one.
            s.Do("wait 0.3", At(world), "press", "release");
            // The second press follows at once, inside the 0.3 second window, so it counts as a
            // double click.
            if (twice) s.Do("press", "release");
        }

        /// <summary>Drags with the mouse from one world point to another.</summary>
        static void Drag(Session s, Vector3 from, Vector3 to)
        {
            Vector3 a = Px(from), b = Px(to);
            // The two frames let the drop's effects take hold before the caller asserts.
            s.Do(Cmd("drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y), "frames 2");
        }

        /// <summary>A product placed in the middle of the room and selected.</summary>
        static GameObject Selected(Session s, int index = 0)
        {
            // y -1.4 is the floor height used throughout. E6 expects a copy on the floor at -1.4
            // plus half its mesh height.
            GameObject item = Place(s, "product", index, new Vector3(0f, -1.4f, 0f));
            Click(s, item.transform.position);
            s.Do("wait 0.5");
            return item;
        }

        [Fact]
        public void E1_ClickSelects_DoubleClickOpensTheMenuAtTheMouse_EmptyFloorCancels()
        {
            // A fresh scene per test. Disposing the session ends it, so no item carries over.
            using (Session s = Session.Built())
            {
                GameObject desk = Selected(s);
                SelectObject select = Camera.main.GetComponent<SelectObject>();
                Assert.Equal(desk, select.Target);
                // Selection is shown by enabling the highlight on the item's BoxCube child.
                Assert.True(desk.transform.Find("BoxCube").GetComponent<HighlightableObject>().enabled);
                Assert.Equal(-1150f, s.Find(Fun).transform.localPosition.x, 2);
                // The Length field shows millimetres: 1400 for product 0, matching the length E5
                // reads from the info panel.
                Assert.Equal("1400", Value(s, Fun + "Scale/Length"));
                Assert.False(s.Active(RightMenu));
                // A double click opens the right menu. The next lines check that it sits exactly
                // under the mouse pixel, with z 0 on the UI camera.
                Click(s, desk.transform.position, true);
                Vector3 mouse = Px(desk.transform.position);
                Assert.True(s.Active(RightMenu));
                Assert.Equal(new Vector3(mouse.x, mouse.y, 0f), UICamera.mainCamera.WorldToScreenPoint(s.Find(RightMenu).transform.position));
                // A bare floor point away from the desk. Clicking it clears the target, the
                // highlight and the menu.
                Click(s, new Vector3(1.5f, -1.4f, 1f));
                Assert.Null(select.Target);
                Assert.False(desk.transform.Find("BoxCube").GetComponent<HighlightableObject>().enabled);
                Assert.False(s.Active(RightMenu));
            }
        }

        [Fact]
        public void E2_DraggedThroughAWallComesBackAgainstIt_ADecorationRestsOnTheDesk()
        {
            using (Session s = Session.Built())
            {
                // The vase is dropped before the desk, so Place's last-item lookup returns each
                // one in turn.
                GameObject vase = Place(s, "decoration", 2, new Vector3(-1f, -1.4f, -0.5f));
                GameObject desk = Selected(s);
                // The target x 2.5 lies beyond the right wall's inside face at 1.88.
                Drag(s, desk.transform.position, new Vector3(2.5f, desk.transform.position.y, 0f));
                // Its back against the inside face of the right wall (x 1.88), facing into the room.
                Near(new Vector3(1.88f - 0.35f, -1.025f, 0f), desk.transform.position);
                // Turned 270 degrees, the desk's 700 mm depth runs along x, so its centre sits
                // 0.35 in: 1.88 - 0.35 = 1.53. y -1.025 is the floor -1.4 plus half its 750 mm
                // height.
                Assert.Equal(270f, desk.transform.eulerAngles.y, 2);
                Click(s, vase.transform.position);
                // Dropping the selected vase on the desk makes the desk its parent. It then keeps
                // the desk's x, moves to z 0 and sits above the desk's centre.
                Drag(s, vase.transform.position, desk.transform.position);
                Assert.Equal(desk.transform, vase.transform.parent);
                Near(new Vector3(desk.transform.position.x, vase.transform.position.y, 0f), vase.transform.position);
                Assert.True(vase.transform.position.y > desk.transform.position.y);
            }
        }

        [Fact]
        public void E3_Angle450TurnsTo90_TheDialTurnsIn5DegreeSteps()
        {
            using (Session s = Session.Built())
            {
                GameObject desk = Selected(s);
                // 450 wraps by 360 to 90.
                s.Do("type " + Fun + "Rotate/InputAngle 450");
                Assert.Equal(90f, desk.transform.eulerAngles.y, 2);
                Vector3 c = UICamera.ScreenPointOf(s.Find(Fun + "Rotate/Vernier"));
                // The drag stays 50 px right of the dial's centre and rises 30 px, from (c.x+50,
                // c.y) to (c.x+50, c.y+30).
                s.Do(Cmd("drag {0} {1} {0} {2}", c.x + 50, c.y, c.y + 30), "frames 1");
                // The mouse swept 31 degrees about the dial's centre: five steps of 5.
                Assert.Equal(115f, desk.transform.eulerAngles.y, 2);
                Assert.Equal(115f, s.Find(Fun + "Rotate/Vernier").transform.eulerAngles.z, 2);
                Assert.Equal("115", Value(s, Fun + "Rotate/InputAngle"));
                // Picked again, the dial shows its angle once.
                Click(s, desk.transform.position);
                // Reselecting does not add the angle onto the dial a second time.
                Assert.Equal(115f, s.Find(Fun + "Rotate/Vernier").transform.eulerAngles.z, 2);
            }
        }

        [Fact]
        public void E4_Length600HalvesA1200Partition_TheOtherSizesFollowWhileProportional()
        {
            using (Session s = Session.Built())
            {
                // Product 3 is a partition whose length field reads 1200.
                GameObject partition = Selected(s, 3);
                Assert.Equal("1200", Value(s, Fun + "Scale/Length"));
                // With the proportional toggle at its default, 600 of 1200 scales every axis to
                // 0.5. The 2000 mm height reads 1000.
                s.Do("type " + Fun + "Scale/Length 600", "click " + Fun + "Scale/ButtonConfirm");
                Assert.Equal("1000", Value(s, Fun + "Scale/Height"));
                Near(new Vector3(0.5f, 0.5f, 0.5f), partition.transform.localScale);
                // Clicking the toggle stops proportional sizing, so 1200 restores only x to 1 and
                // the height stays 1000.
                s.Do("click " + Fun + "Scale/Toggle", "type " + Fun + "Scale/Length 1200", "click " + Fun + "Scale/ButtonConfirm");
                Assert.Equal("1000", Value(s, Fun + "Scale/Height"));
                Near(new Vector3(1f, 0.5f, 0.5f), partition.transform.localScale);
                // The centre is the floor plus half the new 1000 mm height, so the partition still
                // stands on the floor.
                Assert.Equal(-1.4f + 0.5f, partition.transform.position.y, 3);
                // A resized door's wall is cut again with its new box.
                GameObject door = Place(s, "window", 0, new Vector3(0.5f, 0f, 1.38f));
                Click(s, door.transform.position);
                // Only cuts added after this count are searched. One of them must be made with the
                // door's BoxCube.
                int cuts = BooleanRT.Cuts.Count;
                s.Do("type " + Fun + "Scale/Length 1200", "click " + Fun + "Scale/ButtonConfirm");
                Assert.Contains(BooleanRT.Cuts.Skip(cuts), c => c.Value == door.transform.Find("BoxCube"));
            }
        }

        [Fact]
        public void E4_ATypedLengthStays_ALabelDragStopsAboveZero_AnEmptyFieldKeepsItsSize()
        {
            using (Session s = Session.Built())
            {
                const string scale = Fun + "Scale/";
                GameObject desk = Selected(s);
                s.Do("type " + scale + "Length 1000");
                // Typing without confirming already updates the other fields in proportion: 700 *
                // 1000/1400 = 500, and 750 * 1000/1400 = 535.7, shown as 536.
                Assert.Equal(new[] { "1000", "500", "536" }, new[] { "Length", "Width", "Height" }.Select(f => Value(s, scale + f)));
                // 10 mm a pixel, 40 pixels a step from 1000: 600, 200, then no further.
                Vector3 p = UICamera.ScreenPointOf(s.Find(scale + "LabelLength"));
                s.Do(Cmd("drag {0} {1} {2} {1}", p.x, p.y, p.x - 200), "frames 1");
                // Dragging 200 px left at 40 px a step goes 1000 to 600 to 200. Reaching zero
                // would be the next step, so the length stops at 200.
                Assert.Equal("200", Value(s, scale + "Length"));
                Assert.Equal(200f / 1400f, desk.transform.localScale.x, 4);
                // With proportion off, an emptied Length leaves x at 200/1400, and Height 1500
                // gives y = 1500/750 = 2.
                s.Do("click " + scale + "Toggle", "type " + scale + "Length", "type " + scale + "Height 1500", "click " + scale + "ButtonConfirm");
                Assert.Equal(200f / 1400f, desk.transform.localScale.x, 4);
                Assert.Equal(2f, desk.transform.localScale.y, 4);
            }
        }

        [Fact]
        public void E5_InfoShowsTheProduct_MirrorFlipsX_DeleteCountsDown_AWallItemIsNotMirrored()
        {
            using (Session s = Session.Built())
            {
                GameObject desk = Selected(s);
                Click(s, desk.transform.position, true);
                s.Do("click " + RightMenu + "/Button_info");
                string[] labels = { "Label_type", "Label_price", "Label_series", "ProduceName", "Label_length", "Label_Wile", "Label_high" };
                // Code, price, series, name and the 1400, 700, 750 mm sizes of product 0.
                // Selection is switched off while the info panel is open.
                Assert.Equal(new[] { "P001", "900", "1", "办公桌", "1400", "700", "750" }, labels.Select(l => Text(s, "UI Root/UIInfo/Label_BackGround/" + l)));
                Assert.False(Camera.main.GetComponent<SelectObject>().enabled);
                s.Do("click UI Root/UIInfo/Sprite_close");
                Click(s, desk.transform.position, true);
                s.Do("click " + RightMenu + "/Button_mirror");
                // Mirroring negates only the x scale.
                Near(new Vector3(-1f, 1f, 1f), desk.transform.localScale);
                Click(s, desk.transform.position, true);
                s.Do("click " + RightMenu + "/Button_delete");
                // A destroyed Unity object compares equal to null, which is how the deletion
                // shows.
                Assert.True(desk == null);
                Assert.Equal("0", Text(s, "UI Root/MainRoot/Left/Count/Total"));
                Assert.Empty(SpaceData.Instance.modelInRoom);
                s.Do(Roam, "wait 1", "click UI Root/MainRoot/ShowButton(Clone)/Button", "wait 1");
                // With the screen flag, (1047.4, 540) is a pixel, not a world point.
                GameObject door = Place(s, "window", 0, new Vector3(1047.4f, 540f, 0f), true);
                Click(s, door.transform.position, true);
                s.Do("click " + RightMenu + "/Button_mirror");
                // A door is on a wall, so the mirror is refused with a message and its scale stays
                // at one.
                Assert.Equal("墙壁上的物体不可被镜像", Text(s, Message));
                Near(Vector3.one, door.transform.localScale);
            }
        }

        [Fact]
        public void E6_ThreeCopiesToTheLeft_21IsTooMany_ACeilingIsNotCopied()
        {
            using (Session s = Session.Built())
            {
                const string panel = "UI Root/BacthCopy/";
                GameObject desk = Selected(s);
                Click(s, desk.transform.position, true);
                // Choosing 3 to the left first shows three ModelCube preview boxes. The affirm
                // button turns them into copies.
                s.Do("click " + RightMenu + "/Button_batchCopy", "type " + panel + "Input_Number 3", "click " + panel + "left");
                Assert.Equal(3, Object.FindObjectsOfType<MeshFilter>().Count(m => m.name == "ModelCube(Clone)"));
                s.Do("click " + panel + "Button_affirm", "frames 2");
                // 1400 mm long, 100 mm apart.
                Assert.Equal(new[] { -4.5f, -3f, -1.5f, 0f }, Object.FindObjectsOfType<ItemData>().Select(d => (float)System.Math.Round(d.transform.position.x, 3)).OrderBy(x => x));
                // The per-product count for P001 now includes the three copies.
                Assert.Equal("4", Text(s, "UI Root/MainRoot/Left/Count/Grid/P001/Num"));
                Click(s, desk.transform.position, true);
                // Typing 21 alone is rejected with a message, before any direction is chosen.
                s.Do("click " + RightMenu + "/Button_batchCopy", "type " + panel + "Input_Number 21");
                Assert.Equal("超出最大数量", Text(s, Message));
                // Clicking the panel's background closes it before the ceiling is placed.
                s.Do("click " + panel + "background", Roam, "wait 1", "click UI Root/MainRoot/ShowButton(Clone)/Button", "wait 1");
                // Environment item 0 dropped at y 1.2 is the ceiling, and its copy is refused.
                GameObject ceiling = Place(s, "environment", 0, new Vector3(0f, 1.2f, 0f));
                Click(s, ceiling.transform.position, true);
                s.Do("click " + RightMenu + "/Button_batchCopy");
                Assert.Equal("吊顶不可以复制", Text(s, Message));
            }
        }

        [Fact]
        public void E6_ACopiedVaseRestsOnWhatIsBelowIt()
        {
            using (Session s = Session.Built())
            {
                const string panel = "UI Root/BacthCopy/";
                Place(s, "product", 0, new Vector3(0f, -1.4f, 0f));
                // The desk spans x -0.7 to 0.7, so the vase at -0.5 stands on it.
                GameObject vase = Place(s, "decoration", 2, new Vector3(-0.5f, -1.4f, 0f));
                Click(s, vase.transform.position, true);
                s.Do("click " + RightMenu + "/Button_batchCopy", "type " + panel + "Input_Number 1", "click " + panel + "left", "click " + panel + "Button_affirm", "frames 2");
                // The vase stands on the desk; its copy, past the desk's end, on the floor.
                Transform copy = Object.FindObjectsOfType<ItemData>().Last().transform;
                // One step left puts the copy past the desk's end at -0.7, so it drops to the
                // floor: -1.4 plus half the vase's height.
                Assert.True(copy.position.x < -0.7f);
                Assert.Equal(-1.4f + vase.GetComponent<ItemData>().data.meshSize.y / 2, copy.position.y, 3);
            }
        }

        [Fact]
        public void E6_BoxesOfAMirroredHalvedTurnedDeskAreItsSizePlus100mmApart()
        {
            using (Session s = Session.Built())
            {
                const string panel = "UI Root/BacthCopy/";
                GameObject desk = Selected(s);
                Click(s, desk.transform.position, true);
                s.Do("click " + RightMenu + "/Button_mirror");
                Click(s, desk.transform.position);
                // Proportional 700 halves the 1400 x 700 desk to 700 x 350, then turns it 4
                // degrees.
                s.Do("type " + Fun + "Scale/Length 700", "click " + Fun + "Scale/ButtonConfirm", "type " + Fun + "Rotate/InputAngle 4");
                Click(s, desk.transform.position, true);
                // Now 700 x 350 mm: the box to the left is 800 mm off, the one in front 450.
                s.Do("click " + RightMenu + "/Button_batchCopy");
                // The preview steps back along the desk's own right axis, so the 4 degree turn is
                // followed. The negative x scale from the mirror does not flip the side: 0.7 + 0.1
                // = 0.8 to the left, 0.35 + 0.1 = 0.45 in front.
                Near(desk.transform.position - desk.transform.right * 0.8f, s.Find("ModelCube(Clone)").transform.position);
                s.Do("click " + panel + "front", "frames 1");
                Near(desk.transform.position + desk.transform.forward * 0.45f, s.Find("ModelCube(Clone)").transform.position);
            }
        }

        [Fact]
        public void E6_BatchCopiesAreTheSelectionsWidthPlus100mmApart()
        {
            using (Session s = Session.Built())
            {
                GameObject desk = Place(s, "product", 0, new Vector3(-1f, -1.4f, 0.4f));
                Click(s, desk.transform.position);
                // Turned 90 degrees, the desk's 700 mm depth lies along x, so it spans -1.35 to
                // -0.65. The sofa, 2000 long at x 1, spans 0 to 2.
                s.Do("type " + Fun + "Rotate/InputAngle 90");
                GameObject sofa = Place(s, "product", 1, new Vector3(1f, -1.4f, 0.4f));
                s.Do("click UI Root/MainRoot/Top/AnchorTop/Multiple");
                Drag(s, new Vector3(-1.7f, -1.4f, 1.2f), new Vector3(1.7f, -1.4f, 0f));
                s.Do("click UI Root/BatchRightMenu/Bg/Button_batchCopy", "click UI Root/BacthCopy/Button_affirm", "frames 2");
                // The turned desk (700 mm along x) and the sofa (2000) span x -1.35 to 2.
                Assert.Equal(new[] { -4.45f, -2.45f }, Object.FindObjectsOfType<ItemData>().Where(d => d.name.EndsWith("(Clone)(Clone)")).Select(d => (float)System.Math.Round(d.transform.position.x, 3)).OrderBy(x => x));
            }
        }

        [Fact]
        public void ACopyOfAMirroredDeskOrOfADoorTurnedJustBelow360IsPlacedBesideIt()
        {
            using (Session s = Session.Built())
            {
                // Calls the item logic directly, with no menu clicks.
                var oper = new CS.UI.Logic.ItemOperationLogic();
                GameObject desk = Place(s, "product", 0, new Vector3(0f, -1.4f, 0f));
                oper.Mirror(desk);
                oper.Copy(desk);
                // 1400 mm long, 100 mm apart, to the left.
                Assert.Equal(desk.transform.position.x - 1.5f, Object.FindObjectsOfType<ItemData>().Last().transform.position.x, 3);
                GameObject door = Place(s, "window", 0, new Vector3(0.5f, 0f, 1.38f));
                // -0.5 degrees reads back as 359.5, just under a full turn.
                door.transform.rotation = Quaternion.Euler(0f, -0.5f, 0f);
                oper.Copy(door);
                Assert.Equal(door.transform.position.x - (door.GetComponent<ItemData>().data.meshSize.x + 0.1f), Object.FindObjectsOfType<ItemData>().Last().transform.position.x, 3);
            }
        }

        [Fact]
        public void E7_MultipleThenARectangleSelectsTheItemsInside_BatchCopyRotateDelete()
        {
            using (Session s = Session.Built())
            {
                const string batch = "UI Root/BatchRightMenu/Bg/";
                GameObject desk = Place(s, "product", 0, new Vector3(-1f, -1.4f, 0.4f));
                GameObject sofa = Place(s, "product", 1, new Vector3(1f, -1.4f, 0.4f));
                Place(s, "product", 2, new Vector3(0f, -1.4f, -0.9f));
                // Corners of the selection rectangle on the floor. They cover x -1.7 to 1.7 and z
                // 0 to 1.2, which holds the desk and sofa at z 0.4 but not product 2 at z -0.9.
                Vector3 from = new Vector3(-1.7f, -1.4f, 1.2f), to = new Vector3(1.7f, -1.4f, 0f);
                s.Do("click UI Root/MainRoot/Top/AnchorTop/Multiple");
                Drag(s, from, to);
                Assert.Equal(new[] { desk, sofa }, PickerView.Instance.currentObj);
                Assert.True(s.Active(batch));
                // Back moves both copies by the pair's depth plus 100 mm: 0.4 - (0.9 + 0.1) =
                // -0.6.
                s.Do("click " + batch + "Button_batchCopy", "click UI Root/BacthCopy/back", "click UI Root/BacthCopy/Button_affirm", "frames 2");
                // The pair's depth (900 mm, the sofa's) plus the interval behind.
                Assert.Equal(new[] { -0.6f, -0.6f }, Object.FindObjectsOfType<ItemData>().Where(d => d.name.EndsWith("(Clone)(Clone)")).Select(d => (float)System.Math.Round(d.transform.position.z, 3)));
                Drag(s, from, to);
                s.Do("click " + batch + "Button_Rotate", "type " + Fun + "Rotate/InputAngle 180");
                // Turned about the centre of their boxes, x 0.15 (the desk reaches 0.7 left of its centre, the sofa 1 right).
                Near(new Vector3(1.3f, desk.transform.position.y, 0.4f), desk.transform.position);
                Assert.Equal(180f, sofa.transform.eulerAngles.y, 2);
                // The rectangle is dragged again to select the pair for the delete.
                Drag(s, from, to);
                Assert.Equal(new[] { desk, sofa }, PickerView.Instance.currentObj);
                s.Do("click " + batch + "Button_delete", "frames 1");
                Assert.True(desk == null && sofa == null);
                // Left are product 2 and the two copies made by the batch copy.
                Assert.Equal(3, Object.FindObjectsOfType<ItemData>().Length);
            }
        }

        [Fact]
        public void E8_EditGivesFourHandles_ADraggedHandleResizesTheCeilingOnRoam()
        {
            using (Session s = Session.Built(true))
            {
                GameObject ceiling = Place(s, "environment", 0, new Vector3(0f, 1.2f, 0f));
                Vector3 before = ceiling.transform.localScale;
                Click(s, ceiling.transform.position, true);
                // Edit adds drag handles. The four that move along a fixed direction are counted
                // apart from any free ones.
                s.Do("click " + RightMenu + "/Button_edit", "frames 2");
                CS.Drag.Drag[] handles = Object.FindObjectsOfType<CS.Drag.Drag>().Where(d => d.dragDir != DragDirection.free).ToArray();
                Assert.Equal(4, handles.Length);
                Transform right = handles.OrderBy(h => h.transform.position.x).Last().transform;
                // The rightmost handle is pulled 1 m toward -x, so its new x must fall below 1.2.
                Drag(s, right.position, right.position - new Vector3(1f, 0f, 0f));
                float edge = right.position.x;
                Assert.True(edge < 1.2f);
                // Roam commits the edit: the handles go and the ceiling's scale changes.
                s.Do(Roam, "wait 1");
                // The 4 x 3 m ceiling now spans from the left handle (x -1.88) to the dragged one.
                Vector3 scale = ceiling.transform.localScale;
                // The 4 m wide ceiling's half width is 2 * scale.x. Its left edge stays at -1.88
                // and its right edge meets the dragged handle, while z keeps its scale.
                Assert.Equal(-1.88f, ceiling.transform.position.x - 2f * scale.x, 3);
                Assert.Equal(edge, ceiling.transform.position.x + 2f * scale.x, 3);
                Assert.Equal(before.z, scale.z, 4);
                Assert.Empty(Object.FindObjectsOfType<CS.Drag.Drag>());
            }
        }

        [Fact]
        public void E9_RightClickOnTheFloorOrAWallShowsTheTilingBar_MovingItSetsTheTiling()
        {
            using (Session s = Session.Built(true))
            {
                Vector3 floor = new Vector3(0.5f, -1.4f, 0f), wall = new Vector3(-1f, 0.5f, 1.38f);
                // A product dragged over the floor leaves the floor its own material.
                Place(s, "product", 0, new Vector3(-1f, -1.4f, -0.8f));
                // Button 1 is a right press on the bare floor, which brings up the tiling bar at
                // 0.5.
                s.Do(At(floor), "press 1", "release 1", "frames 2");
                GameObject bar = s.Find("SetChartletScrollBar(Clone)");
                Assert.True(bar.activeSelf);
                Assert.Equal(0.5f, bar.GetComponent<UIScrollBar>().value, 3);
                // 60 pixels right of the middle of the 300 wide track: 85.3 of its pixels (1536 to the screen's 1080).
                s.Do(Cmd("drag {0} {1} {2} {1}", Px(floor).x, Px(floor).y, Px(floor).x + 60), "frames 1");
                // The tiling is twice the bar value. 60 px is 85.33 UI px, 85.33 / 300 = 0.284, so
                // 2 * 0.784 = 1.569.
                Assert.Equal(2f * (0.5f + 60f * 1536f / 1080f / 300f), s.Find("Room/Floor").GetComponent<Renderer>().sharedMaterial.mainTextureScale.x, 3);
                // On a wall the bar sets every wall's tiling; 30 pixels left of the middle.
                s.Do(At(wall), "press 1", "release 1", "frames 2", Cmd("drag {0} {1} {2} {1}", Px(wall).x, Px(wall).y, Px(wall).x - 30), "frames 1");
                // 30 px to the left is 42.67 UI px, 0.142 of the track, so every wall's tiling is
                // 2 * 0.358 = 0.716.
                Assert.All(CreateSpaces.Instance.spaceMan.GetWallMaterial(null), m => Assert.Equal(2f * (0.5f - 30f * 1536f / 1080f / 300f), m.mainTextureScale.x, 3));
            }
        }

        [Fact]
        public void E10_PartsByNameCode_APartShowsItsSwatches_ASwatchIsAppliedAndRecorded()
        {
            using (Session s = Session.Built())
            {
                const string colour = Fun + "Colour/";
                GameObject desk = Selected(s);
                // The colour grid lists one labelled row per part of the desk, in this order.
                Assert.Equal(new[] { "桌面", "侧板" }, s.Find(colour + "Grid").GetComponentsInChildren<UILabel>().Where(l => l.name == "Label").Select(l => l.text));
                s.Do("click " + colour + "Grid/wood_db_011", "frames 1");
                // The wood_db_011 part shows no swatches, while wood_zm_010 shows two.
                Assert.Empty(s.Find(colour + "Grid2").GetComponentsInChildren<UITexture>());
                s.Do("click " + colour + "Grid/wood_zm_010", "frames 2");
                UITexture[] swatches = s.Find(colour + "Grid2").GetComponentsInChildren<UITexture>();
                Assert.Equal(new[] { "wood_zm_oak", "wood_zm_walnut" }, swatches.Select(t => t.name));
                Vector3 p = UICamera.ScreenPointOf(swatches[1].gameObject);
                // Pressing the second swatch applies walnut to the desk's wood_zm_01 child.
                s.Do(Cmd("mouse {0} {1}", p.x, p.y), "press", "release");
                Material top = desk.transform.Find("wood_zm_01").GetComponent<Renderer>().material;
                Assert.Equal("wood_zm_walnut", top.mainTexture.name);
                // The wood preset, white so that the texture shows its own colour.
                Assert.Equal(0.7f, top.GetFloat("_Glossiness"));
                Assert.Equal(Color.white, top.color);
                // The choice is recorded in the item's data under the child's name, and the desk
                // stays selected.
                Assert.Equal("wood_zm_walnut", desk.GetComponent<ItemData>().data.textList["wood_zm_01"]);
                Assert.Equal(desk, Camera.main.GetComponent<SelectObject>().Target);
                // TexButton keeps a texture panel a part button under ChangeTex and shows the last one's.
                foreach (string row in new[] { "wood_zm_010", "wood_db_011", "wood_zm_010" }) SelectPart.Instance.ButtonClick(s.Find(colour + "Grid/" + row));
                Assert.True(s.Active("UI Root/ChangeTex/wood_zm_010ui"));
                Assert.False(s.Active("UI Root/ChangeTex/wood_db_011ui"));
            }
        }

        [Fact]
        public void ADoorDraggedAlongItsWallFollowsTheMouse_AndStopsAtTheInsideCorner()
        {
            using (Session s = Session.Built(true))
            {
                // The door at mid screen lands on the back wall, and the one at 1600 px on the
                // right wall.
                GameObject door = Place(s, "window", 0, new Vector3(1047.4f, 540f, 0f), true);
                // In Roam too: a door on the right wall keeps to it, and 100 px left on the screen is toward the back.
                GameObject side = Place(s, "window", 0, new Vector3(1600f, 540f, 0f), true);
                Vector3 at = side.transform.position, q = Px(at);
                Click(s, at);
                s.Do(Cmd("drag {0} {1} {2} {1}", q.x, q.y, q.x - 100), "frames 2");
                // Dragged 100 px left, the side door keeps its x on the right wall and moves more
                // than 0.5 m toward +z.
                Assert.Equal(at.x, side.transform.position.x, 4);
                Assert.True(side.transform.position.z > at.z + 0.5f);
                // Switches to the 2D view before the door on the back wall is dragged.
                s.Do("click UI Root/MainRoot/UI/Right/LookTypeSwitch/2D", "wait 1");
                Click(s, door.transform.position);
                // 1 cm a pixel along the wall, here toward +x.
                Vector3 p = Px(door.transform.position);
                // 50 px at 1 cm each moves the door 0.5 m along its wall to x 1, at wall z 1.5.
                s.Do(Cmd("drag {0} {1} {2} {1}", p.x, p.y, p.x + 50), "frames 2");
                Near(new Vector3(1f, -0.35f, 1.5f), door.transform.position);
                // The next 200 px would pass x 1.43, which is 1.88 less half the 900 mm door, so
                // the clamp holds it there.
                s.Do(Cmd("drag {0} {1} {2} {1}", p.x + 50, p.y, p.x + 250), "frames 2");
                // The 900 mm door ends at the inside face of the side wall (x 1.88); the clamp measures to
                // the inside corner, 120 mm off the door's line, so it stops a few mm short.
                Assert.InRange(door.transform.position.x, 1.88f - 0.45f - 0.01f, 1.88f - 0.45f);
                Assert.Equal(1.5f, door.transform.position.z, 4);
            }
        }

        [Fact]
        public void E2_ARoamDoorOnASideWallIsLiftedOutOfItsWallWhileDragged()
        {
            using (Session s = Session.Built(true))
            {
                GameObject door = Place(s, "window", 0, new Vector3(1600f, 540f, 0f), true);
                Vector3 at = door.transform.position, q = Px(at);
                Click(s, at);
                // Pressed and moved 10 px with no release, so the door is caught in the middle of
                // its drag.
                s.Do(Cmd("mouse {0} {1}", q.x, q.y), "press", Cmd("mouse {0} {1}", q.x - 10, q.y));
                // The right wall's door faces -x: it comes its depth (120 mm) into the room.
                Assert.Equal(at.x - 0.12f, door.transform.position.x, 3);
                s.Do("release", "frames 2");
                // Once released, it returns to its place in the wall.
                Assert.Equal(at.x, door.transform.position.x, 3);
            }
        }

        [Fact]
        public void E2_APressWithoutAMoveOnADoorOrLampIsNotCarriedToTheNextDrag()
        {
            using (Session s = Session.Built(true))
            {
                GameObject door = Place(s, "window", 0, new Vector3(1047.4f, 540f, 0f), true);
                // The lamp at y 1.2 sits at ceiling height. The test checks the ceiling's box list
                // for the desk afterwards.
                GameObject lamp = Place(s, "decoration", 0, new Vector3(0.5f, 1.2f, 0.5f));
                GameObject desk = Place(s, "product", 0, new Vector3(-0.8f, -1.4f, -0.6f));
                Transform box = desk.transform.Find("BoxCube");
                foreach (GameObject item in new[] { door, lamp })
                {
                    // Selected, then pressed and let go on the spot.
                    Click(s, item.transform.position);
                    // Click waits 0.3 s first, so these are two single clicks on the item, not a
                    // double click.
                    Click(s, item.transform.position);
                    Click(s, desk.transform.position);
                    Vector3 p = Px(desk.transform.position);
                    // A 20 px drag of the desk. It must not be treated as a drag of the item
                    // pressed before it.
                    s.Do(Cmd("drag {0} {1} {2} {1}", p.x, p.y, p.x + 20), "frames 2");
                }
                // The desk's BoxCube must appear neither in the door's wall's box list nor in the
                // ceiling's.
                Assert.False(door.GetComponent<ItemData>().data.belongWall.GetComponent<WallInfo>().boxCube.Contains(box));
                Assert.False(Object.FindObjectOfType<CS.Space.Info.CeilingInfo>().boxCube.Contains(box.gameObject));
            }
        }

        [Fact]
        public void E3_ASlowDragOfTheDialTurnsItInSteps()
        {
            using (Session s = Session.Built())
            {
                GameObject desk = Selected(s);
                Vector3 c = UICamera.ScreenPointOf(s.Find(Fun + "Rotate/Vernier"));
                // 2 pixels a frame at 50 from the centre: 2.3 degrees each, under half a step; 11.3 in all.
                s.Do(Cmd("drag {0} {1} {0} {2}", c.x + 50, c.y, c.y + 10), "frames 1");
                // It ends at 10, two steps, so the sub-step turn of each frame adds up and is not
                // dropped.
                Assert.Equal(10f, desk.transform.eulerAngles.y, 2);
            }
        }

        [Fact]
        public void E2_APartitionDraggedThroughASideWallKeepsItsPlaceAlongIt()
        {
            using (Session s = Session.Built())
            {
                GameObject partition = Selected(s, 3);
                // The target x 2.3 lies beyond the right wall, at z 1.
                Drag(s, partition.transform.position, new Vector3(2.3f, partition.transform.position.y, 1f));
                // Edge-on to the right wall; only 100 mm thick along it, so 1 m in is clear of the corner.
                Assert.Equal(1f, partition.transform.position.z, 3);
            }
        }

        [Fact]
        public void E8_TheCeilingAreaStaysBetweenTheHandlesAfterADrag()
        {
            using (Session s = Session.Built(true))
            {
                GameObject ceiling = Place(s, "environment", 0, new Vector3(0f, 1.2f, 0f));
                Click(s, ceiling.transform.position, true);
                s.Do("click " + RightMenu + "/Button_edit", "frames 2");
                // Only the leftRight handles, ordered by x, so index 1 is the right edge.
                Transform[] handles = Object.FindObjectsOfType<CS.Drag.Drag>().Where(d => d.dragDir == DragDirection.leftRight).Select(d => d.transform).OrderBy(t => t.position.x).ToArray();
                Drag(s, handles[1].position, handles[1].position - new Vector3(1f, 0f, 0f));
                // The middle is taken from the handles' positions after the drag.
                float middle = (handles[0].position.x + handles[1].position.x) / 2;
                // Each vPlan mesh under the handles' parent is centred between the two handles.
                Assert.All(Object.FindObjectsOfType<MeshFilter>().Where(m => m.sharedMesh != null && m.sharedMesh.name == "vPlan" && m.transform.parent == handles[0].parent),
                    m => Assert.Equal(middle, m.GetComponent<Renderer>().bounds.center.x, 3));
            }
        }
    }
}
