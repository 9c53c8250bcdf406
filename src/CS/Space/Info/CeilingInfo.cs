/*
 * CreatorCeiling adds this to a ceiling root to record its visible plane and the outline points it
 * was built from.
 */
using UnityEngine;
using System.Collections.Generic;
namespace CS.Space.Info
{
    //吊顶组看的信息脚本
    public class CeilingInfo : MonoBehaviour
    {
        public GameObject ceiling;
        public List<Vector3> PointList = new List<Vector3>();
        public List<GameObject> boxCube = new List<GameObject>();



    }

}
