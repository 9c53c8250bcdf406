// The scenes, built as the Unity scenes hold them: only the objects and references that the
// scripts find by name or get through public fields.
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilders
    {
        /// <summary>The scene a user meets first: the licence gate.</summary>
        public const string First = "Start";

        public static void Register()
        {
            Player.Scenes[First] = BuildStart;
            Player.Scenes["Login"] = BuildLogin;
            Player.Scenes["CheckUpdates"] = BuildCheckUpdates;
            Player.Scenes["MainSence"] = BuildMainSence;
            Player.Scenes["MyBool"] = BuildMyBool;
        }

        static GameObject Add(string name, GameObject parent)
        {
            return Add(name, parent.transform);
        }

        static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Add(name, parent).AddComponent<T>();
        }

        static GameObject Add(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent == null) return go;
            // What a scene holds under a root sits on the root's layer (NGUI's roots: the UI layer).
            go.transform.SetParent(parent, false);
            go.layer = parent.gameObject.layer;
            return go;
        }

        static void BuildStart()
        {
            GameObject root = Add("UI Root", (Transform)null);
            Add("Prompt", root.transform).AddComponent<UILabel>();
            Add("GameController", (Transform)null).AddComponent<GameControllerScript>();
        }

        /// <summary>The account scene: the start tween, the account page and the phone verification page.</summary>
        static void BuildLogin()
        {
            GameObject login = Add("Login", (Transform)null);
            GameObject start = Add("StartPanel", login);
            TweenPosition slide = start.AddComponent<TweenPosition>();
            slide.to = new Vector3(0f, 1200f, 0f);
            slide.duration = 2f;
            slide.enabled = false;
            start.AddComponent<UIPlayTween>().tweenTarget = start;
            GameObject panel = Add("Panel", login);
            panel.SetActive(false);
            GameObject user = Add("InputUser", panel);
            foreach (string input in new[] { "InputAccount", "InputPassword" }) Add<UIInput>(input, user);
            Add<BoxCollider>("ButtonRegisters", user);
            GameObject verify = Add("VerifyCode", panel);
            Add<UIInput>("InputTel", verify);
            Add<UIInput>("InputVerift", verify);
            GameObject getVerify = Add("ButtonGetVerify", verify);
            Add<UILabel>("LabelVerify", Add("Front", getVerify));
            GameObject back = Add("Back", getVerify);
            Add<UILabel>("LabelTime", back);
            back.SetActive(false);
            Add<BoxCollider>("ButtonConfirm", verify);
            Add<UILabel>("LabelDescribe", panel);
            login.AddComponent<CS.UI.Login>().register = login.AddComponent<CS.Logic.RegisterSceneController>();
        }
    }
}
