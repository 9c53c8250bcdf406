// MainSence's catalogue and count parts of the left panel (jobs C1-C4), as the scene holds them:
// the series buttons and the product list under SeriousAndProduce, the count rows with the total,
// and the main camera's event camera, through which a product dragged from the list is let go over
// the room (UICamera.hoveredObject and lastHit).
using System.IO;
using CS.UI.Left.Count;
using CS.UI.Left.SeriousAndProduce;
using CS.UI.Left.SeriousAndProduce.Produce;
using CS.UI.Left.SeriousAndProduce.Serious;
using PathologyCanvas.Editor;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        static GameObject UI(string name, GameObject parent, float x, float y)
        {
            GameObject go = Add(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        static UIGrid Grid(GameObject parent, UIGrid.Arrangement arrangement, int perLine, float width, float height)
        {
            UIGrid grid = UI("Grid", parent, 0f, 0f).AddComponent<UIGrid>();
            grid.arrangement = arrangement;
            grid.maxPerLine = perLine;
            grid.cellWidth = width;
            grid.cellHeight = height;
            return grid;
        }

        /// <summary>Adds SeriousAndProduce and Count under Left (in UI pixels, at the screen's left side) and the event camera.</summary>
        static void BuildCatalogue(GameObject left, GameObject camera)
        {
            // Left rests where UIController's hide tween starts and its show tween ends; hidden, it is 460 further left, off screen.
            left.transform.localPosition = new Vector3(1022f, 77f, 0f);
            GameObject both = UI("SeriousAndProduce", left, -2172f, 173f);
            GameObject serious = UI("Serious", both, 0f, 150f);
            Grid(serious, UIGrid.Arrangement.Horizontal, 0, 120f, 50f);
            serious.AddComponent<SeriousManager>();
            GameObject produce = UI("Produce", both, 0f, 0f);
            Syvenex_LoopScrollView list = produce.AddComponent<Syvenex_LoopScrollView>();
            list.grid = Grid(produce, UIGrid.Arrangement.Horizontal, 4, 100f, 100f);
            list.itemPrefab = Resources.LoadView(Path.Combine(World.Root, "host", "ProduceItem.prefab"));
            produce.AddComponent<ProduceManager>().loopSV1 = list;
            both.AddComponent<SeriousAndProduceManger>();

            GameObject count = UI("Count", left, -2172f, -427f);
            Grid(count, UIGrid.Arrangement.Vertical, 0, 300f, 40f);
            UILabel total = UI("Total", count, 0f, -360f).AddComponent<UILabel>();
            count.AddComponent<CountManager>().totalLabel = total;

            // The room's colliders get mouse events through the main camera, UI widgets through the UI camera only.
            UICamera events = camera.AddComponent<UICamera>();
            events.eventType = UICamera.EventType.World_3D;
            events.eventReceiverMask = ~(1 << 5);
        }
    }
}
