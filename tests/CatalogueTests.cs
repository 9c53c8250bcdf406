using System.Linq;
using CS.Data;
using CS.Data.SpaceData;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class CatalogueTests
    {
        const string Left = "UI Root/MainRoot/Left/";
        const string Menu = "UI Root/DrawWallScene(Clone)/DrawMenu/";
        const string Window = Menu + "Left/InputParameterWindow(Clone)/";
        readonly ITestOutputHelper log;
        public CatalogueTests(ITestOutputHelper log) { this.log = log; }

        static Session Built()
        {
            return new Session("CheckUpdates").Do("wait 2", "click UpdateTip(Clone)/Yes", "wait 3",
                "click UI Root/MainRoot/Top/AnchorTop/DrawWall", "frames 2", "click " + Menu + "Left/DrawByParameter",
                "type " + Window + "LegthText 4000", "type " + Window + "widthText 3000", "click " + Window + "SureButton",
                "click " + Menu + "Right/Complete", "frames 2");
        }

        [Fact]
        public void Debug()
        {
            using (Session s = Built())
            {
                s.Do("click " + Left + "ProduceType/Grid/product", "frames 2");
                GameObject item = s.Find(Left + "SeriousAndProduce/Produce/Grid/Item0");
                log.WriteLine("item " + UICamera.ScreenPointOf(item) + " " + item.GetComponent<BoxCollider>().size + " " + item.layer);
                RaycastHit hit;
                log.WriteLine("ray " + UICamera.Raycast(UICamera.ScreenPointOf(item), out hit) + " " + (hit.collider ? hit.collider.name : ""));
                log.WriteLine("ray2 " + UICamera.Raycast(new Vector3(960, 540, 0), out hit) + " " + (hit.collider ? hit.collider.name : "") + hit.point);
                s.Do("drop " + Left + "SeriousAndProduce/Produce/Grid/Item0 960 540", "frames 2");
                log.WriteLine(s.Output.ToString());
                log.WriteLine(Host.Shell.Show("Room"));
            }
        }
    }
}
