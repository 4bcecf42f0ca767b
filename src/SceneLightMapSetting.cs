/*
 * Stores the scene's lightmap mode and its far and near textures in serialized fields, then puts
 * them back into LightmapSettings when play starts. SaveSettings captures the current state and
 * asks every RendererLightMapSetting in the scene to save its own. Awake calls LoadSettings only
 * in play mode.
 */
using UnityEngine;

/// <summary>
/// 这个类需要放在最外层，最好制作成prefab，里面用到的数据需要保存
/// </summary>
public class SceneLightMapSetting : MonoBehaviour
{
    /// <summary>
    /// 远距离光照纹理
    /// </summary>
    public Texture2D[] lightmapFar;

    /// <summary>
    /// 近距离光照纹理
    /// </summary>
    public Texture2D[] lightmapNear;

    /// <summary>
    /// 绘图系统模式:单/双。模式不同，数据也不同
    /// </summary>
    public LightmapsMode mode;

    #region LightMapSetting
    /// <summary>
    /// 预制人工调好灯光贴图链接
    /// </summary>
    public void SaveSettings()
    {
        mode = LightmapSettings.lightmapsMode;

        // Clearing the arrays first means a scene without lightmaps saves null arrays, which
        // LoadSettings treats as length 0.
        lightmapFar = null;
        lightmapNear = null;
        if (LightmapSettings.lightmaps != null && LightmapSettings.lightmaps.Length > 0)
        {
            int nLen = LightmapSettings.lightmaps.Length;
            lightmapFar = new Texture2D[nLen];
            lightmapNear = new Texture2D[nLen];

            for (int i = 0; i < nLen; i++)
            {
                lightmapFar[i] = LightmapSettings.lightmaps[i].lightmapFar;
                lightmapNear[i] = LightmapSettings.lightmaps[i].lightmapNear;
            }
        }

        //显示 父对象 隐藏 子对象 赋值
        RendererLightMapSetting[] Rs = FindObjectsOfType<RendererLightMapSetting>();
        foreach (RendererLightMapSetting R in Rs)
        {
            R.SaveSettings();
        }
    }

    /// <summary>
    /// 运行时加载灯光贴图
    /// </summary>
    public void LoadSettings()
    {
        //解决贴图没有被激活时 导致发光贴图错乱的情况
        LightmapSettings.lightmapsMode = mode;

        int nLenFar = lightmapFar == null ? 0 : lightmapFar.Length;
        int nLenNear = lightmapNear == null ? 0 : lightmapNear.Length;
        // The longer array sets the count: 3 far and 2 near textures give 3 entries, and the last
        // entry has only a far texture.
        int nLen = nLenFar < nLenNear ? nLenNear : nLenFar;

        LightmapData[] lightmaps = null;
        if (nLen > 0)
        {
            lightmaps = new LightmapData[nLen];
            for (int i = 0; i < nLen; i++)
            {
                lightmaps[i] = new LightmapData();

                if (i < nLenFar)
                {
                    lightmaps[i].lightmapFar = lightmapFar[i];
                }
                if (i < nLenNear)
                {
                    lightmaps[i].lightmapNear = lightmapNear[i];
                }
            }
            // When both arrays are empty this assignment is skipped, so the scene's current
            // lightmaps stay in place.
            LightmapSettings.lightmaps = lightmaps;
        }
    }

    /// <summary>
    /// 脚本被激活后调用， 当对象不被激活时不调用
    /// </summary>
    void OnEnable()
    {

    }

    /// <summary>
    /// 监听这个对象不被激活时调用
    /// </summary>
    void OnDisable()
    {

    }

    /// <summary>
    /// 当编辑模式启动时，对象自动激活，当对象自动机激活时 ，进入Awake模式，
    /// 所以 灯光设置在页面一加载就会赋值
    /// </summary>
    void Awake()
    {

        //预加载灯光 游戏里面如果使用动态灯光加载资源 灯光不会实时加载
        if (Application.isPlaying)
        {
            // In edit mode Awake leaves LightmapSettings alone, so the saved data is applied only
            // during play.
            LoadSettings();
        }

    }

    #endregion
}
