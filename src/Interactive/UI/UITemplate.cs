/*
 * Singleton that holds a product's type, price, series, style, picture texture and prefab as plain
 * settable properties, with no logic of its own.
 */
using UnityEngine;
using CS.Space.Info;
using CS.Data.Left;
using DevelopEngine;

namespace Interactive.UI
{
    public class UITemplate : MonoSingleton<UITemplate>
    {
        public string Type { set; get; }
        public string Price { set; get; }
        public string Series { set; get; }
        public string Style { set; get; }

        public Texture Texture { set; get; }

        public GameObject Prefab { set; get; }

        private void LoadPrefsb(ProduceItemData itemData)
        {
        }


    }
}
