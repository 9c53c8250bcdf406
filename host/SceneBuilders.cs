// The scenes, built as the Unity scenes hold them: only the objects and references that the
// scripts find by name or get through public fields.
using UnityEngine;

namespace Host
{
    public static class SceneBuilders
    {
        /// <summary>The scene a user meets first: the licence gate.</summary>
        public const string First = "Start";

        public static void Register()
        {
            Player.Scenes[First] = BuildStart;
        }

        static GameObject Add(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static void BuildStart()
        {
            GameObject root = Add("UI Root", null);
            Add("Prompt", root.transform).AddComponent<UILabel>();
            Add("GameController", null).AddComponent<GameControllerScript>();
        }
    }
}
