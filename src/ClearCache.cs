/*
 * On start, empties the application's whole asset bundle download cache.
 */
using UnityEngine;

public class ClearCache : MonoBehaviour
{
    void Start(){
        Caching.CleanCache();
    }
}
