/*
 * Runs the update check, the loaders and the catalogue data through scripted scene sessions. A
 * Session is opened on a scene and driven by Do commands such as wait, frames, click, scene and
 * network off. The asserts then read PlayerPrefs, Unity's bundle cache, files in persistent
 * storage and which UI objects are active. Session.Updated() yields a session whose persistent
 * data already holds a finished update. A later Session built on its Persistent path starts from
 * that saved state. Other tests call the loaders, ContentServer and SaveXML directly, and each
 * session is disposed by its using block.
 */
using System.IO;
using System.Linq;
using System.Xml;
using CS.Data.Left;
using Host;
using LitJson;
using Stubs;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The update check against the content server, the bundles and the catalogue data (jobs B1-B4).</summary>
    public class UpdateTests
    {
        const string WindowTab = "UI Root/MainRoot/Left/ProduceType/Grid/window/select";
        const string ProductTab = "UI Root/MainRoot/Left/ProduceType/Grid/product";
        const string Lasting = "UI Root/warningMessage/LastingRemind/LastingLabel";
        /// <summary>
        /// Seven dash-separated section names, in the order the saved paths, the saved versions and
        /// the server's ver array follow.
        /// </summary>
        const string Names = "window-environment-product-decoration-model-book-texture";
        /// <summary>
        /// Repository copy of the catalogue. Tests copy it into persistent storage because that is
        /// where the loaders read it.
        /// </summary>
        static readonly string Produce = Path.Combine(World.Root, "Assets", "Resources", "data", "produce.xml");


        [Fact]
        public void B1_NewerBundlesBringUpdateTip_YesDownloadsThemAndOpensTheCatalogue()
        {
            using (var s = new Session("CheckUpdates"))
            {
                s.Do("wait 2");
                Assert.True(s.Active("UpdateTip(Clone)/Yes"));
                s.Do("click UpdateTip(Clone)/Yes", "wait 3");
                // path.txt holds the downloaded bundle paths joined by '-'. The sixth
                // '/'-separated segment of each path must be the bundle file name, in Names order.
                string[] paths = PlayerPrefs.GetString("path.txt").Split('-');
                Assert.Equal(Names.Split('-').Select(n => n + ".unity3d"), paths.Select(p => p.Split('/')[5]));
                Assert.Equal(Enumerable.Repeat("V1.0.1", 7), PlayerPrefs.GetString("ver.txt").Split('-'));
                // Every downloaded bundle must sit in Unity's cache under version 1.
                Assert.All(paths, p => Assert.True(Caching.IsVersionCached(p, 1)));
                Assert.True(File.Exists(Path.Combine(s.Persistent, "produce.xml")));
                Assert.Null(s.Find("UpdateTip(Clone)"));
                Assert.True(s.Active(WindowTab));
                Assert.False(s.Active("UI Root/MainRoot/Left/ProduceType/Grid/product/select"));
                Assert.Equal(3, LoadProduceAndSeriousData.Instance().doorsWindows.ProduceItemList.Count);
                // A second update in the same run saves the same lists, not the old ones run together with the new.
                VersionInfo.Instance.SaveData();
                s.Do("wait 3");
                Assert.Equal(paths, PlayerPrefs.GetString("path.txt").Split('-'));
                Assert.Equal(Enumerable.Repeat("V1.0.1", 7), PlayerPrefs.GetString("ver.txt").Split('-'));
            }
        }

        [Fact]
        public void B1_NoWithNothingSavedLoadsNothing_AnUpToDateClientGoesStraightOn()
        {
            using (var s = new Session("CheckUpdates"))
            {
                // Declining the update with no local data shows the empty-data message on the
                // Lasting label and never opens the catalogue tabs.
                s.Do("wait 2", "click UpdateTip(Clone)/No", "frames 2");
                Assert.Equal("本地数据为空,请重新登录后下载", s.Label(Lasting));
                Assert.Null(s.Find(WindowTab));
            }
            // The second session shares the first one's persistent folder. Its versions are
            // current, so no tip appears and the window tab opens within three seconds.
            using (Session first = Session.Updated())
            using (var again = new Session("CheckUpdates", first.Persistent))
            {
                again.Do("wait 3");
                Assert.Null(again.Find("UpdateTip(Clone)"));
                Assert.True(again.Active(WindowTab));
            }
        }

        [Fact]
        public void B2_OfflineLoadsTheCachedBundles_WithoutSavedListsAsksToDownload()
        {
            using (var s = new Session())
            {
                // The network is cut before the scene loads, so the check starts offline. With no
                // saved lists, the Remind label asks for a download.
                s.Do("network off", "scene CheckUpdates", "frames 2");
                Assert.Equal("资源未下载完成,请重新登录下载", s.Label("UI Root/warningMessage/Remind/RemindLabel"));
            }
            using (Session first = Session.Updated())
            using (var again = new Session(SceneBuilders.First, first.Persistent))
            {
                again.Do("network off", "scene CheckUpdates", "frames 2");
                Assert.Equal("未联网,加载本地资源", again.Label(Lasting));
                again.Do("wait 7");
                Assert.True(again.Active(WindowTab));
                Assert.True(LoadProduceAndSeriousData.Instance().LoadDataBol);
            }
        }

        [Fact]
        public void B3_CatalogueFillsTheFourSectionsAndFindsProductsById()
        {
            using (var s = new Session())
            {
                File.Copy(Produce, Path.Combine(Application.persistentDataPath, "produce.xml"));
                LoadProduceAndSeriousData data = LoadProduceAndSeriousData.Instance();
                // loadData reads the produce.xml copied just above; without that copy the counts
                // below could not hold.
                data.loadData();
                Assert.True(data.LoadDataBol);
                // Item counts per section, in the order doorsWindows, environment, products,
                // decoration.
                Assert.Equal(new[] { 3, 3, 4, 3 }, new[] { data.doorsWindows, data.environment, data.products, data.decoration }.Select(l => l.ProduceItemList.Count));
                Assert.Equal(new[] { "门", "窗" }, data.doorsWindows.SeriousItemList.Select(x => x.seriousName));
                // The lookup matches both section and model id. An id from another section or an
                // unknown id yields null, as the last two asserts check.
                ProduceItemData w = data.GetDataByTypeAndModelID(ProduceTypeEnum.window, "W002");
                Assert.Equal(("window02", "window", "2", "Wall", 1500f, ModelType.TOGROUNDWINDOW, true), (w.model, w.produceType, w.seriousID, w.tag, w.price, w.modelType, w.depth));
                Assert.True(data.GetDataByTypeAndModelID(ProduceTypeEnum.environment, "E002").isImage);
                Assert.Null(data.GetDataByTypeAndModelID(ProduceTypeEnum.product, "W002"));
                Assert.Null(data.GetDataByTypeAndModelID(ProduceTypeEnum.window, "X999"));
            }
        }

        [Fact]
        public void B4_LocalLoadersReadTheStreamingAssetsBundles_ClearCacheEmptiesTheCache()
        {
            using (var s = new Session("MainSence"))
            {
                File.Copy(Produce, Path.Combine(Application.persistentDataPath, "produce.xml"));
                // LoadAll is a coroutine, so it only runs once started on the loader and given
                // scene time by the wait.
                LoadFromLocalData.Instance.StartCoroutine(LoadFromLocalData.Instance.LoadAll());
                s.Do("wait 8");
                Assert.True(s.Active(WindowTab));
                // With its bundles cached, each LoadAll opens the window tab once: a tab picked just after stays.
                LoadFromLocalData.Instance.StartCoroutine(LoadFromLocalData.Instance.LoadAll());
                // The product tab is clicked two frames after the second LoadAll. If that LoadAll
                // reopened the window tab, the selection would not survive the eight frames.
                s.Do("frames 2", "click " + ProductTab, "frames 8");
                Assert.True(s.Active(ProductTab + "/select"));
                // LoadLocalData must show the same behaviour as LoadFromLocalData: a first full
                // load, then a second load that does not steal a later tab choice.
                LoadLocalData.Instance.StartCoroutine(LoadLocalData.Instance.LoadAll());
                s.Do("wait 8");
                LoadLocalData.Instance.StartCoroutine(LoadLocalData.Instance.LoadAll());
                s.Do("frames 2", "click " + ProductTab, "frames 8");
                Assert.True(s.Active(ProductTab + "/select"));
                // InstanModel returns the model at index 0 and a BoxCube at index 1 whose mesh
                // bounds span 1.4 by 0.7 by 0.75. The model's part wood_zm_01 carries a
                // MeshCollider.
                GameObject[] desk = LoadFromLocalData.Instance.InstanModel(new ProduceItemData { produceType = "product", model = "desk01" });
                Assert.Equal("BoxCube", desk[1].name);
                Assert.Equal(new Vector3(1.4f, 0.7f, 0.75f), desk[1].GetComponent<MeshFilter>().sharedMesh.bounds.size);
                Assert.NotNull(desk[0].transform.Find("wood_zm_01").GetComponent<MeshCollider>());
                Assert.Equal(8, LoadFromLocalData.Instance.LoadTexture("texture", "wood_zm_oak").width);
                // getXML takes a bundle name and an asset name; the template list has two style
                // nodes.
                Assert.Equal(2, LoadFromLocalData.Instance.getXML("model", "templateList.xml").SelectNodes("data/style").Count);
                GameObject[] door = LoadLocalData.Instance.InstanModel(new ProduceItemData { produceType = "window", model = "door01" });
                Assert.Equal("BoxCube", door[1].name);
                Assert.Equal(2, LoadLocalData.Instance.getXML("book", "MyBookList.xml").SelectNodes("data/book").Count);
                string url = LoadFromLocalData.Instance.path + "texture.unity3d";
                Assert.True(Caching.IsVersionCached(url, 1));
                // Adding a ClearCache component is enough to empty the cache within one frame, so
                // the texture bundle is no longer cached at version 1.
                new GameObject("Clear").AddComponent<ClearCache>();
                s.Do("frames 1");
                Assert.False(Caching.IsVersionCached(url, 1));
                ClearAll.ClearUnUsed();
            }
        }

        [Fact]
        public void B4_LoadersTextureTheModelGiven_AndUnloadTheirBundleBeforeTakingTheSwatchesOne()
        {
            using (Session s = Session.Updated())
            {
                // textList maps a part name to the texture it should wear.
                var desk = new ProduceItemData { produceType = "product", model = "desk01" };
                desk.textList["wood_zm_01"] = "wood_zm_walnut";
                GameObject first = SelectModel.Instance.InstanModel(desk)[0];
                // Each loader instantiates twice before retexturing the first copy. The second
                // instantiation must not stop the earlier object from taking the walnut texture.
                SelectModel.Instance.InstanModel(desk);
                SelectModel.Instance.ChangeModelTex(first, desk);
                Assert.Equal("wood_zm_walnut", Top(first));
                first = LoadLocalData.Instance.InstanModel(desk)[0];
                LoadLocalData.Instance.InstanModel(desk);
                LoadLocalData.Instance.ChangeModelTex(first, desk);
                Assert.Equal("wood_zm_walnut", Top(first));
                first = LoadFromLocalData.Instance.InstanModel(desk)[0];
                LoadFromLocalData.Instance.InstanModel(desk);
                LoadFromLocalData.Instance.ChangeModelTex(first, desk);
                Assert.Equal("wood_zm_walnut", Top(first));
                // A door's bundle held while the part swatches load the texture bundle.
                LoadLocalData.Instance.InstanModel(new ProduceItemData { produceType = "window", model = "door01" });
                // A reference is kept to the bundle the door load left open. Unity's == null is
                // true once that bundle object has been destroyed.
                AssetBundle doors = LoadLocalData.Instance.www.assetBundle;
                // Loading the swatches while the door bundle is still held is the case under test.
                // The next InstanModel must have unloaded that bundle, so the held reference
                // compares equal to null.
                CreateTexture.Instance.Load(new GameObject("Swatches", typeof(UIGrid)), "wood_zm_010");
                s.Do("frames 1");
                LoadLocalData.Instance.InstanModel(desk);
                Assert.True(doors == null);
            }
        }

        /// <summary>
        /// Returns the main texture name of the desk's wood_zm_01 part, or null when that material
        /// has no texture.
        /// </summary>
        static string Top(GameObject desk) { return desk.transform.Find("wood_zm_01").GetComponent<Renderer>().material.mainTexture?.name; }

        [Fact]
        public void B4_TheEditorVersionStampChangesTheServersAnswer()
        {
            using (var s = new Session())
            {
                // The server reads a copy of produce.xml under the session's own Assets folder, so
                // stamping versions never touches the repository file.
                string assets = Path.Combine(s.Persistent, "Assets"), copy = Path.Combine(assets, "Resources", "data", "produce.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(Produce, copy);
                var server = new ContentServer(18699, Path.Combine(World.Root, "Assets", "Bundles"), copy);
                // With no versions sent, the server answers id 1 and lists all seven versions.
                // Sending those versions back gives id 3.
                JsonData first = JsonMapper.ToObject(server.Update(Names, ""));
                Assert.Equal("1", first["id"].ToString());
                string held = string.Join("-", Enumerable.Range(0, 7).Select(i => first["data"]["ver"][i].ToString()));
                Assert.Equal("3", JsonMapper.ToObject(server.Update(Names, held))["id"].ToString());
                // Pointing the player data path at the copy's Assets folder makes UpdateVersion
                // stamp the file the server reads.
                Player.DataPath = assets;
                VersionManger.UpdateVersion("product", 12);
                // Only the stamped section changes: product, third in Names, now reads V1.1.2 and
                // the server answers id 2. Window stays at V1.0.1.
                JsonData newer = JsonMapper.ToObject(server.Update(Names, held));
                Assert.Equal("2", newer["id"].ToString());
                Assert.Equal("V1.1.2", newer["data"]["ver"][2].ToString());
                Assert.Equal("V1.0.1", newer["data"]["ver"][0].ToString());
                // A list naming a section the server does not know gets id 0.
                Assert.Equal("0", JsonMapper.ToObject(server.Update("window-chair", ""))["id"].ToString());
            }
        }

        [Fact]
        public void SaveXmlReplacesOnlyTheSectionsWhoseVersionChanged()
        {
            using (var s = new Session())
            {
                string local = Path.Combine(Application.persistentDataPath, "produce.xml");
                // The local file has all four sections at version 1 and no produce entries, so any
                // copied entries can only come from the server document.
                File.WriteAllText(local, "<data><doorsWindows version=\"1\" /><environment version=\"1\" /><products version=\"1\" /><decoration version=\"1\" /></data>");
                var fromServer = new XmlDocument();
                fromServer.Load(Produce);
                ((XmlElement)fromServer.SelectSingleNode("data/doorsWindows")).SetAttribute("version", "2");
                // SaveXML takes the server's catalogue from VersionInfo, so this must be set
                // before UpdateVersion runs.
                VersionInfo.Instance.xml = fromServer;
                SaveXML.UpdateVersion("doorsWindows");
                SaveXML.UpdateVersion("products");
                var merged = new XmlDocument();
                merged.Load(local);
                // doorsWindows, raised to version 2, is replaced whole: three entries and the new
                // version. products keeps no entries even though UpdateVersion was called for it.
                Assert.Equal(3, merged.SelectNodes("data/doorsWindows/produce").Count);
                Assert.Equal("2", ((XmlElement)merged.SelectSingleNode("data/doorsWindows")).GetAttribute("version"));
                Assert.Equal(0, merged.SelectNodes("data/products/produce").Count);
            }
        }
    }
}
