/*
 * Tests the draw scene's three ways of outlining a room (template, typed dimensions, freehand
 * clicks), the room that Complete builds from the outline, and the 2D and Roam views with their
 * camera controls. Each test scripts a Session with clicks, typing, mouse moves, presses and frame
 * waits, then compares SpaceData.Point3, mesh renderer bounds, dimension labels and the main
 * camera with hand-worked numbers. Drawing opens the draw scene on an updated main scene, while
 * Session.Built starts with a room already completed. Near, Box, World and WallsX turn scene state
 * into values the asserts can compare.
 */
using System.Linq;
using CS.Cameras;
using CS.CreateSpace.Space;
using CS.Data.SpaceData;
using CS.UI.Right.LookType;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Drawing the room three ways, building it, and viewing it in 2D and Roam (jobs D1-D6).</summary>
    public class DrawTests
    {
        /// <summary>
        /// Paths of the draw-mode picker, the refusal label and the 2D/Roam switch; Menu and Window
        /// come from Session.
        /// </summary>
        const string Menu = Session.Menu, Window = Session.Window;
        const string Picker = "UI Root/AnchorSpaceMode/";
        const string Message = "UI Root/warningMessage/Remind/RemindLabel";
        const string Switch = "UI Root/MainRoot/UI/Right/LookTypeSwitch/";

        /// <summary>MainSence after the update, the draw scene opened with the top bar's draw-wall button.</summary>
        static Session Drawing() { return Session.Updated().Do(Session.OpenDraw); }

        /// <summary>
        /// Texts of the dimension labels drawn along the outline, in child order.
        /// </summary>
        static string[] Labels(Session s)
        {
            return s.Find("UI Root/LabelRoot").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        /// <summary>
        /// Compares positions by distance, with 2 mm of slack for float rounding.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 2e-3f, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Converts a screen pixel through the main camera and sets z to 0, the plane the freehand
        /// points are compared on.
        /// </summary>
        static Vector3 World(float x, float y)
        {
            Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
            return new Vector3(p.x, p.y, 0);
        }

        /// <summary>
        /// World-space bounds, so sizes include the object's scale and rotation.
        /// </summary>
        static Bounds Box(Session s, string path) { return s.Find(path).GetComponent<Renderer>().bounds; }

        /// <summary>The walls' x positions: a wall that SeeWall hides is moved 1000 to the left.</summary>
        static float[] WallsX(Session s)
        {
            // Rounded to whole units, so a wall at -2 that is moved 1000 to the left reads exactly
            // -1002.
            return s.Find("Room").GetComponentsInChildren<WallInfo>().Select(w => (float)System.Math.Round(w.transform.position.x)).ToArray();
        }

        [Fact]
        public void D1_TemplateFromTheModelBundleGivesItsPointsAndTheRoom()
        {
            using (Session s = Drawing())
            {
                // Both the 方形 group and the l6x6 template show at first; choosing 方形 must remove
                // l6x6, so Find returns null.
                Assert.True(s.Active(Picker + "Grid/方形") && s.Active(Picker + "PanelSpace/Grid2/l6x6"));
                s.Do("click " + Picker + "Grid/方形", "frames 2");
                Assert.Null(s.Find(Picker + "PanelSpace/Grid2/l6x6"));
                s.Do("click " + Picker + "PanelSpace/Grid2/rect5x4", "frames 2");
                // rect5x4 spans 5 along x (-2 to 3) and 4 along y (-2 to 2).
                Assert.Equal(new[] { new Vector3(-2, 2, 0), new Vector3(3, 2, 0), new Vector3(3, -2, 0), new Vector3(-2, -2, 0) }, SpaceData.Instance.Point3);
                Assert.Null(s.Find("UI Root/AnchorSpaceMode"));
                Assert.False(s.Active("UI Root/DrawWallScene(Clone)"));
                Assert.Equal(4, s.Find("Room").GetComponentsInChildren<WallInfo>().Length);
                // 5 - 0.24 = 4.76 and 4 - 0.24 = 3.76: the floor is the outline less 0.12 of wall
                // on each side.
                Near(new Vector3(4.76f, 0, 3.76f), Box(s, "Room/Floor").size);
            }
        }

        [Fact]
        public void D2_ParametersGiveFourPointsTheOutlineAndComplete()
        {
            using (Session s = Drawing())
            {
                // 16000 mm is over the limit, so a message shows and the input is reset to 15000.
                s.Do("click " + Menu + "Left/DrawByParameter", "type " + Window + "LegthText 16000");
                Assert.Equal("长度不能大于15000mm", s.Label(Message));
                Assert.Equal("15000", s.Find(Window + "LegthText").GetComponent<UIInput>().value);
                // An emptied input shows its label's starting text again: the height is 3500.
                s.Do("type " + Window + "LegthText 4000", "type " + Window + "widthText 3000", "type " + Window + "HeightText 2000",
                    "type " + Window + "HeightText", "click " + Window + "SureButton");
                // 4000 by 3000 mm gives x = 4 and z = 3, so the points run from x = -4/3 to 8/3
                // and y = 6/5 to -9/5; their z of 3.5 comes from the emptied height input.
                float x = 4f, z = 3f;
                Assert.Equal(new[] { new Vector3(-2 * x / 6, 2 * z / 5, 3.5f), new Vector3(4 * x / 6, 2 * z / 5, 3.5f),
                    new Vector3(4 * x / 6, -3 * z / 5, 3.5f), new Vector3(-2 * x / 6, -3 * z / 5, 3.5f) }, SpaceData.Instance.Point3);
                Assert.False(s.Active(Window));
                Assert.Equal(4, s.Find("LineRoot").transform.childCount);
                Assert.Equal(new[] { "4000mm", "3000mm", "4000mm", "3000mm" }, Labels(s));
                Assert.NotNull(s.Find("VerticalPlan/WallFront"));
                Assert.True(s.Active(Menu + "Right/Complete"));
                // 8/3 is two thirds of the 4 m length; ParameterWindowZoomsSmallRoomsIn's 1.2 m
                // length gives 0.8, also two thirds.
                Assert.Equal(8f / 3, Camera.main.orthographicSize, 4);
            }
        }

        [Fact]
        public void D3_FreehandPointsSnapCloseAndAreLabelled_ASmallAreaIsRefused()
        {
            using (Session s = Drawing())
            {
                // The draw camera shows 20 m over 1080 px: 54 px a metre, the origin at the centre.
                s.Do("click " + Menu + "Left/AutoDraw");
                // A 100 px square closed by a click 3 px from its start: at 54 px a metre that is
                // about 1.85 m a side, which is refused.
                foreach (string p in new[] { "900 600", "1000 600", "1000 500", "900 500", "903 597" }) s.Do("mouse " + p, "press", "release");
                Assert.Equal("绘制的空间不符合要求", s.Label(Message));
                Assert.Empty(SpaceData.Instance.Point3);
                // The second click is 4 px lower on screen than the first and must snap to its
                // height.
                s.Do("mouse 852 620", "press", "release", "mouse 1070 624", "press", "release");
                // Shift is held for the third point, which locks it vertical to the second; moving
                // to (852, 460) then brings both guide lines up.
                s.Do("key LeftShift", "mouse 1100 460", "press", "release", "key LeftShift up", "mouse 852 460");
                DrawSubline guides = Camera.main.GetComponent<DrawSubline>();
                Assert.True(guides.vertical && guides.level);
                // A click 4 px from the first point closes the outline on it.
                s.Do("press", "release", "mouse 856 616", "press", "release", "frames 1");
                // Snapped to the first point's height, locked vertical, aligned, closed on the first point.
                Vector3 first = World(852, 620), x = World(1070, 624), y = World(1100, 460);
                Vector3[] points = SpaceData.Instance.Point3.ToArray();
                Near(first, points[0]);
                Near(new Vector3(x.x, first.y, 0), points[1]);
                Near(new Vector3(x.x, y.y, 0), points[2]);
                Near(new Vector3(first.x, y.y, 0), points[3]);
                // The height runs from y 620 to 460: 160 / 54 = 2.96296 m, and the int cast cuts
                // this to 2962 mm.
                string length = (int)((points[1].x - points[0].x) * 1000) + "mm";
                Assert.Equal(new[] { length, "2962mm", length, "2962mm" }, Labels(s));
                Assert.True(s.Active(Menu + "Right/Complete"));
            }
        }

        [Fact]
        public void D4_CompleteBuildsWallsFloorAndCeilingUnderRoom()
        {
            using (Session s = Session.Built())
            {
                Assert.Equal(4, s.Find("Room").GetComponentsInChildren<WallInfo>().Length);
                Assert.Equal(4, RoomInfo.instance.WallInfo.Length);
                // The built floor sits at y -1.4 and is the outline less 0.24 each way: 3.76 by
                // 2.76.
                Near(new Vector3(0, -1.4f, 0), Box(s, "Room/Floor").center);
                Near(new Vector3(3.76f, 0, 2.76f), Box(s, "Room/Floor").size);
                Near(new Vector3(3.76f, 2.8f, 0), Box(s, "Room/Wall/Inside0").size);
                // The outer face is the 4 m outline plus 0.12 on each side, 4.24; the inner face
                // is 3.76; both are 2.8 high.
                Near(new Vector3(4.24f, 2.8f, 0), Box(s, "Room/Wall/Outside").size);
                Near(new Vector3(3.76f, 0, 2.76f), Box(s, "Room/CeilingRoot/Ceiling").size);
                // Rounded to two places to drop float noise before comparing.
                Assert.Equal(new[] { 3.76f, 2.76f, 2.8f }, new[] { RoomInfo.instance.Length, RoomInfo.instance.Width, RoomInfo.instance.Higth }.Select(v => (float)System.Math.Round(v, 2)));
            }
        }

        [Fact]
        public void D5_TwoDAndRoamSwitchCameraLightsCeilingAndWalls()
        {
            using (Session s = Session.Built())
            {
                Camera cam = Camera.main;
                // The camera's expected positions scale with PoleDistance.
                float r = RoomInfo.instance.PoleDistance;
                Assert.True(cam.orthographic);
                Near(new Vector3(-0.16265f * r, 5f * r, -0.04202f * r), cam.transform.position);
                // In 2D the ceiling layer is culled and the left light is off; Roam turns both on.
                Assert.Equal(0, cam.cullingMask & (1 << SceneInfo.ceilingLayer));
                Assert.False(s.Active("Controllers/LeftLight"));
                s.Do("click " + Switch + "Roam", "frames 3");
                Assert.False(cam.orthographic);
                Near(new Vector3(0, 0, -0.74f * r), cam.transform.position);
                Assert.NotEqual(0, cam.cullingMask & (1 << SceneInfo.ceilingLayer));
                Assert.True(s.Active("Controllers/LeftLight"));
                // In Roam the third wall, at x 0, is hidden by moving it to -1000; 2D brings it
                // back.
                Assert.Equal(new[] { 0f, 2f, -1000f, -2f }, WallsX(s));
                s.Do("click " + Switch + "2D", "frames 2");
                Assert.True(cam.orthographic && s.Active(Switch + "2D/select"));
                Assert.Equal(new[] { 0f, 2f, 0f, -2f }, WallsX(s));
            }
        }

        [Fact]
        public void D6_CameraRoamPansAndZoomsIn2D_OrbitsZoomsAndPansInRoam()
        {
            using (Session s = Session.Built())
            {
                Transform cam = Camera.main.transform;
                Vector3 plan = cam.position;
                // A 100 px drag to the right moves the plan camera 1 unit to the left, and one
                // wheel step shrinks the orthographic size from 0.75 PoleDistance by 1.
                s.Do("mouse 700 400", "drag 700 400 800 400", "wheel 1");
                Near(plan + new Vector3(-1f, 0, 0), cam.position);
                Assert.Equal(0.75f * RoomInfo.instance.PoleDistance - 1, Camera.main.orthographicSize, 4);
                // Roam (Config speed): orbit 3 degrees a pixel, zoom 5 units a wheel step, pan 0.01 unit a pixel.
                s.Do("click " + Switch + "Roam", "mouse 700 400", "drag 700 400 737.5 400");
                // The 37.5 px drag brings the camera round to a yaw of 90 and onto the -x side at
                // the same distance.
                Near(new Vector3(0, 90, 0), cam.eulerAngles);
                Near(new Vector3(-0.74f * RoomInfo.instance.PoleDistance, 0, 0), cam.position);
                // 0.2 wheel steps at 5 units a step move the camera 1 unit toward the room.
                s.Do("wheel 0.2");
                Near(new Vector3(-0.74f * RoomInfo.instance.PoleDistance + 1, 0, 0), cam.position);
                // Mouse button 1 pans: 200 px at 0.01 unit a pixel moves the camera 2 units along
                // z.
                s.Do("press 1", "mouse 702 400", "mouse 902 400", "release 1");
                Near(new Vector3(-0.74f * RoomInfo.instance.PoleDistance + 1, 0, 2), cam.position);
            }
        }

        [Fact]
        public void D6_CameraScriptsMoveTheirObjects_TheMinimapFliesToTheFloor()
        {
            using (Session s = Session.Built())
            {
                // Each script is added to its own object, so each can be checked apart from the
                // main camera.
                var orbiter = new GameObject("Orbiter");
                orbiter.transform.position = new Vector3(0, 0, -5);
                orbiter.AddComponent<CameraControl>();
                var mover = new GameObject("Mover");
                mover.transform.position = new Vector3(0, 0, -5);
                mover.AddComponent<CameraMove>();
                Camera.main.gameObject.AddComponent<PlaneMove>();
                // Unity refuses the camera and input in a field initialiser.
                Assert.DoesNotContain(Debug.Lines, l => l.Contains("MonoBehaviour constructor"));
                Vector3 plan = Camera.main.transform.position;
                float size = Camera.main.orthographicSize;
                s.Do("mouse 700 400", "drag 700 400 800 400");
                // The same drag must move the orbiting object off x 0 and move the main camera
                // more than 1 unit left.
                Assert.True(orbiter.transform.position.x < -0.1f);
                Assert.True(Camera.main.transform.position.x < plan.x - 1f);
                // The minimap looks down from (-8.62, 61.8, -3.6) over 20 m: the pixel of the floor's (0.5, 0.5).
                s.Do("click " + Switch + "Roam", "open Jy/MinMapCamera", "mouse 1452.48 761.4", "press", "release", "wait 1");
                Near(new Vector3(0.5f, 0.1f, 0.5f), Camera.main.transform.position);
                GameObject floor = s.Find("Room/Floor");
                SelectPart.Instance.objPar = floor;
                // Orbiting by 90 around the selected floor moves the camera but keeps its distance
                // from the floor.
                RotateAround.Instance.Rote(90);
                Assert.True(Camera.main.transform.position.x > 0.51f);
                Assert.Equal(Vector3.Distance(new Vector3(0.5f, 0.1f, 0.5f), floor.transform.position), Vector3.Distance(Camera.main.transform.position, floor.transform.position), 4);
                s.Do("wheel 0.5");
                // The wheel step of 0.5 is taken off the orthographic size recorded before Roam.
                Assert.Equal(size - 0.5f, Camera.main.orthographicSize, 4);
            }
        }

        [Fact]
        public void LShapedFloorAndCeilingAreTriangulatedWhole()
        {
            using (Session s = Drawing())
            {
                s.Do("click " + Picker + "PanelSpace/Grid2/l6x6", "frames 2");
                foreach (string part in new[] { "Room/Floor", "Room/CeilingRoot/Ceiling" })
                {
                    Mesh mesh = s.Find(part).GetComponent<MeshFilter>().sharedMesh;
                    Vector3[] v = mesh.vertices;
                    int[] t = mesh.triangles;
                    float area = 0;
                    // Each triangle's area is half the length of the cross product of two of its
                    // edges; summed, they give the mesh's area.
                    for (int i = 0; i < t.Length; i += 3) area += Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]).magnitude / 2;
                    // The inner outline of the 6 x 6 L less its 2 x 3 notch, walls 0.12 inside it.
                    Assert.Equal(5.76f * 5.76f - 2f * 3f, area, 2);
                }
            }
        }

        [Fact]
        public void ParameterWindowZoomsSmallRoomsIn()
        {
            using (Session s = Drawing())
            {
                s.Do("click " + Menu + "Left/DrawByParameter", "type " + Window + "LegthText 1200", "type " + Window + "widthText 900",
                    "click " + Window + "SureButton");
                Assert.Equal(0.8f, Camera.main.orthographicSize, 4);
            }
        }

        [Fact]
        public void FreehandPointIsCommittedWhenTheHeldMouseStaysStill_NotWhileMovingVertically()
        {
            using (Session s = Drawing())
            {
                // The mouse is held after the second click and moved down 1 px at a time for 60
                // moves.
                s.Do("click " + Menu + "Left/AutoDraw", "mouse 852 620", "press", "release", "mouse 1070 620", "press");
                for (int y = 621; y < 681; y++) s.Do("mouse 1070 " + y);
                // No line may be committed while the held mouse keeps moving; after it stays still
                // for a second, one line is.
                Assert.Empty(s.Find("LineRoot").GetComponentsInChildren<LineRenderer>());
                s.Do("wait 1");
                Assert.Single(s.Find("LineRoot").GetComponentsInChildren<LineRenderer>());
            }
        }

        [Fact]
        public void ClickingTheSelectedModeAgainKeepsItsOutline_ATemplateStillCompletes()
        {
            using (Session s = Drawing())
            {
                // Clicking DrawByParameter a second time after Sure must keep the outline, so
                // Complete still builds four walls.
                s.Do("click " + Menu + "Left/DrawByParameter", "type " + Window + "LegthText 4000", "type " + Window + "widthText 3000",
                    "click " + Window + "SureButton", "click " + Menu + "Left/DrawByParameter", "click " + Menu + "Right/Complete", "frames 2");
                Assert.Equal(4, s.Find("Room").GetComponentsInChildren<WallInfo>().Length);
                // A second room, this time from a template, must still build at once and close the
                // draw scene.
                s.Do(Session.OpenDraw).Do("click " + Menu + "Left/DrawByMode", "click " + Picker + "Grid/方形", "frames 2",
                    "click " + Picker + "PanelSpace/Grid2/rect5x4", "frames 2");
                Assert.False(s.Active("UI Root/DrawWallScene(Clone)"));
                Near(new Vector3(4.76f, 0, 3.76f), Box(s, "Room/Floor").size);
            }
        }

        [Fact]
        public void TwoDWithoutAnOutlineShowsThePlanView()
        {
            using (Session s = Session.Updated())
            {
                // Switching to 2D before any outline is drawn must still make the camera
                // orthographic and mark 2D selected.
                LookTypeSwitch.Instance.setDefaultLookType("2D");
                Assert.True(Camera.main.orthographic && s.Active(Switch + "2D/select"));
            }
        }

        [Fact]
        public void ASecondRoomsCeilingTakesTheCeilingMaterial()
        {
            using (Session s = Session.Built().Do(Session.OpenDraw).Do(Session.DrawByParameters))
            {
                Material ceiling = s.Find("Room/CeilingRoot/Ceiling").GetComponent<Renderer>().material;
                // Same instance, not just equal: the renderer holds the material
                // GetCeilingMaterial returns.
                Assert.Same(CreateSpaces.Instance.spaceMan.GetCeilingMaterial(), ceiling);
                Assert.NotNull(ceiling.mainTexture);
            }
        }

        [Fact]
        public void OrbitingToACornerHidesOnlyTheTwoNearWalls()
        {
            using (Session s = Session.Built())
            {
                // Half the 37.5 px drag that D6 uses to reach a yaw of 90.
                s.Do("click " + Switch + "Roam", "mouse 700 400", "drag 700 400 718.75 400", "frames 3");
                // Of the walls at 0, 2, 0 and -2, the two near this corner move 1000 left (to
                // -1000 and -1002) and the others stay.
                Assert.Equal(new[] { 0f, 2f, -1000f, -1002f }, WallsX(s));
            }
        }
    }
}
