using UnityEngine;

/// <summary>
/// Kept on a lightmapped renderer; SceneLightMapSetting.SaveSettings asks it to record the
/// renderer's lightmap slot.
/// </summary>
public class RendererLightMapSetting : MonoBehaviour
{
    public int lightmapIndex;
    public Vector4 lightmapScaleOffset;

    public void SaveSettings()
    {
        Renderer r = GetComponent<Renderer>();
        lightmapIndex = r.lightmapIndex;
        lightmapScaleOffset = r.lightmapScaleOffset;
    }
}
