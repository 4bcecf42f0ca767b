/*
 * Plays game audio through two AudioSources, a looping background source and an effects source,
 * and finds each clip by matching its name to a Type member name. Start restores the Music and
 * Sound mute flags from PlayerPrefs. PlaySound reuses the effects source, so a new call cuts off
 * the previous effect. PlayOneKeyShot instead plays a separate one-shot at the UI camera.
 */
using UnityEngine;

/// <summary>
/// 游戏里面公用的音效播放器，游戏中某些地方如果需要专门声音播放器请单独放置
/// </summary>
public class AudioManager : BaseSingleton<AudioManager> {

    #region 字段

    /// <summary>
    /// 背景音乐种类
    /// </summary>
    public AudioClip [] backgroundClips;

    /// <summary>
    /// 声音
    /// </summary>
    public AudioClip[] soundClips;

    /// <summary>
    /// 播放背景的播放器
    /// </summary>
    public AudioSource background;

    /// <summary>
    /// 音效的播放器
    /// </summary>
    public AudioSource sound;

    /// <summary>
    /// Lookups use the member name, not its numeric value. From 50005 on, members such as ui_card
    /// take 50006 and count up by one. BLZBSkill reaches the names with a leading underscore by
    /// calling Enum.Parse on an underscore plus the upper-cased icon name.
    /// </summary>
    public enum Type
    {
        bgmain, bgGame, bgShop, ui_click003, battleReady, Battle_Win, Battle_Lose, TX_BLZB, TX_PTZB, TX_CMZB, TX_XCZB, TX_XGZB, TX_MTZB, map, battle, towerBuild, FFCXJ, DJFXZ, LXHDJ, AGZDD, QYDHS,
        TLPFZ, boss_alert, _FFCXJ, _DJFXZ, _LXHDJ, _AGZDD, _QYDHS, _TLPFZ, BD, LTHP, SGDL, NL, BC, HQ, RD, mechaAttack1, mechaAttack2, mechaAttack3, xgzbAttack, ptzbAttack, towerAttack1, towerAttack2
        , creepDie1, creepDie2, creepDie3, mechaLevel, mapSkillLevelUp, mapSkillUnLock, mechaPoss, HeroComing, ui_dajiang, ui_getgold, ui_getheart,
        jinhuolin_Fight = 1001,
        hongfenghuang_Fight = 1002,
        tianshenjingang_Fight = 1003,

        jinhuolin_bianshen = 50001,
        huofenghuang_bianshen = 50002,
        tianshenjingang_bianshen = 50003,

        ui_levelUp = 50004,
        ui_fight002 = 50005,
        ui_card,
        //战场音效
        battle_boom03,
        lose,
        getTool,
        rush,
        sheld02,
        sheld03,
        block_attack03,
        block_attack01,
        dieFemale,
        dieMale,
        jumpFemale,
        jumpMale,
        role_jump06,
        warn,
        sound_ui_018,
        sound_ui_019,
        ui_reward01,

        OpenBox,
        GetReward,

        OpenTowerWindow,
        TowerUpLevel,
        UnlockMecha,
        UnlockTowerOrSkill,
        OpenPackage,
        hasBuy
    }
    #endregion

    #region 方法
    public void Start()
    {
        if (PlayerPrefs.HasKey("Music"))
        {
            // A stored 1 means unmuted, and any other value mutes.
            bool musicMute=PlayerPrefs.GetInt("Music") == 1 ? false : true;
            background.mute = musicMute;
        }
        else 
        {
            // With no saved key, audio starts unmuted and 1 is stored.
            background.mute = false;
            PlayerPrefs.SetInt("Music", 1);
        }

        if (PlayerPrefs.HasKey("Sound")) 
        {
            bool soundMute= PlayerPrefs.GetInt("Sound") == 1 ? false : true;
            sound.mute = soundMute;
        } 
        else 
        {
            sound.mute = false;
            PlayerPrefs.SetInt("Sound",1);
        }
    }
    /// <summary>
    /// 背景音乐种类
    /// </summary>
    public void PlayBackground(Type type, bool isLoop = true)
    {
        foreach (var clip in backgroundClips)
        {
            // When no clip matches, the source keeps its previous clip and plays that one again.
            if (clip.name == type.ToString())
            {
                background.clip = clip;
                break;
            }
        }
        background.loop = isLoop;
        background.Play();
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySound(Type type)
    {
        sound.clip = GetSoundClip(type);
        sound.Play();
    }

    /// <summary>
    /// 获取音效片段
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public AudioClip GetSoundClip(Type type)
    {
        foreach (var clip in soundClips)
        {
            if (clip.name == type.ToString())
            {
                return clip;              
            }
        }
        // A null return leaves PlaySound with no clip to play.
        return null;
    }

    /// <summary>
    /// 单次播放音乐
    /// </summary>
    /// <param name="type"></param>
    public void PlayOneKeyShot(Type type)
    {
        // Only the effects mute flag is checked here, because PlayClipAtPoint does not go through
        // the sound source.
        if (sound.mute)
        {
            return;
        }
        AudioSource.PlayClipAtPoint(GetSoundClip(type), BaseSingleton<UIManager>.Instance.canvas.worldCamera.transform.position);
    }
    #endregion
}
