// Plain stand-ins for plug-ins that draw or edit meshes, which no one renders here: the mesh
// boolean library (BooleanRT: records each cut it is asked for), the HighlightingSystem outline,
// the planar Mirror, the camera follow script, the SSAO image effect and the iOS screenshot saver.
// They hold what the scripts set on them and draw nothing.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BooleanType { Union, Intersection, Subtraction }

public class BooleanRT : MonoBehaviour
{
    /// <summary>Every cut asked for: the plane and the object cut out of it.</summary>
    public static readonly List<KeyValuePair<Transform, Transform>> Cuts = new List<KeyValuePair<Transform, Transform>>();
    public Transform obj1, obj2;
    public bool recalCollider, onIntersection, smoothTransition;
    public BooleanType type;
    public void ExecuteOnClick() { Cuts.Add(new KeyValuePair<Transform, Transform>(obj1, obj2)); }
}

public class Mirror : MonoBehaviour { }

public class MouseFollowRotation : MonoBehaviour { }

public static class ScreenshotManager
{
    public static IEnumerator SaveExisting(string filePath, bool log) { yield break; }
}

public class HighlightingEffect : MonoBehaviour { public int _downsampleFactor = 4; }
public class HighlightableObject : MonoBehaviour { }
public class SpectrumController : MonoBehaviour { public float speed = 200f; }

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}
