using System.Globalization;
using System.Linq;
using CS.Data;
using CS.Drag;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Editing placed items: select, move, rotate, resize, info, mirror, delete, copy, multi-select, ceiling, tiling, materials (jobs E1-E10).</summary>
    public class EditTests
    {
        const string Menu = "UI Root/DrawWallScene(Clone)/DrawMenu/";
        const string Window = Menu + "Left/InputParameterWindow(Clone)/";
        const string Fun = "UI Root/AnchorMenu/Panel/";
        const string RightMenu = "UI Root/AnchorCenter/UIRightMenu/";
        const string Message = "UI Root/warningMessage/Remind/RemindLabel";

        /// <summary>A 4000 x 3000 mm room, built and seen in 2D (or Roam).</summary>
        static Session Built(bool roam = false)
        {
            Session s = new Session("CheckUpdates").Do("wait 2", "click UpdateTip(Clone)/Yes", "wait 3",
                "click UI Root/MainRoot/Top/AnchorTop/DrawWall", "frames 2", "click " + Menu + "Left/DrawByParameter",
                "type " + Window + "LegthText 4000", "type " + Window + "widthText 3000", "click " + Window + "SureButton",
                "click " + Menu + "Right/Complete", "frames 2");
            return roam ? s.Do("click UI Root/MainRoot/UI/Right/LookTypeSwitch/Roam", "wait 1", "click UI Root/MainRoot/ShowButton(Clone)/Button", "wait 1") : s;
        }

        static string At(Vector3 world)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y);
        }

        /// <summary>Drags the catalogue product of a type tab at index onto a world point; the placed item.</summary>
        static GameObject Place(Session s, string type, int index, Vector3 world)
        {
            const string left = "UI Root/MainRoot/Left/";
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            s.Do("click " + left + "ProduceType/Grid/" + type, "frames 2",
                string.Format(CultureInfo.InvariantCulture, "drop {0}SeriousAndProduce/Produce/Grid/Item{1} {2} {3}", left, index, p.x, p.y), "frames 2");
            return Object.FindObjectsOfType<ItemData>().Last().gameObject;
        }

        /// <summary>A click (or a double click) with the mouse on a world point.</summary>
        static void Click(Session s, Vector3 world, bool twice = false)
        {
            s.Do(At(world), "press", "release");
            if (twice) s.Do("press", "release");
        }

        [Fact]
        public void E1_ClickSelects_DoubleClickOpensTheMenuAtTheMouse_EmptyFloorCancels()
        {
            using (Session s = Built())
            {
                GameObject desk = Place(s, "product", 0, new Vector3(0f, -1.4f, 0f));
                Click(s, desk.transform.position);
                s.Do("wait 0.5");
                SelectObject select = Camera.main.GetComponent<SelectObject>();
                Assert.Equal(desk, select.Target);
                Assert.True(desk.transform.Find("BoxCube").GetComponent<HighlightableObject>().enabled);
                Assert.Equal(-1150f, s.Find(Fun.TrimEnd('/')).transform.localPosition.x, 2);
                Assert.Equal("1400", s.Find(Fun + "Scale/Length").GetComponent<UIInput>().value);
                Assert.False(s.Active(RightMenu.TrimEnd('/')));
                Click(s, desk.transform.position, true);
                Vector3 menu = Camera.main.WorldToScreenPoint(desk.transform.position);
                Assert.True(s.Active(RightMenu.TrimEnd('/')));
                Assert.Equal(new Vector3(menu.x, menu.y, 0f), UICamera.mainCamera.WorldToScreenPoint(s.Find(RightMenu.TrimEnd('/')).transform.position));
                Click(s, new Vector3(1.5f, -1.4f, 1f));
                Assert.Null(select.Target);
                Assert.False(desk.transform.Find("BoxCube").GetComponent<HighlightableObject>().enabled);
                Assert.False(s.Active(RightMenu.TrimEnd('/')));
            }
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 2e-3f, "expected " + expected + ", got " + actual);
        }

        /// <summary>Drags with the mouse from one world point to another.</summary>
        static void Drag(Session s, Vector3 from, Vector3 to)
        {
            Vector3 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
            s.Do(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y), "frames 2");
        }

        [Fact]
        public void E2_DraggedThroughAWallComesBackAgainstIt_ADecorationRestsOnTheDesk()
        {
            using (Session s = Built())
            {
                GameObject desk = Place(s, "product", 0, new Vector3(0f, -1.4f, 0f));
                GameObject vase = Place(s, "decoration", 2, new Vector3(-1f, -1.4f, -0.5f));
                s.Do("wait 0.5");
                Click(s, desk.transform.position);
                Drag(s, desk.transform.position, new Vector3(2.5f, desk.transform.position.y, 0f));
                // Its back against the inside face of the right wall (x 1.88), facing into the room.
                Near(new Vector3(1.88f - 0.35f, -1.025f, 0f), desk.transform.position);
                Assert.Equal(270f, desk.transform.eulerAngles.y, 2);
                s.Do("wait 0.5");
                Click(s, vase.transform.position);
                Drag(s, vase.transform.position, desk.transform.position);
                Assert.Equal(desk.transform, vase.transform.parent);
                Near(new Vector3(desk.transform.position.x, vase.transform.position.y, 0f), vase.transform.position);
                Assert.True(vase.transform.position.y > desk.transform.position.y);
            }
        }
    }
}
