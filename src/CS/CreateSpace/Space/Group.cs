/*
 * Component that holds a name and a list of ProduceItemData records for a scene object.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.Data.Left;

namespace CS.CreateSpace.Space
{
    public class Group : MonoBehaviour
    {
        public string Name;

        public List<ProduceItemData> produceDataList = new List<ProduceItemData>();

    }



}
