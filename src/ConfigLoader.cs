using UnityEngine;
using System.Collections;
using gamedef;
using System.IO;
using ProtoBuf;
using System;

/// <summary>
/// Holds the single deserialized ClientConfig and raises ConfigLoadFinish once it has been read.
/// </summary>
public class ConfigLoader
{
    public static event System.Action ConfigLoadFinish;

    private static ClientConfig config;

    public static ClientConfig Config
    {
        get
        {
            // Logs but still returns null, so callers that read it too early fail at their own
            // dereference.
            if(config == null)
            {
                Debug.LogError("配置文件没有加载正确");
            }
            return config;
        }
    }

    /// <summary>
    /// Must run as a coroutine; Config stays null until this has yielded and finished.
    /// </summary>
    public static IEnumerator LoadConfig(string filename)
    {
        string final = Path.Combine(GetAppDataPath(), filename);
        WWW w = new WWW(final);
        yield return w;
        // A failed load is logged and ends here, so ConfigLoadFinish is raised only for a config
        // that was read.
        if(w.error != null)
        {
            Debug.LogError("加载失败" + w.url + "\n错误信息:"+ w.error);
            yield break;
        }
        MemoryStream stream = new MemoryStream(w.bytes);
        config = Serializer.Deserialize<ClientConfig>(stream);

        if(ConfigLoadFinish != null)
        {
            ConfigLoadFinish();
        }

    }

    static string GetAppDataPath()
    {
        // The file is read from StreamingAssets, which WWW can read even where it sits inside a
        // packed archive.
        return Application.streamingAssetsPath;
    }
}
