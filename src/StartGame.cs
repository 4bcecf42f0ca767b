/*
 * Title screen entry that pulses this object's scale, plays the main background music and logs an
 * analytics event, then loads sceneName when clickPlane is clicked.
 */
using UnityEngine;
using DG.Tweening;

using System;
using gamedef;

/// <summary>
/// 游戏开始入口
/// </summary>
public class StartGame : MonoBehaviour {
 
    public string sceneName;
    public Sprite bg;
    public CanvasGroup c;
    private int index;


    public GameObject clickPlane;



    void Start()
    {
        // Scales to 1.05 over half a second and back, looping forever.
        transform.DOScale(1.05f,0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        UIEventListenerForUGUI.Get(clickPlane).onClick = (go) =>
        {
            Debug.Log(LocalModel.Instance.guideState.ToString());
            // The tutorial event is sent only while the saved guide index is below the number of
            // guide entries.
            if (PlayerPrefs.GetInt("GuideIndex") < ConfigLoader.Config.GameGuide.Property.Count)
            {
                Umeng.Analytics.Event("Tutorials_0002");
            }
            LocalModel.Instance.LoadScene(sceneName);
        };
        AudioManager.Instance.PlayBackground(AudioManager.Type.bgmain);
        Umeng.Analytics.Event("Tutorials_0001");
    }


   

}
