/*
 * Declares two option enums: where baked output goes, and whether the renderer is a plain or
 * skinned mesh renderer.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }


}
