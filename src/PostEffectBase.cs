using UnityEngine;

/// <summary>
/// Base for camera post effects that builds a Material from shader on the first read of _Material
/// and caches it. A missing or unsupported shader yields null, which is not cached, so each later
/// read tries again.
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class PostEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material _material;
    public Material _Material
    {
        get
        {
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }
            return _material;
        }
    }

protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }
        if (!shader.isSupported)
        {
            return null;
        }
        Material material = new Material(shader);
        // DontSave keeps the generated material out of saved scenes and assets.
        material.hideFlags = HideFlags.DontSave;
        if (material)
            return material;

        return null;
    }
}
