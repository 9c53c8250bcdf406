using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Saving, opening and deleting schemes through the file menu (jobs F1-F3).</summary>
    public class SchemeTests
    {
        const string File_ = TopBarTests.Bar + "File ";
        const string Box = "UI Root/SaveScheme/";
        const string Rows = "UI Root/LoadScheme/Scroll View/Grid";

        static string Scheme(string name) { return Path.Combine(Player.DataPath, "Resources", "Model", name + ".xml"); }
        static string[] Listed(Session s) { return s.Find(Rows).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

        [Fact]
        public void F1_SaveAsksForANewName_SaveAsRefusesATakenOne()
        {
            using (Session s = TopBarTests.Main())
            {
                s.Do("popup " + File_ + "保存", "click " + Box + "Button_affirm");
                Assert.Equal("方案名不能为空", s.Label(Box + "Prompt"));
                s.Do("type " + Box + "Input plan", "click " + Box + "Button_affirm");
                Assert.Equal("保存成功", s.Label(Box + "Prompt"));
                Assert.True(File.Exists(Scheme("plan")));
                Assert.Contains("name=\"plan\"", File.ReadAllText(Scheme("MyScenarioList")));
                s.Do("wait 1.1");
                Assert.False(s.Active(Box));
                s.Do("popup " + File_ + "另存为", "type " + Box + "Input plan", "click " + Box + "Button_affirm");
                Assert.Equal("保存失败，该名称已存在", s.Label(Box + "Prompt"));
            }
        }

        [Fact]
        public void F3_DeleteRemovesTheFileTheRowAndTheListEntry()
        {
            using (Session s = TopBarTests.Main())
            {
                s.Do("popup " + File_ + "另存为", "type " + Box + "Input plan", "click " + Box + "Button_affirm", "wait 1.1",
                    "popup " + File_ + "打开");
                Assert.Equal(new[] { "plan" }, Listed(s));
                s.Do("click " + Rows + "/LoadButton/Button2", "frames 1");
                Assert.False(File.Exists(Scheme("plan")));
                Assert.Empty(Listed(s));
                s.Do("click UI Root/LoadScheme/BGCollider", "popup " + File_ + "另存为", "popup " + File_ + "打开");
                Assert.Equal(new[] { "暂时没有保存项目" }, Listed(s));
            }
        }
    }
}
