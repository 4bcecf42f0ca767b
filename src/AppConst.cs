using UnityEngine;

/// <summary>
/// 数据常量
/// </summary>
public class AppConst
{
    /// <summary>
    /// 机甲数据
    /// </summary>
    public const string MECHADATA = "MechaData";
    /// <summary>
    /// 出战机甲数据
    /// </summary>
    public const string SELECTMECHA = "SelectMecha";
    /// <summary>
    /// 出战光环技能
    /// </summary>
    public const string SELECTMAPSKILL = "SelectMapSkill";
    /// <summary>
    /// 出战辅助技能
    /// </summary>
    public const string SELECTSUPPORT = "SelectSupport";
    /// <summary>
    /// 玩家信息
    /// </summary>
    public const string PLAYERINFO = "PlayerInfo";
    /// <summary>
    /// 光环技能数据
    /// </summary>
    public const string MAPSKILL = "MapSkill";
    /// <summary>
    /// 背包数据
    /// </summary>
    public const string BAGDATA = "BagData";
    /// <summary>
    /// 防御塔数据
    /// </summary>
    public const string TOWERDATA = "TowerData";
    /// <summary>
    /// 任务数据
    /// </summary>
    public const string MISSIONDATA = "MissionData";
    /// <summary>
    /// 每日活动积分
    /// </summary>
    public const string DAILYDATA = "DailyData";
    /// <summary>
    /// 每日活动完成数据
    /// </summary>
    public const string DAILYACTIVITY = "DailyActivity";
    /// <summary>
    /// 成就点数据
    /// </summary>
    public const string ACHIEVEMENTMENTACTIVITY = "AchievementActivity";
    /// <summary>
    /// 怪物是否已经收集
    /// </summary>
    public const string MONSTERNEWDATA = "MonsterNewData";
    /// <summary>
    /// 可完成任务
    /// </summary>
    public const string LEVELEASYDATA = "LevelEasyData";
    /// <summary>
    /// 可完成任务
    /// </summary>
    public const string LEVELNORMALDATA = "LevelNormalData";
    /// <summary>
    /// 可完成任务
    /// </summary>
    public const string LEVELHARDDATA = "LevelHardData";
    /// <summary>
    /// 可打开宝箱
    /// </summary>
    public const string CHAPTEEASYRDATA = "ChapterEasyData";
    /// <summary>
    /// 可打开宝箱
    /// </summary>
    public const string CHAPTENORMALRDATA = "ChapterNormalData";
    /// <summary>
    /// 可打开宝箱
    /// </summary>
    public const string CHAPTHARDRDATA = "ChapterHardData";
    /// <summary>
    /// 名人堂已领取奖励
    /// </summary>
    public const string STARREWARD = "StarReward";
    /// <summary>
    /// 是否首位 用于触发新手引导
    /// </summary>
    public const string FIRSTPACKAGE = "FirstPackage";
    /// <summary>
    /// 是否首次签到
    /// </summary>
    public const string FIRSTSIGN = "FirstSign";
    /// <summary>
    /// 金币
    /// </summary>
    public const string GOLD = "Gold";
    /// <summary>
    /// 钻石
    /// </summary>
    public const string DIAMOND = "Diamond";
    /// <summary>
    /// 能量
    /// </summary>
    public const string ENERGY = "Energy";
    /// <summary>
    /// 签到日期
    /// </summary>
    public const string SIGNDATE = "SignDate";
    /// <summary>
    /// 签到累计天数
    /// </summary>
    public const string SIGNDAY = "SignDay";
    /// <summary>
    /// 商店限购记数
    /// </summary>
    public const string SHOPLIMIT = "ShopLimit";
    /// <summary>
    /// 能量回复
    /// </summary>
    public const string ENERGYRESTORE = "EnergyRestore";
    /// <summary>
    /// 自由陷阱
    /// </summary>
    public const string FREEKEY = "Freekey";
    /// <summary>
    /// 机甲陷阱
    /// </summary>
    public const string MECHAKEY = "Mechakey";
    /// <summary>
    /// 钻石购买次数
    /// </summary>
    public const string BUYKEYTIME = "BuykeyTime";
    /// <summary>
    /// 机甲陷阱购买次数
    /// </summary>
    public const string MECHAKEYTIME = "MechaKeyTime";
    /// <summary>
    /// 自由陷阱宝箱打开次数
    /// </summary>
    public const string FREEBOXOPENCOUNT = "FreeBoxOpenCount";
    /// <summary>
    /// 机甲陷阱宝箱打开次数
    /// </summary>
    public const string MECHABOXOPENCOUNT = "MechaBoxOpenCount";
    /// <summary>
    /// 上周日周总结数据
    /// </summary>
    public const string LASTSIGNDATA = "LastSignData";
    /// <summary>
    /// 无尽模式最长时间
    /// </summary>
    public const string WUJINGMODETIME = "WujingModeTime";
    /// <summary>
    /// 机甲模式最长时间
    /// </summary>
    public const string MECHAMODETIME = "MechaModeTime";
    /// <summary>
    /// 金币模式最长时间
    /// </summary>
    public const string JINBIMODETIME = "JinbiModeTime";
    /// <summary>
    /// 上次登录时间
    /// </summary>
    public const string LASTDATE = "LastDate";
    /// <summary>
    /// 锁关卡时间
    /// </summary>
    public const string LOCKLEVEL = "LockLevel";
    /// <summary>
    /// 新怪物
    /// </summary>
    public const string NEWMONSTER = "NewMonster";
    /// <summary>
    /// 剩余红色强化次数
    /// </summary>
    public const string MASTERRED = "MasterRed";
    /// <summary>
    /// 多人模式
    /// </summary>
    public const string MOREPLAYER = "MorePlayer";
    /// <summary>
    /// 指引
    /// </summary>
    public const string GUIDEINDEX = "GuideIndex";
}
