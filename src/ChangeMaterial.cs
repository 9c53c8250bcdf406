/*
 * Static helpers that retune a Material in place and return the same instance. ResetMaterial takes
 * a class from the texture name's prefix before the first underscore (leather, cloth, metal, wood)
 * and sets metallic and glossiness for it. It also softens the bump and detail normal scales and
 * recolours near-white or textured materials. ResetMaterial2 switches the shader to the one held
 * by CommentData and tints the colour, and for untextured materials it supplies textures from
 * CommentData.
 */
using CS.Data.SpaceData;
using UnityEngine;
using System.Collections.Generic;
using DevelopEngine;


public class ChangeMaterial
{
    private static Shader shader;
    private static Shader harder;
    static float whileValue = 0.8f;

    private static Dictionary<string, int> df;

    public static Material ResetMaterial2(Material material)
    {
        string textureName = string.Empty;
        Color color = material.GetColor("_Color");

        if (material.mainTexture != null)
        {
            textureName = material.mainTexture.name;
        }
        float metallicValue = 0.4431f;
        float glossMapScaleValue = 0.5529f;
        float fresnel1 = 1.00f;
        // The tint keeps the material's own alpha.
        material.SetColor("_Color", new Color(0.6823f, 0.6823f, 0.6431f, material.color.a));
        // A textured material keeps its main texture and only gets Fresnel and specular values; an
        // untextured one is given diffuse, cube and mask textures.
        if (textureName != string.Empty)
        {

            material.shader = MonoSingleton<CommentData>.Instance.bumpedSpecularIBL;
            material.SetFloat("_Fresnel", fresnel1);
            material.SetColor("_SpecColor", new Color(glossMapScaleValue, glossMapScaleValue, glossMapScaleValue, 1));

        }
        else
        {
            material.shader = MonoSingleton<CommentData>.Instance.bumpedSpecularIBL;
            material.SetTexture("_MainTex", MonoSingleton<CommentData>.Instance.diffuse);
            material.SetTexture("_Cube", MonoSingleton<CommentData>.Instance.cubemapStudioGrey);
            material.SetTexture("_Spec_Gloss_Reflec_Masks", MonoSingleton<CommentData>.Instance.normal);
        }

        return material;
    }

    public static Material ResetMaterial(Material material)
    {
        Texture texture = material.mainTexture;
        string textureName = texture != null ? texture.name : string.Empty;
        string materialClass = string.Empty;
        // A name with no underscore leaves materialClass empty, so the default case keeps both
        // values at -1 and neither property is set. Example: "Wood_Oak" gives "wood", so metallic
        // 0 and gloss 0.7.
        if (textureName.IndexOf("_") != -1)
        {
            materialClass = textureName.Split('_')[0];
        }

        float metallicValue = -1;
        float glossValue = -1;
        materialClass = materialClass.ToLower();
		// Only leather clears this flag, so any other textured material ends up with a white
		// colour.
		bool isblackwhite = true;
        switch (materialClass)
        {
            case "leather":
                metallicValue = 0;
                glossValue = 0.7f;
                isblackwhite = false;
                break;
            case "cloth":
                metallicValue = 0.15f;
                glossValue = 0f;
                break;
            case "metal":
                metallicValue = 0.5f;
                glossValue = 0.8f;
                break;
            case "wood":
                metallicValue = 0.00f;
                glossValue = 0.7f;
                break;
            default:
                break;
        }
        // An exact, case-sensitive match applied after the switch, overriding the leather values.
        if (textureName == "Leather_04")
        {
            glossValue = 0.7f;
            metallicValue = 0.2f;
        }
        if (metallicValue != -1)
        {
            material.SetFloat("_Metallic", metallicValue);
        }

        if (glossValue != -1)
        {
            material.SetFloat("_Glossiness", glossValue);
        }
        material.SetFloat("_DetailNormalMapScale", 0.1f);
        material.SetFloat("_BumpScale", 0.1f);

        Color color = material.color; //第一组材料
        // Colours with every channel above 0.98 become an off-white; the textured-white check
        // below runs afterwards and wins when both apply.
        if (color.r > 0.98f && color.g > 0.98f && color.b > 0.98f)
        {
            material.SetColor("_Color", new Color(0.847f, 0.84f, 0.8156f, color.a));
        }
		if (isblackwhite && textureName != string.Empty)
		{
			material.SetColor("_Color", new Color(1f, 1f, 1f, color.a));
		}
       return material;
    }

   
}
