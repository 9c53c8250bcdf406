/*
 * Keeps in other the parent of the last wall-tagged trigger this object entered; nothing here
 * clears it on exit.
 */
using UnityEngine;

public class ModelCollision : MonoBehaviour {
    /// <summary>
    /// 碰到的其他物体
    /// </summary>
    public GameObject other;
    void OnTriggerEnter(Collider collision)
    {
        if(collision.gameObject.tag==SceneInfo.wallTag)
        {
            other = collision.transform.parent.gameObject;
        }
    }
}
