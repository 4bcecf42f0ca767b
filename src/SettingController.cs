/*
 * Drives the settings panel: music and sound toggles, an about pane, and more-games, back and quit
 * buttons. Awake finds the parts by name, and Start shows the current state and wires up the
 * clicks. Each toggle click flips its PlayerPrefs key, redraws through Show and then calls
 * AudioManager.Start. Quitting depends on SDKManager flags, which decide whether a package is
 * shown first and whether the SDK's quit window or Application.Quit ends the game.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 设置界面
/// </summary>
public class SettingController : MonoBehaviour
{
    private GameObject music, sound,back,about,quitGame,aboutBack,aboutPlane,moreGame;

    private Text aboutText;
    void Awake()
    {
        music = UITools.RecursiveSearch(transform, "MusicClose").gameObject;
        sound = UITools.RecursiveSearch(transform, "SoundClose").gameObject;
        back = UITools.RecursiveSearch(transform, "Back").gameObject;
        about = UITools.RecursiveSearch(transform, "About").gameObject;
        quitGame = UITools.RecursiveSearch(transform, "QuitGame").gameObject;
        aboutBack = UITools.RecursiveSearch(transform, "AboutBack").gameObject;
        aboutPlane = UITools.RecursiveSearch(transform, "AboutPlane").gameObject;
        moreGame = UITools.RecursiveSearch(transform, "MoreGame").gameObject;
        aboutText = UITools.RecursiveSearch(transform, "AboutText").GetComponent<Text>();
    }

    void Start()
    {
        gameObject.SetActive(true);
        Show();
        UIEventListenerForUGUI.Get(back).onClick = OnClickBack;
        // Clicks are taken on the markers' parents, so a marker can be hidden without losing its
        // button.
        UIEventListenerForUGUI.Get(music.transform.parent.gameObject).onClick = OnClickMusic;
        UIEventListenerForUGUI.Get(sound.transform.parent.gameObject).onClick = OnClickSound;
        UIEventListenerForUGUI.Get(about).onClick = OnClickAbout;
        UIEventListenerForUGUI.Get(quitGame).onClick = OnClickQuit;
        UIEventListenerForUGUI.Get(aboutBack).onClick = OnClickAboutBack;
        UIEventListenerForUGUI.Get(moreGame).onClick = OnClickMoreGame;
    }

    /// <summary>
    /// Only logs pause and resume; nothing is stopped here.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Debug.Log("游戏暂停 一切停止");
        }
        else
        {
            Debug.Log("游戏开始  万物生机");
        }
    }

    //更多游戏 按钮回调
    private void OnClickMoreGame(GameObject go)
    {
        BaseSingleton<SDKManager>.Instance.MoreGames();
    }

    private void OnClickAboutBack(GameObject go)
    {
        aboutPlane.SetActive(false);
    }

    private void OnClickBack(GameObject go)
    {
        BaseSingleton<UIManager>.Instance.CloseUI();
    }

    private void OnClickMusic(GameObject go)
    {
        // A stored 1 becomes 0, and any other value becomes 1, including the 0 read for a missing
        // key.
        bool isMusic = PlayerPrefs.GetInt("Music") == 1 ?false : true;
        PlayerPrefs.SetInt("Music", isMusic ? 1 : 0);
        Show();
        BaseSingleton<AudioManager>.Instance.Start();
    }

    private void OnClickSound(GameObject go)
    {
        bool isSound = PlayerPrefs.GetInt("Sound") == 1 ? false : true;
        PlayerPrefs.SetInt("Sound", isSound ? 1 : 0);
        Show();
        BaseSingleton<AudioManager>.Instance.Start();
    }

    //关于 按钮回调
    private void OnClickAbout(GameObject go)
    {
        // When the SDK gives no AboutContent, the text keeps its previous content.
        if (BaseSingleton<SDKManager>.Instance.AboutContent != null)
        {
            aboutText.text =  BaseSingleton<SDKManager>.Instance.AboutContent;
        }
        aboutPlane.SetActive(true);
    }

    //退出游戏 按钮回调
    private void OnClickQuit(GameObject go)
    {
        // With IsOutShowPackage off, the game quits at once: through the SDK window if
        // IsSetQuitGames is set, otherwise through Application.Quit.
        if (!BaseSingleton<SDKManager>.Instance.IsOutShowPackage)
        {
            if (!BaseSingleton<SDKManager>.Instance.IsSetQuitGames)
            {
                Application.Quit();
            }
            else
            {
                //SDK退出窗口（按钮回调）
                BaseSingleton<SDKManager>.Instance.QuitGames();
            }
        }
        else
        {
            // GiftId is cast to a package type. Once the package returns, the callback makes the
            // same quit choice as above.
            LocalModel.Instance.SDKPackage((LocalModel.EPackageType)BaseSingleton<SDKManager>.Instance.GiftId,
                LocalModel.EPackageType.None, LocalModel.EPackageType.None, delegate()
                {
                   //插页返回回调 退出游戏
                   //判断是否清完界面退出游戏,以SDK是否调用QuitGame接口为依据
                    if (!BaseSingleton<SDKManager>.Instance.IsSetQuitGames)
                    {
                        Application.Quit();
                    }
                    else
                    {
                        //SDK退出窗口（按钮回调）
                        BaseSingleton<SDKManager>.Instance.QuitGames();
                    }
                }, LocalModel.EPackageType.None);
        }


    }
    private void Show()
    {
        // A marker is shown whenever its key is not 1; for example, Music = 0 shows MusicClose and
        // Music = 1 hides it.
        bool isMusic = PlayerPrefs.GetInt("Music") == 1 ? false : true;
        music.SetActive(isMusic);
        bool isSound = PlayerPrefs.GetInt("Sound") == 1 ? false : true;
        sound.SetActive(isSound);
        moreGame.SetActive(BaseSingleton<SDKManager>.Instance.IsShowMoreGames);
    }
}
