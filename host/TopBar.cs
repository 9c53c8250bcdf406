// The main scene's top bar (ButtonManger, the file menu, the save reminder, the measure tool and
// labels, the book buttons, the screen helpers) and the book catalogue scene MyBool.
using CS.UI;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        /// <summary>A UI widget of 100 x 60 with its collider.</summary>
        static GameObject Widget(string name, GameObject parent)
        {
            GameObject go = Add(name, parent);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.width = 100;
            sprite.height = 60;
            NGUITools.AddWidgetCollider(go);
            return go;
        }

        static GameObject Button(string name, GameObject parent, EventDelegate.Callback onClick = null)
        {
            GameObject go = Widget(name, parent);
            UIButton button = go.AddComponent<UIButton>();
            if (onClick != null) EventDelegate.Add(button.onClick, onClick);
            return go;
        }

        /// <summary>The top bar under MainRoot, the measure tool on the camera, OperatorSchema under UI.</summary>
        static void BuildTopBar(GameObject mainRoot, GameObject camera)
        {
            GameObject top = Add("Top", mainRoot);
            ButtonManger manger = top.AddComponent<ButtonManger>();
            manger.uiRoot = mainRoot;
            GameObject bar = Add("AnchorTop", top);
            bar.AddComponent<UIAnchor>().side = UIAnchor.Side.Top;
            UIPopupList file = Button("File", bar).AddComponent<UIPopupList>();
            file.items.AddRange(new[] { "   打 开", "   保 存", " 另 存 为" });
            file.gameObject.AddComponent<PopListOperate>();
            manger.drawWall = Button("DrawWall", bar);
            Add<UISprite>("RangingButtonSprite", Button("RangingButton", bar)).gameObject.SetActive(false);
            Button("CameraButton", bar);
            Add<UISprite>("Sprite", Button("Multiple", bar)).gameObject.SetActive(false);
            Add<UISprite>("Sprite", Button("FullScreenButton", bar)).gameObject.SetActive(false);
            Button("Atlas", bar);
            manger.inputSearch = Widget("SearchInput", bar).AddComponent<UIInput>();
            Button("SearchButton", bar, manger.Search);
            Button("HelpButton", bar, manger.TextShow);
            Button("ExitButton", bar, manger.Exit);
            // The bar's buttons in a row under the top edge.
            for (int i = 0; i < bar.transform.childCount; i++) bar.transform.GetChild(i).localPosition = new Vector3(-900f + 120f * i, -40f, 0f);

            // The save reminder waits above the top edge; ShowRemind slides it down under the bar.
            GameObject remind = Add("SaveRemind", top);
            remind.transform.localPosition = new Vector3(0f, 820f, 0f);
            TweenPosition slide = remind.AddComponent<TweenPosition>();
            slide.from = remind.transform.localPosition;
            slide.to = new Vector3(0f, 660f, 0f);
            slide.duration = 0.5f;
            slide.enabled = false;
            remind.AddComponent<UIPlayTween>().tweenTarget = remind;
            Add<UILabel>("RemindLabel", remind);

            foreach (string label in new[] { "Ranging1", "Ranging2", "RangingBias" }) Add<UILabel>(label, mainRoot);
            camera.AddComponent<Ranging>();
            OperatorSchema schema = Add<OperatorSchema>("OperatorSchema", mainRoot.transform.Find("UI").gameObject);
            schema.transform.localPosition = new Vector3(1200f, 600f, 0f);
            Button("Atlas", schema.gameObject);

            GameObject screen = Add("Screen", (Transform)null);
            screen.AddComponent<ShowFPS>();
            screen.AddComponent<Resolution>();
            screen.AddComponent<Cs.Scene.fullscreen>();
            // A screen in the room that shows the webcam picture.
            GameObject webcam = Add("WebCam", (Transform)null);
            webcam.AddComponent<MeshFilter>();
            webcam.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            webcam.AddComponent<OpenCamera>();
        }

        /// <summary>
        /// The book catalogue, added over the main scene: its own UI root and camera, the shelf of
        /// covers, the book reader and the button back to the main scene.
        /// </summary>
        static void BuildMyBool()
        {
            // Its camera sees the book's widgets in pixels of a 1080 high screen, above the main UI.
            GameObject root = Add("Book Root", (Transform)null);
            root.layer = 5;
            Camera cam = Add<Camera>("Camera", root);
            cam.orthographic = true;
            cam.orthographicSize = 540f;
            cam.nearClipPlane = -10f;
            cam.farClipPlane = 10f;
            cam.depth = 2f;
            cam.gameObject.AddComponent<UICamera>();
            GameObject main = Add("BookMain", root);
            GameObject shelf = Add("Bookshelf", main);
            UIGrid grid = Add<UIGrid>("Grid", Add("Scroll View", shelf));
            grid.cellWidth = 400f;
            shelf.AddComponent<Bookshelf>();
            GameObject bookGo = Add("Book", main);
            Book book = bookGo.AddComponent<Book>();
            book.previousPage = Button("Prev", bookGo);
            book.previousPage.transform.localPosition = new Vector3(-800f, 0f, 0f);
            book.nextPage = Button("Next", bookGo);
            book.nextPage.transform.localPosition = new Vector3(800f, 0f, 0f);
            book.topBanner = Add("TopBanner", bookGo);
            book.topBanner.transform.localPosition = new Vector3(0f, 480f, 0f);
            book.back = Button("Back", book.topBanner);
            book.back.transform.localPosition = new Vector3(-860f, 0f, 0f);
            book.thumbnail = Button("Thumbnail", book.topBanner);
            book.readPic = Button("ReadPic", book.topBanner);
            book.thumbnail.transform.localPosition = book.readPic.transform.localPosition = new Vector3(860f, 0f, 0f);
            book.thumbnailPlaneScro = Add("ThumbnailScroll", bookGo);
            book.thumbnailPlanePref = Resources.Load<GameObject>("UIPref/Book/ThumbnailPlane");
            BookMainConCroller controller = main.AddComponent<BookMainConCroller>();
            controller.bookshelf = shelf;
            controller.book = bookGo;
            controller.backMainButton = Button("BackMain", main);
            controller.backMainButton.transform.localPosition = new Vector3(-860f, 480f, 0f);
        }
    }
}
