/*
 * Declares shared Mesh Baker core types. TextureBlender is the contract a shader-specific blender
 * implements: a shader-name test, hooks called per material and per pixel, a property-equality
 * check, and a fallback color for a material with no texture. Two progress delegates and several
 * option enums complete the file.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public interface TextureBlender
    {
        bool DoesShaderNameMatch(string shaderName);

        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);

        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);

        bool NonTexturePropertiesAreEqual(Material a, Material b);

        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);

        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
    }

    public delegate void ProgressUpdateDelegate(string msg, float progress);

    /// <summary>
    /// Same signature as ProgressUpdateDelegate except that it returns a bool, so the caller gets a
    /// result back from each report.
    /// </summary>
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust
    }

    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout,
        copy_UV2_unchanged_to_separate_rects
    }

    /// <summary>
    /// Members run from none to trace in order, so their integer values rise from 0 to 5.
    /// </summary>
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }

    public enum MB_ObjsToCombineTypes
    {
        prefabOnly,
        sceneObjOnly,
        dontCare
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }
}
