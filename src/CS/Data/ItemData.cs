using UnityEngine;
using CS.Data.Left;

namespace CS.Data
{
    /// <summary>
    /// Links a placed object to its product record; TransformHelper.FindDataParent climbs to it.
    /// </summary>
    public class ItemData : MonoBehaviour
    {
        public ProduceItemData data;
    }
}
