/*
 * Drives the catalogue panel through a Session, sending it scripted commands such as clicks and
 * frame waits, then checks the scene, the panel's labels and the room data in SpaceData. Each test
 * opens its own Session inside a using block, so it is disposed even when an assertion throws.
 * Sessions from Session.Built already hold a room, which the drops onto floor, wall and ceiling
 * need. Placed, Names and Row turn scene state into arrays the asserts compare: placed products
 * are found through their ItemData, and the count grid is read as flat label text cut into rows.
 */
using System.Globalization;
using System.Linq;
using CS.Data;
using CS.Data.Left;
using CS.Data.SpaceData;
using CS.Drag;
using CS.UI.Logic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The catalogue tabs, the series filter, dragging products into the room, the count (jobs C1-C4).</summary>
    public class CatalogueTests
    {
        /// <summary>
        /// Scene paths under the left panel: the product list, the series buttons, the count grid
        /// with its total, and the label that shows refusals.
        /// </summary>
        const string Left = "UI Root/MainRoot/Left/";
        const string List = Left + "SeriousAndProduce/Produce/Grid";
        const string Series = Left + "SeriousAndProduce/Serious/Grid";
        const string Rows = Left + "Count/Grid";
        const string Total = Left + "Count/Total";
        const string Message = "UI Root/warningMessage/Remind/RemindLabel";


        /// <summary>
        /// Every placed copy of a product, found by the productID on its ItemData, so a test can
        /// count copies or check that none was placed.
        /// </summary>
        static GameObject[] Placed(string productID)
        {
            return Object.FindObjectsOfType<ItemData>().Where(d => d.data.productID == productID).Select(d => d.gameObject).ToArray();
        }

        /// <summary>
        /// Label texts in the order GetComponentsInChildren returns them, which the asserts take as
        /// the display order.
        /// </summary>
        static string[] Names(Session s, string path)
        {
            return s.Find(path).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        /// <summary>
        /// The count grid holds three labels per row (name, price, count), so row 1 is labels 3, 4
        /// and 5 of the flat list.
        /// </summary>
        static string[] Row(Session s, int i)
        {
            return Names(s, Rows).Skip(3 * i).Take(3).ToArray();
        }

        /// <summary>
        /// Compares positions by distance, with 2 mm of slack for float rounding.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 2e-3f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void C1_TypeTabsShowTheirSeriesAndProductsWithIcons()
        {
            using (Session s = Session.Updated())
            {
                // Each entry is a tab's button name, its series labels joined by spaces, and how
                // many product icons its list should show.
                foreach (var tab in new[] { new[] { "window", "门 窗", "3" }, new[] { "product", "桌子 沙发 地毯隔断", "4" },
                    new[] { "environment", "吊顶 地面 墙面", "3" }, new[] { "decoration", "灯具 摆件", "3" } })
                {
                    s.Do("click " + Left + "ProduceType/Grid/" + tab[0], "frames 2");
                    Assert.True(s.Active(Left + "ProduceType/Grid/" + tab[0] + "/select"));
                    Assert.Equal(tab[1], string.Join(" ", Names(s, Series)));
                    UITexture[] icons = s.Find(List).GetComponentsInChildren<UITexture>();
                    Assert.Equal(int.Parse(tab[2]), icons.Length);
                    // Every icon must have a texture loaded and a width of 8.
                    Assert.All(icons, i => Assert.True(i.mainTexture != null && i.width == 8));
                }
                // After the loop the decoration tab is selected, so the window tab's select marker
                // must be off again.
                Assert.False(s.Active(Left + "ProduceType/Grid/window/select"));
            }
        }

        [Fact]
        public void C2_ASeriesButtonFiltersTheList_ClickedAgainShowsAll()
        {
            using (Session s = Session.Updated())
            {
                // Series button 3 of the product tab leaves two products in the list and turns its
                // label red.
                s.Do("click " + Left + "ProduceType/Grid/product", "frames 2", "click " + Series + "/3", "frames 2");
                Assert.Equal(2, s.Find(List).transform.childCount);
                Assert.Equal(Color.red, s.Find(Series + "/3/Label").GetComponent<UILabel>().color);
                s.Do("click " + Series + "/1", "frames 2");
                Assert.Single(s.Find(List).GetComponentsInChildren<UITexture>());
                // Clicking the selected series a second time lifts the filter: all four products
                // return and the label goes back to black.
                s.Do("click " + Series + "/1", "frames 2");
                Assert.Equal(4, s.Find(List).transform.childCount);
                Assert.Equal(Color.black, s.Find(Series + "/1/Label").GetComponent<UILabel>().color);
                // Another tab's series start unselected: its first button, reused, filters its list.
                s.Do("click " + Series + "/1", "click " + Left + "ProduceType/Grid/window", "frames 2", "click " + Series + "/1", "frames 2");
                Assert.Single(s.Find(List).GetComponentsInChildren<UITexture>());
            }
        }

        [Fact]
        public void AProductWithoutItsIconIsStillTheOneDragged()
        {
            using (Session s = Session.Built())
            {
                // Product 1's icon name is replaced before the drops, to show that a missing icon
                // does not shift which product a drop places.
                LoadProduceAndSeriousData.Instance().products.ProduceItemList[1].icon = "none";
                s.Do(Session.Drop("product", 0, new Vector3(-1f, -1.4f, 0f))).Do(Session.Drop("product", 1, new Vector3(1f, -1.4f, 0f)));
                Assert.Single(Placed("P001"));
                Assert.Single(Placed("P002"));
            }
        }

        [Fact]
        public void C3_ProductsGoOntoFloorWallAndCeiling_TheDoorCutsItsWall()
        {
            using (Session s = Session.Built(true))
            {
                // One drop on the floor, one near the wall at z 1.38 and one near the ceiling at y
                // 1.2.
                s.Do(Session.Drop("product", 0, new Vector3(0.5f, -1.4f, 0.2f)));
                s.Do(Session.Drop("window", 0, new Vector3(0.5f, 0f, 1.38f)));
                s.Do(Session.Drop("decoration", 0, new Vector3(-0.5f, 1.2f, 0.5f)));
                GameObject desk = Placed("P001").Single(), door = Placed("D001").Single(), lamp = Placed("C001").Single();
                // The expected y is taken from the desk itself, so only x and z are checked here;
                // the height is checked on the next line.
                Near(new Vector3(0.5f, desk.transform.position.y, 0.2f), desk.transform.position);
                Assert.True(desk.transform.position.y > -1.4f && lamp.transform.position.y > 1.2f);
                Assert.Contains(desk, PickerView.Instance.targetObj);
                // The door was dropped at z 1.38 and must end at z 1.5, on the wall, as a child of
                // Wall.
                Near(new Vector3(0.5f, door.transform.position.y, 1.5f), door.transform.position);
                Assert.Equal("Wall", door.transform.parent.name);
                Assert.Contains(BooleanRT.Cuts, c => c.Key.name == "Inside0" && c.Value == door.transform.Find("BoxCube"));
                Near(new Vector3(-0.5f, lamp.transform.position.y, 0.5f), lamp.transform.position);
                Assert.Contains(BooleanRT.Cuts, c => c.Key.name == "Ceiling" && c.Value == lamp.transform.Find("BoxCube"));
                // modelInRoom lists the products in the order they were placed.
                Assert.Equal(new[] { "P001", "D001", "C001" }, SpaceData.Instance.modelInRoom.Values.Select(d => d.productID));

                // A decoration dropped on the desk becomes the desk's child and sits above it.
                s.Do(Session.Drop("decoration", 2, desk.transform.position));
                GameObject vase = Placed("C003").Single();
                Assert.True(vase.transform.parent == desk.transform && vase.transform.position.y > desk.transform.position.y);
                // A second product dropped on the desk is refused with a message and nothing is
                // placed.
                s.Do(Session.Drop("product", 1, desk.transform.position));
                Assert.Equal("当前物体与drag不匹配", s.Label(Message));
                Assert.Empty(Placed("P002"));
                // An environment item dropped on a wall changes that wall's texture instead of
                // placing an object, and is recorded under the wall's name.
                s.Do(Session.Drop("environment", 2, new Vector3(-1f, 0.5f, 1.38f)));
                Assert.Equal("wall02", s.Find("Room/Wall/Inside0").GetComponent<MeshRenderer>().material.mainTexture.name);
                Assert.Equal("E003", SpaceData.Instance.roomTexture["Inside0"].productID);
            }
        }

        [Fact]
        public void C4_RowsCountEachProductAtItsPrice_TheTotalFollowsAddsAndDeletes()
        {
            using (Session s = Session.Built())
            {
                var products = LoadProduceAndSeriousData.Instance().products.ProduceItemList;
                // Prices are set by hand so the total can be worked out: two desks at 30 and one
                // sofa at 50 give 110; after one desk is deleted, 30 + 50 gives 80.
                products[0].price = 30;
                products[1].price = 50;
                s.Do(Session.Drop("product", 0, new Vector3(-1f, -1.4f, 0f)));
                s.Do(Session.Drop("product", 0, new Vector3(1f, -1.4f, 0f)));
                s.Do(Session.Drop("product", 1, new Vector3(0f, -1.4f, -0.8f)));
                Assert.Equal(new[] { "办公桌", "30", "2" }, Row(s, 0));
                Assert.Equal(new[] { "三人沙发", "50", "1" }, Row(s, 1));
                Assert.Equal("110", s.Label(Total));
                Assert.Equal(3, SpaceData.Instance.modelInRoom.Count);
                GameObject first = Placed("P001")[0];
                // Deletes through the logic class directly; the frame that follows gives the count
                // panel time to refresh.
                new ItemOperationLogic().Delete(first);
                s.Do("frames 1");
                Assert.Equal(new[] { "办公桌", "30", "1" }, Row(s, 0));
                Assert.Equal("80", s.Label(Total));
                // Sorted, because only which products remain is checked, not their order.
                Assert.Equal(new[] { "P001", "P002" }, SpaceData.Instance.modelInRoom.Values.Select(d => d.productID).OrderBy(x => x));
            }
        }

        [Fact]
        public void ANewRoomStartsTheRowsAndTheTotalAfresh()
        {
            using (Session s = Session.Built())
            {
                s.Do(Session.Drop("product", 0, new Vector3(0f, -1.4f, 0f)));
                // One copy of product 0 at its loaded price gives a total of 900.
                Assert.Equal("900", s.Label(Total));
                // Drawing a new room must clear every row label and the total; a second drop then
                // counts from zero again, giving 900 and not 1800.
                s.Do(Session.OpenDraw).Do(Session.DrawByParameters);
                Assert.Equal("", s.Label(Total));
                Assert.All(Names(s, Rows), Assert.Empty);
                s.Do(Session.Drop("product", 0, new Vector3(0f, -1.4f, 0f)));
                Assert.Equal("900", s.Label(Total));
            }
        }

        [Fact]
        public void AFloorProductOverAWallIsRefused_OverNothingItIsLetGo()
        {
            using (Session s = Session.Built())
            {
                // A floor product dropped on the middle of a wall is refused with the wall's
                // message.
                s.Do(Session.Drop("product", 0, s.Find("Room/Wall/Upward").GetComponent<Renderer>().bounds.center));
                Assert.Equal("当前物体与Wall不匹配", s.Label(Message));
                // A drop at (1900, 100) that lands on nothing must leave no product, the list
                // unchanged at four, an empty total and no room data.
                s.Do(Session.Drop("product", 0, new Vector3(1900f, 100f), true));
                Assert.Empty(Placed("P001"));
                Assert.Equal(4, s.Find(List).transform.childCount);
                Assert.Equal("", s.Label(Total));
                Assert.Empty(SpaceData.Instance.modelInRoom);
            }
        }
    }
}
