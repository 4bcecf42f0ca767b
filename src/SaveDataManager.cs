/*
 * Keeps the player's progress in Unity PlayerPrefs under fixed string keys, as a singleton reached
 * through BaseSingleton<SaveDataManager>.Instance. Save and Get are typed wrappers for int, string
 * and float, and nearly every other method packs a list of records into one string: most keys
 * separate records with '|' and fields with '/', while the bag and the monster lists use other
 * separators. Each record update follows the same path: read the string, split it, find the record
 * by ID or by a config "Sort" value, merge or replace it, join the parts again and write the whole
 * string back. Records matched by Sort are looked up through the config helpers, so stored IDs are
 * expected to exist in config. Some saves also report mission progress through
 * TaskController.SaveAddCount or raise GlobalEvent refreshes. Level and chapter records use one
 * key per difficulty, while LockLevel and StarReward hold one '/'-separated slot per difficulty,
 * indexed by the integer value of the mode.
 */
using UnityEngine;
using System;
using gamedef;
using Random = UnityEngine.Random;
using System.Collections.Generic;

/// <summary>
/// 玩家数据存储管理
/// </summary>
public class SaveDataManager : BaseSingleton<SaveDataManager>
{
    /// <summary>
    /// 保存数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t"></param>
    /// <param name="key"></param>
    public void Save<T>(T t, string key)
    {
        // Chooses the PlayerPrefs setter from typeof(T) and converts the value through ToString
        // and then back through Parse. For any T other than int, string or float nothing is
        // written. A null value throws at the ToString call before any branch is reached.
        Type valueType = typeof(T);
        string value = t.ToString();
        if (valueType == typeof(int))
        {
            PlayerPrefs.SetInt(key, int.Parse(value));
        }
        else if (valueType == typeof(string))
        {
            PlayerPrefs.SetString(key, value);
        }
        else if (valueType == typeof(float))
        {
            PlayerPrefs.SetFloat(key, float.Parse(value));
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key"></param>
    /// <returns></returns>
    public T Get<T>(string key)
    {
        // Reads with the getter that matches typeof(T) and boxes the result into getObject, which
        // the final line unboxes to T. For a missing key it returns 0, an empty string or 0f, so a
        // stored zero looks the same as no data.
        object getObject = new object();
        Type valueType = typeof(T);
        if (valueType == typeof(int))
        {
            if (!PlayerPrefs.HasKey(key))
            {
                getObject = 0;
            }
            else
            {
                getObject = PlayerPrefs.GetInt(key);
            }
        }
        else if (valueType == typeof(string))
        {
            if (!PlayerPrefs.HasKey(key))
            {
                // A missing string key yields an empty string, not null. Splitting that value
                // therefore gives one empty element, and the lookup methods below rely on this.
                getObject = string.Empty;
            }
            else
            {
                getObject = PlayerPrefs.GetString(key);
            }
        }
        else if (valueType == typeof(float))
        {
            if (!PlayerPrefs.HasKey(key))
            {
                getObject = 0f;
            }
            else
            {
                getObject = PlayerPrefs.GetFloat(key);
            }
        }
        // For a T other than int, string, float or object, getObject is still the plain object
        // created at the start, and this cast throws InvalidCastException.
        return (T)getObject;
    }

    /// <summary>
    /// 删除所有存储
    /// </summary>
    public void DeleteAll()
    {
        // Clears every PlayerPrefs key of the application, including keys that this class never
        // writes.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// 移除玩家存储数据
    /// </summary>
    /// <param name="key"></param>
    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// One unlocked mecha, stored under "MechaData" as "levelID/star" records joined by '|'. The
    /// level-reading methods take the last two digits of the ID as the mecha's level.
    /// </summary>
    public class MechaData
    {
        public uint LevelID;
        public int StarCount;

        public MechaData(uint LevelID, int StarCount)
        {
            this.LevelID = LevelID;
            this.StarCount = StarCount;
        }
    }

    /// <summary>
    /// One unlocked map skill, stored under "MapSkill" as bare IDs joined by '|'.
    /// </summary>
    public class MapSkillData
    {
        public uint SkillID;

        public MapSkillData(uint SkillID)
        {
            this.SkillID = SkillID;
        }
    }

    /// <summary>
    /// An item amount. Five IDs go to their own keys and all others go under "BagData" as
    /// "id|count" records joined by '/'.
    /// </summary>
    public class ItemData
    {
        public uint itemID;
        public int itemCount;

        public ItemData(uint itemID, int itemCount)
        {
            this.itemID = itemID;
            this.itemCount = itemCount;
        }

    }

    /// <summary>
    /// One tower, stored under "TowerData" as "towerID/level" records joined by '|'.
    /// </summary>
    public class TowerData
    {
        public uint towerID;
        public int level;

        public TowerData(uint towerID, int level)
        {
            this.towerID = towerID;
            this.level = level;
        }
    }

    /// <summary>
    /// Mission progress, stored under "MissionData" as "id/count/totalCount" records joined by '|'.
    /// </summary>
    public class MissionData
    {
        public uint missionID;
        public int count;
        public int totalCount;

        public MissionData(uint missionID, int count, int totalCount)
        {
            this.missionID = missionID;
            this.count = count;
            this.totalCount = totalCount;
        }
    }

    /// <summary>
    /// One daily-shop entry, stored under "DailyData" as "id/claim" records joined by '|'.
    /// </summary>
    public class DailyData
    {
        public uint dailyID;
        public int claim;
        public DailyData(uint dailyID, int claim)
        {
            this.dailyID = dailyID;
            this.claim = claim;
        }
    }

    /// <summary>
    /// A level's results, stored under a per-difficulty key as "levelID/d0/d1/..." records joined
    /// by '|'. The values in data follow the order of DataEnum.
    /// </summary>
    public class LevelData
    {
        /// <summary>
        /// Gives the positions in LevelData.data: StarCount is index 3 and LockState is index 4.
        /// InitLevel and LockLevel build a default record of zeros with a 1 in the last position.
        /// </summary>
        public enum DataEnum
        {
            ClearAllEnemyScore,
            BaseMaxHPScore,
            MechaNoDieScore,
            StarCount,
            LockState
        };
        public uint levelID;
        public List<int> data = new List<int>();
        public LevelData(uint levelID, List<int> data)
        {
            this.levelID = levelID;
            this.data = data;
        }
    }

    /// <summary>
    /// One chapter record, stored under a per-difficulty key as "chapterID/d0/d1/..." with the
    /// values ordered by ChapterEnum.
    /// </summary>
    public class ChapterData
    {
        public enum ChapterEnum
        {
            StarTotalGetCount= 0,
            StarTotalCount=1,
            RewardIndex = 2
        }

        public int chapterID;
        public List<int> data;

        public ChapterData(int id, List<int> data)
        {
            this.chapterID = id;
            this.data = data;
        }
    }

    /// <summary>
    /// The single limited-time shop offer, stored under "ShopLimit" as one "id|remain|time" record.
    /// </summary>
    public class ShopLimitData
    {
        public uint shopID;
        public float remainTime;
        public DateTime currentTime;

        public ShopLimitData(uint shopID , float remainTime , DateTime currentTime)
        {
            this.shopID = shopID;
            this.remainTime = remainTime;
            this.currentTime = currentTime;
        }
    }

    /// <summary>
    /// The energy-restore timer, stored under "EnergyRestore" as "remain|exitTime".
    /// </summary>
    public class EnergyData
    {
        public float remainTime;
        public DateTime exitTime;

        public EnergyData(float remain,DateTime lastTime)
        {
            this.remainTime = remain;
            this.exitTime = lastTime;
        }
    }
    /// <summary>
    /// The mission categories that the unlock methods below report to TaskController.SaveAddCount.
    /// </summary>
    public enum MissionCategory
    {
        CollectGold = 1001, //累计获得金币,无目标领取
        UpLevelMechaCount = 1002, //累计升级机甲次数,无目标领取
        UpToLevelMecha = 1003, //单个机甲升级到15级,有目标领取
        UpLevelTowerCount = 1004, //累计升级炮台,无目标领取
        UpToLevelTower = 1005, //单个炮台累计升级到5级
        GoLevelCount = 1006, //累计通关关卡数量,无目标领取
        MaxLevelMechaCount = 1007, //累计满级机甲数量,无目标领取
        MaxLevelTowerCount = 1008, //累计满级炮台数量,无目标领取
        EndlessCount = 1009, //累计进入无尽挑战次数
        MechaChallenge = 1010, //挑战新的机甲关卡数量
        GoldMore = 1011, //累计持有金币数量
        DiamondRecharge = 1012, //累计充值钻石充值金额
        UseItemCount = 1013, //使用道具总次数
        BuildTowerCount = 1014, //建造炮台总次数
        WinGameCount = 1015, //游戏胜利场次
        BuyEnergyCount = 1016, //购买能量的总次数
        BuyItemCount = 1017, //背包中使用钥匙进行开宝箱的次数
        GetPowerPointCount = 1018, //战力数值
        OwnMechaCount = 1019, //拥有的机甲数量
        UpMechaMaxCount = 1020, //满级的机甲数量
        LevelInStarCount = 1021, //通关关卡并获得星的总数
        UnlockTowerCount = 1022,//解锁的炮台数量
        UpTowerMaxCount = 1023, //满级的炮台数量
        UnlockMapSkillCount = 1024, //解锁的技能数量
        UpMapSkillMaxCount = 1025, //满级的技能数量
        CostDiamodNumber = 1026, //消耗钻石数量
    }
    public enum MissionType
    {
        DailyMissionData = 0,
        ActivityMissionData = 1,
    }

    /// <summary>
    /// One entry parsed from "MorePlayer" by GetMoreMechaData, whose records are '|'-separated
    /// "mechaID/index" pairs.
    /// </summary>
    public class MoreMechaData
    {
        public uint mechaID;
        public int index;

        public MoreMechaData(uint mechaID, int index)
        {
            this.mechaID = mechaID;
            this.index = index;
        }
    }
    /// <summary>
    /// 解锁一个新机甲数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveMechaData(MechaData data)
    {
        // Unlocks or upgrades a mecha. On the first save the single record is written. Later saves
        // look for a stored record with the same config Sort; that record takes the new ID and the
        // higher of the two star counts, and it keeps its position. Example: stored "101/2|205/1",
        // saving (103,1) where 101 and 103 share a Sort gives "103/2|205/1". A Sort that isn't
        // stored yet is appended. OwnMechaCount is counted only when a record is added, not when
        // one is replaced.
        string mechaValue = data.LevelID + "/" + data.StarCount;
        if (!PlayerPrefs.HasKey("MechaData"))
        {
            this.Save<string>(mechaValue, "MechaData");
            TaskController.SaveAddCount(MissionCategory.OwnMechaCount);
        }
        else
        {
            string mechaStr = this.Get<string>("MechaData");
            bool levelFlag = false;
            string[] mechaArray = mechaStr.Split('|');
            for (int i = 0; i < mechaArray.Length; i++)
            {
                string[] mechaInfo = mechaArray[i].Split('/');
                uint levelID = uint.Parse(mechaInfo[0]);
                MechaDefine level = MechaConfigHelper.Instance.Get(levelID);
                MechaDefine newlevel = MechaConfigHelper.Instance.Get(data.LevelID);
                // Matching is by Sort, so the list keeps at most one record per Sort, provided
                // every save goes through this method or SaveMaxLevelMecha.
                if (level.Sort == newlevel.Sort)
                {
                    levelFlag = true;
                    int star = 0;
                    // Keeps the higher star count. With stored 2 and incoming 1 the star stays 2,
                    // and with incoming 3 it becomes 3.
                    if (int.Parse(mechaInfo[1]) >= data.StarCount)
                    {
                        star = int.Parse(mechaInfo[1]);
                    }
                    else
                    {
                        star = data.StarCount;
                    }
                    // The ID is set to the new one whatever its value; only the star count is kept
                    // as a maximum.
                    mechaArray[i] = newlevel.ID + "/" + star;
                    break;
                }
            }
            string newMechaValue = string.Empty;
            if (levelFlag)
            {
                // Joins the array again with '|' and no trailing separator, which gives the same
                // result as string.Join("|", mechaArray).
                for (int i = 0; i < mechaArray.Length; i++)
                {
                    if (i < mechaArray.Length - 1)
                        newMechaValue += mechaArray[i] + '|';
                    else
                        newMechaValue += mechaArray[i];
                }
            }
            else
            {
                // Inserting at Length appends the new record after a '|' separator.
                newMechaValue = mechaStr.Insert(mechaStr.Length, '|' + mechaValue);
                TaskController.SaveAddCount(MissionCategory.OwnMechaCount);
            }
            this.Save<string>(newMechaValue, "MechaData");
        }

    }
    /// <summary>
    /// 获取已解锁所有机甲中的最高等级
    /// </summary>
    public int GetMaxLevelByAllMecha()
    {
        // Takes the highest level among the stored mechas, where the level is the ID modulo 100.
        // For example, ID 1207 gives level 7. Returns 0 when no mecha is stored.
        if (!PlayerPrefs.HasKey("MechaData"))
        {
            return 0;
        }
        string mechaStr = this.Get<string>("MechaData");
        string[] mechaArr = mechaStr.Split('|');
        int maxlv = 0;
        for (int i = 0; i < mechaArr.Length; i++)
        {
            string[] mechaInfo = mechaArr[i].Split('/');
            int lv = int.Parse(mechaInfo[0]) % 100;
            if (lv > maxlv)
                maxlv = lv;
        }
        return maxlv;
    }
    /// <summary>
    /// 将同类机甲替换为指定的机甲
    /// </summary>
    /// <param name="mechaID">机甲ID</param>
    public void SaveMaxLevelMecha(uint mechaID)
    {
        // Replaces the stored mecha that has the same Sort as mechaID with mechaID and keeps the
        // stored star count. The computed star is used only when the record is new. Unlike
        // SaveMechaData, this method reports nothing to TaskController.
        MechaDefine mData = MechaConfigHelper.Instance.Get(mechaID);
        MechaDefine lowMecha = MechaConfigHelper.Instance.GetLowMecha(mData.Sort);
        // A new record gets two more stars than the lowest mecha of its Sort has by default. For
        // example, DefaultStar 1 gives 3.
        MechaData md = new MechaData(mechaID, lowMecha.DefaultStar + 2);
        string mechaValue = md.LevelID + "/" + md.StarCount;
        if (!PlayerPrefs.HasKey("MechaData"))
        {
            this.Save<string>(mechaValue, "MechaData");
        }
        else
        {
            string mechaStr = this.Get<string>("MechaData");
            bool levelFlag = false;
            string[] mechaArray = mechaStr.Split('|');
            for (int i = 0; i < mechaArray.Length; i++)
            {
                string[] mechaInfo = mechaArray[i].Split('/');
                uint levelID = uint.Parse(mechaInfo[0]);
                MechaDefine level = MechaConfigHelper.Instance.Get(levelID);
                if (level.Sort == mData.Sort)
                {
                    levelFlag = true;
                    // The star field is copied as the stored text, so an existing record keeps its
                    // stars unchanged.
                    mechaArray[i] = mData.ID + "/" + mechaInfo[1];
                    break;
                }
            }
            string newMechaValue = string.Empty;
            if (levelFlag)
            {
                for (int i = 0; i < mechaArray.Length; i++)
                {
                    if (i < mechaArray.Length - 1)
                        newMechaValue += mechaArray[i] + '|';
                    else
                        newMechaValue += mechaArray[i];
                }
            }
            else
            {
                newMechaValue = mechaStr.Insert(mechaStr.Length, '|' + mechaValue);
            }
            this.Save<string>(newMechaValue, "MechaData");
        }
    }
    /// <summary>
    /// 获取已达到满级的机甲数量
    /// </summary>
    public int GetAllMaxLevelMecha()
    {
        // Counts the stored mechas whose level, the ID modulo 100, has reached the maximum level
        // of their Sort. For example, 1215 with a maximum of 15 is counted.
        if (!PlayerPrefs.HasKey("MechaData"))
        {
            return 0;
        }
        string mechaStr = this.Get<string>("MechaData");
        int MaxLevelCount = 0;
        string[] mechaArr = mechaStr.Split('|');
        foreach (var item in mechaArr)
        {
            string[] mechaInfo = item.Split('/');
            uint levelID = uint.Parse(mechaInfo[0]);
            MechaDefine mData = MechaConfigHelper.Instance.Get(levelID);

            int maxlevel = MechaConfigHelper.Instance.GetMechaMaxLevel(mData.Sort);
            if (levelID % 100 >= maxlevel)
            {
                MaxLevelCount += 1;
            }
        }
        return MaxLevelCount;
    }
    /// <summary>
    /// 根据类型获取一个机甲数据
    /// </summary>
    /// <param name="sort"></param>
    /// <returns></returns>
    public MechaData GetMechaData(int sort)
    {
        // Returns the first stored mecha whose config Sort equals sort, or null. A call with an
        // int argument picks this overload and a uint argument picks the ID overload. The caller
        // needs at least one saved mecha, because an empty string would reach uint.Parse.
        string mechaStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("MechaData");
        string[] MechaArr = mechaStr.Split('|');
        foreach (var item in MechaArr)
        {
            string[] mechaInfo = item.Split('/');
            uint levelID = uint.Parse(mechaInfo[0]);
            MechaDefine mData = MechaConfigHelper.Instance.Get(levelID);
            if (mData.Sort == sort)
            {
                return new MechaData(levelID, int.Parse(mechaInfo[1]));
            }
        }
        return null;
    }
    /// <summary>
    /// 获取一个机甲数据
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public MechaData GetMechaData(uint levelID)
    {
        // Finds a record by its exact ID, with no Sort lookup, and returns null when there is no
        // match.
        string mechaStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("MechaData");
        string[] MechaArr = mechaStr.Split('|');
        foreach (var item in MechaArr)
        {
            string[] mechaInfo = item.Split('/');
            uint mLevelID = uint.Parse(mechaInfo[0]);
            if (mLevelID == levelID)
            {
                return new MechaData(mLevelID, int.Parse(mechaInfo[1]));
            }
        }
        return null;
    }
    /// <summary>
    /// 解锁一个新技能数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveMapSkill(MapSkillData data)
    {
        // Unlocks or upgrades a map skill. The list holds one ID per skill Sort: a stored ID of
        // the same Sort is replaced only when the new ID is equal or higher, and a new Sort is
        // appended and counted as UnlockMapSkillCount. The skill refresh event is raised only when
        // the key already existed.
        string skillValue = data.SkillID.ToString();
        if (!PlayerPrefs.HasKey("MapSkill"))
        {
            this.Save<string>(skillValue, "MapSkill");
            TaskController.SaveAddCount(MissionCategory.UnlockMapSkillCount);
        }
        else
        {
            string mapSkillStr = this.Get<string>("MapSkill");
            bool skillFlag = false;
            string[] mapSkillArray = mapSkillStr.Split('|');
            for (int i = 0; i < mapSkillArray.Length; i++)
            {

                uint skillID = uint.Parse(mapSkillArray[i]);
                SkillDefine skillData = SkillConfigHelper.Instance.Get(skillID);
                SkillDefine newSkill = SkillConfigHelper.Instance.Get(data.SkillID);
                if (skillData.Sort == newSkill.Sort)
                {
                    skillFlag = true;
                    // With stored 3002 and new 3003 of the same Sort, the entry becomes 3003. With
                    // new 3001 it stays 3002, but the string is still rewritten.
                    if (uint.Parse(mapSkillArray[i]) <= newSkill.ID)
                    {
                        mapSkillArray[i] = newSkill.ID.ToString();
                    }
                    break;
                }

            }
            string newSkillValue = string.Empty;
            if (skillFlag)
            {
                for (int i = 0; i < mapSkillArray.Length; i++)
                {
                    if (i < mapSkillArray.Length - 1)
                        newSkillValue += mapSkillArray[i] + '|';
                    else
                        newSkillValue += mapSkillArray[i];
                }

            }
            else
            {
                newSkillValue = mapSkillStr.Insert(mapSkillStr.Length, '|' + skillValue);
                TaskController.SaveAddCount(MissionCategory.UnlockMapSkillCount);
            }
            this.Save<string>(newSkillValue, "MapSkill");
            GlobalEvent.DispatchRefreshSkill();
        }
    }
    /// <summary>
    /// 获取一个技能数据
    /// </summary>
    /// <param name="skillID"></param>
    /// <returns></returns>
    public MapSkillData GetMapSkillData(uint skillID)
    {
        // Returns a skill only on an exact ID match. An empty or missing list sends an empty
        // string to uint.Parse.
        string mapSkillStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("MapSkill");
        string[] mapSkillArr = mapSkillStr.Split('|');
        foreach (var item in mapSkillArr)
        {
            uint mID = uint.Parse(item);
            if (mID == skillID)
            {
                return new MapSkillData(mID);
            }
        }
        return null;
    }
    /// <summary>
    /// 道具数据
    /// </summary>
    /// <param name="itemData"></param>
    public void SaveItemData(ItemData itemData)
    {
        // Adds itemCount to a stored amount; a negative count subtracts. IDs 40001 and 40002 are
        // kept as floats, 40003, 30001 and 30002 as ints under their own keys, and any other ID
        // goes to the bag string.
        if (itemData.itemID == 40001)//金币
        {
            float gold = this.Get<float>("Gold");
            // The int count is widened to float before the sum is saved.
            gold += itemData.itemCount;
            this.Save<float>(gold, "Gold");
            // Only the three currencies raise the player-info UI refresh; keys and bag items
            // don't.
            GlobalEvent.DispatchUpdatePlayerInfoUI();
        }
        else if (itemData.itemID == 40002)//钻石
        {
            float diamond = this.Get<float>("Diamond");
            diamond += itemData.itemCount;
            this.Save<float>(diamond, "Diamond");
            GlobalEvent.DispatchUpdatePlayerInfoUI();
        }
        else if (itemData.itemID == 40003)//能量
        {
            int energy = this.Get<int>("Energy");
            energy += itemData.itemCount;
            this.Save<int>(energy, "Energy");
            GlobalEvent.DispatchUpdatePlayerInfoUI();
        }
        else if (itemData.itemID == 30001)//Free钥匙
        {
            int key = this.Get<int>("Freekey");
            key += itemData.itemCount;
            this.Save<int>(key, "Freekey");
        }
        else if (itemData.itemID == 30002)//机甲钥匙
        {
            int key = this.Get<int>("Mechakey");
            key += itemData.itemCount;
            this.Save<int>(key, "Mechakey");
        }
        else
        {
            // Bag records reverse the usual separators, with '|' between ID and count and '/'
            // between records. Example: "50001|2/50002|1", after adding (50002,3), becomes
            // "50001|2/50002|4".
            string itemValue = itemData.itemID + "|" + itemData.itemCount;
            if (!PlayerPrefs.HasKey("BagData"))
            {
                this.Save<string>(itemValue, "BagData");
            }
            else
            {
                string itemStr = this.Get<string>("BagData");
                string[] itemArray = itemStr.Split('/');
                bool itemFlag = false;
                for (int i = 0; i < itemArray.Length; i++)
                {
                    string[] item = itemArray[i].Split('|');
                    // The IDs are compared as decimal strings, so a stored value with leading
                    // zeros would not match.
                    if (item[0] == itemData.itemID.ToString())
                    {
                        int count = int.Parse(item[1]);
                        count += itemData.itemCount;
                        item[1] = count.ToString();
                        itemArray[i] = item[0] + "|" + item[1];
                        itemFlag = true;
                        break;
                    }
                }
                if (!itemFlag)
                {
                    // ToCharArray().Length equals itemStr.Length, so this appends "/id|count" to
                    // the end.
                    itemStr = itemStr.Insert(itemStr.ToCharArray().Length, '/' + itemValue);
                    this.Save<string>(itemStr, "BagData");
                }
                else
                {
                    string newItemValue = string.Empty;
                    for (int i = 0; i < itemArray.Length; i++)
                    {
                        newItemValue += itemArray[i];
                        if (i < itemArray.Length - 1)
                            newItemValue += '/';
                    }
                    this.Save<string>(newItemValue, "BagData");
                }
            }
        }
    }

    /// <summary>
    /// 获取一个道具数据
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public ItemData GetItemData(uint itemID)
    {
        // The five special IDs are read from their own keys. When that key is missing, break
        // leaves the switch and the ID is searched in BagData instead.
        switch (itemID)
        {
            case 40001:
                if (PlayerPrefs.HasKey("Gold"))
                {
                    float itemCount = this.Get<float>("Gold");
                    // The float balance is truncated to int, so 12.9 is returned as 12.
                    return new ItemData(itemID, (int)itemCount);
                }
                break;
            case 40002:
                if (PlayerPrefs.HasKey("Diamond"))
                {
                    float itemCount = this.Get<float>("Diamond");
                    return new ItemData(itemID, (int)itemCount);
                }
                break;
            case 40003:
                if (PlayerPrefs.HasKey("Energy"))
                {
                    int itemCount = this.Get<int>("Energy");
                    return new ItemData(itemID, itemCount);
                }
                break;
            case 30001:
                if (PlayerPrefs.HasKey("Freekey"))
                {
                    int key = this.Get<int>("Freekey");
                    return new ItemData(itemID, key);
                }
                break;
            case 30002:
                if (PlayerPrefs.HasKey("Mechakey"))
                {
                    int key = this.Get<int>("Mechakey");
                    return new ItemData(itemID, key);
                }
                break;
        }
        // Returns null when the bag key is missing or no bag record matches.
        if (!PlayerPrefs.HasKey("BagData"))
        {
            return null;
        }
        string itemStr = this.Get<string>("BagData");
        string[] itemArr = itemStr.Split('/');
        for (int i = 0; i < itemArr.Length; i++)
        {
            string[] item = itemArr[i].Split('|');
            if (int.Parse(item[0]) == itemID)
            {
                return new ItemData(itemID, int.Parse(item[1]));
            }
        }
        return null;
    }
    /// <summary>
    /// 获取已解锁所有炮台中的最高等级
    /// </summary>
    public int GetMaxLevelByAllTower()
    {
        // Takes the highest tower level, using the ID modulo 10 rather than the stored level
        // field. For example, ID 2013 gives 3.
        if (!PlayerPrefs.HasKey("TowerData"))
        {
            return 0;
        }
        string towerStr = this.Get<string>("TowerData");
        string[] towerArr = towerStr.Split('|');
        int maxlv = 0;
        for (int i = 0; i < towerArr.Length; i++)
        {
            string[] towerInfo = towerArr[i].Split('/');
            int lv = int.Parse(towerInfo[0]) % 10;
            if (lv > maxlv)
                maxlv = lv;
        }
        return maxlv;
    }
    /// <summary>
    /// 获取已达到满级的炮台数量
    /// </summary>
    public int GetAllMaxLevelTower()
    {
        // Counts the towers whose stored level field has reached the config MaxLevel of that tower
        // ID.
        if (!PlayerPrefs.HasKey("TowerData"))
        {
            return 0;
        }
        string towerStr = this.Get<string>("TowerData");
        int MaxLevelCount = 0;
        string[] towerArr = towerStr.Split('|');
        foreach (var item in towerArr)
        {
            string[] towerInfo = item.Split('/');
            uint towerID = uint.Parse(towerInfo[0]);
            TowerDefine twData = TowerConfigHelper.Instance.Get(towerID);
            if (int.Parse(towerInfo[1]) >= twData.MaxLevel)
            {
                MaxLevelCount += 1;
            }
        }
        return MaxLevelCount;
    }
    /// <summary>
    /// 解锁一个新炮台数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveTowerData(TowerData data)
    {
        // Unlocks or upgrades a tower, keeping one record per config SortIndex. A stored record of
        // the same SortIndex is replaced only when the new ID is strictly greater. A new SortIndex
        // is appended and counted as UnlockTowerCount. Example: stored "2012/2", saving (2014,4)
        // gives "2014/4", and saving (2011,1) leaves "2012/2".
        string towerValue = data.towerID + "/" + data.level;
        if (!PlayerPrefs.HasKey("TowerData"))
        {
            this.Save<string>(towerValue, "TowerData");
            TaskController.SaveAddCount(MissionCategory.UnlockTowerCount);
        }
        else
        {
            string towerStr = this.Get<string>("TowerData");
            bool towerFlag = false;
            string[] towerArray = towerStr.Split('|');
            for (int i = 0; i < towerArray.Length; i++)
            {
                string[] towerInfo = towerArray[i].Split('/');
                uint towerID = uint.Parse(towerInfo[0]);
                TowerDefine tower = TowerConfigHelper.Instance.Get(towerID);
                TowerDefine newTower = TowerConfigHelper.Instance.Get(data.towerID);
                if (tower.SortIndex == newTower.SortIndex)
                {
                    towerFlag = true;
                    // When the ID is equal or lower, the stored level is kept as well, even if
                    // data.level is higher.
                    if (data.towerID > tower.ID)
                    {
                        towerArray[i] = newTower.ID + "/" + data.level;
                    }

                    break;
                }
            }
            string newTowerValue = string.Empty;
            if (towerFlag)
            {
                for (int i = 0; i < towerArray.Length; i++)
                {
                    if (i < towerArray.Length - 1)
                        newTowerValue += towerArray[i] + '|';
                    else
                        newTowerValue += towerArray[i];
                }
            }
            else
            {
                newTowerValue = towerStr.Insert(towerStr.Length, '|' + towerValue);
                TaskController.SaveAddCount(MissionCategory.UnlockTowerCount);
            }
            this.Save<string>(newTowerValue, "TowerData");
        }
    }

    /// <summary>
    /// 根据已解锁的最高关卡，保存该关卡配置的炮台
    /// </summary>
    public void LockTower()
    {
        // Reads every difficulty slot of "LockLevel", such as "1005/0/0", and takes the highest
        // level ID, here 1005. It then saves each tower listed in that level's LockTower config.
        // The LockLevel key must already be set, as by InitLockLevel, because an empty string
        // would reach uint.Parse.
        string levelStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("LockLevel");
        string[] levelArr = levelStr.Split('/');

        uint levelID = 0;
        for (int i = 0; i < levelArr.Length; i++)
        {
            if (uint.Parse(levelArr[i]) > levelID)
            {
                levelID = uint.Parse(levelArr[i]);
            }
        }
        // When every slot is 0 there is no unlocked level to read towers from.
        if (levelID <= 0)
        {
            return;
        }
        LevelDefine lData = LevelConfigHelper.Instance.Get(levelID);
        if (lData != null && !string.IsNullOrEmpty(lData.LockTower))
        {
            string[] id = lData.LockTower.Split('/');
            for (int j = 0; j < id.Length; j++)
            {
                // Each tower's level comes from the last digit of its ID, so "2013" is saved at
                // level 3. SaveTowerData then applies its SortIndex rules.
                BaseSingleton<SaveDataManager>.Instance.SaveTowerData(new SaveDataManager.TowerData(uint.Parse(id[j]), int.Parse(id[j]) % 10));
            }
        }
    }
    /// <summary>
    /// 获取一个炮台数据
    /// </summary>
    /// <param name="towerID"></param>
    /// <returns></returns>
    public TowerData GetTowerData(uint towerID)
    {
        // The empty-entry check covers a missing key, where the empty string splits into one empty
        // element, and null is returned.
        string towerStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("TowerData");
        string[] towerArr = towerStr.Split('|');
        foreach (var item in towerArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            string[] towerInfo = item.Split('/');
            uint tID = uint.Parse(towerInfo[0]);
            if (tID == towerID)
            {
                return new TowerData(tID, int.Parse(towerInfo[1]));
            }
        }
        return null;
    }

    /// <summary>
    /// 根据类型获取一个炮台数据
    /// </summary>
    /// <param name="sortIndex"></param>
    /// <returns></returns>
    public TowerData GetTowerData(int sortIndex)
    {
        // Same as the ID lookup but matches by config SortIndex, and it returns the first stored
        // tower whose SortIndex matches.
        string towerStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("TowerData");
        string[] towerArr = towerStr.Split('|');
        foreach (var item in towerArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            string[] towerInfo = item.Split('/');
            uint towerID = uint.Parse(towerInfo[0]);
            TowerDefine tower = TowerConfigHelper.Instance.Get(towerID);
            if (tower.SortIndex == sortIndex)
            {
                return new TowerData(towerID, int.Parse(towerInfo[1]));
            }
        }
        return null;
    }

    /// <summary>
    /// 每日任务重置时，任务完成数置0
    /// </summary>
    public void SaveDailyMissionInit()
    {
        // Zeroes the current count of every stored mission and keeps the ID and totalCount. For
        // example, "5001/3/10" becomes "5001/0/10". The method does nothing when no missions are
        // stored.
        if (!PlayerPrefs.HasKey("MissionData"))
        {
            return;
        }
        string missionStr = this.Get<string>("MissionData");
        bool missionFlag = false;
        string[] missionArray = missionStr.Split('|');
        for (int i = 0; i < missionArray.Length; i++)
        {
            string[] missionInfo = missionArray[i].Split('/');
            uint missionID = uint.Parse(missionInfo[0]);
            // This needs a config for every stored mission. An unknown ID makes mission.ID throw.
            MissionDefine mission = MissionConfigHelper.Instance.Get(missionID);
            missionFlag = true;
            missionArray[i] = mission.ID + "/" + 0 + "/" + missionInfo[2];
        }
        string newMissionValue = string.Empty;
        if (missionFlag)
        {
            for (int i = 0; i < missionArray.Length; i++)
            {
                if (i < missionArray.Length - 1)
                    newMissionValue += missionArray[i] + '|';
                else
                    newMissionValue += missionArray[i];
            }
        }
        this.Save<string>(newMissionValue, "MissionData");
    }

    /// <summary>
    /// 保存一个任务数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveMissionData(MissionData data)
    {
        // Records mission progress and does nothing when the mission ID has no config. A matched
        // record is merged according to the config Operation, and a new record is appended as
        // "id/count/count". Example with Add: stored "5001/3/10" plus a count of 2 gives
        // "5001/5/12".
        string missionValue = data.missionID + "/" + data.count + "/" + data.totalCount;
        MissionDefine mData = MissionConfigHelper.Instance.Get(data.missionID);
        if (mData == null)
        {
            return;
        }
        string key = "MissionData";
        if (!PlayerPrefs.HasKey(key))
        {
            // A first or new record stores data.count in both fields, so the caller's totalCount
            // isn't used there.
            missionValue = data.missionID + "/" + data.count + "/" + data.count;
            this.Save<string>(missionValue, key);
        }
        else
        {
            string missionStr = this.Get<string>(key);
            bool missionFlag = false;
            string[] missionArray = missionStr.Split('|');
            for (int i = 0; i < missionArray.Length; i++)
            {
                string[] missionInfo = missionArray[i].Split('/');
                uint missionID = uint.Parse(missionInfo[0]);
                if (missionID == data.missionID)
                {
                    int count = 0, totalCount = 0;
                    // Enum.Parse throws ArgumentException when Operation is not a
                    // TaskCompleteFunction name. The parse runs only after a stored record
                    // matches.
                    TaskCompleteFunction function = (TaskCompleteFunction)System.Enum.Parse(typeof(TaskCompleteFunction), mData.Operation);
                    switch (function)
                    {
                        //做加法
                        case TaskCompleteFunction.Add:
                            count = int.Parse(missionInfo[1]) + data.count;
                            totalCount = int.Parse(missionInfo[2]) + data.count;
                            break;
                        //做比较,替换目前的数据
                        case TaskCompleteFunction.OverTop:
                            // OverTop keeps the higher count. For stored "5001/4/9", an incoming 6
                            // gives "5001/6/6", while an incoming 3 leaves "5001/4/9".
                            if (data.count > int.Parse(missionInfo[1]))
                            {
                                count = data.count;
                                totalCount = data.count;
                            }
                            else
                            {
                                count = int.Parse(missionInfo[1]);
                                totalCount = int.Parse(missionInfo[2]);
                            }
                            break;
                        //做替换
                        case TaskCompleteFunction.Overwrite:
                            // Overwrite sets both fields to the incoming count whether it is
                            // higher or lower.
                            count = data.count;
                            totalCount = data.count;
                            break;

                    }
                    missionFlag = true;
                    missionArray[i] = data.missionID + "/" + count + "/" + totalCount;
                    break;
                }
            }
            string newMissionValue = string.Empty;
            if (missionFlag)
            {
                for (int i = 0; i < missionArray.Length; i++)
                {
                    if (i < missionArray.Length - 1)
                        newMissionValue += missionArray[i] + '|';
                    else
                        newMissionValue += missionArray[i];
                }
            }
            else
            {
                missionValue = data.missionID + "/" + data.count + "/" + data.count;
                newMissionValue = missionStr.Insert(missionStr.Length, '|' + missionValue);
            }
            this.Save<string>(newMissionValue, key);
        }
    }

    /// <summary>
    /// 获取一个任务数据
    /// </summary>
    /// <param name="missionID"></param>
    /// <returns></returns>
    public MissionData GetMissionData(uint missionID)
    {
        // A missing key gives an empty first element, which returns null.
        string missionStr = this.Get<string>("MissionData");
        string[] missionArr = missionStr.Split('|');
        foreach (var item in missionArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            string[] missionInfo = item.Split('/');
            uint tID = uint.Parse(missionInfo[0]);
            if (tID == missionID)
            {
                return new MissionData(tID, int.Parse(missionInfo[1]), int.Parse(missionInfo[2]));
            }
        }
        return null;
    }
    /// <summary>
    /// 保存一个每日百宝屋数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveDailyData(DailyData data)
    {
        // Inserts or replaces a daily-shop record by ID: a matching record is overwritten with the
        // new claim, and an unknown ID is appended.
        string dailyValue = data.dailyID + "/" + data.claim;
        if (!PlayerPrefs.HasKey("DailyData"))
        {
            this.Save<string>(dailyValue, "DailyData");
        }
        else
        {
            string dailyStr = this.Get<string>("DailyData");
            bool dailyFlag = false;
            string[] dailyArray = dailyStr.Split('|');
            for (int i = 0; i < dailyArray.Length; i++)
            {

                string[] dailyInfo = dailyArray[i].Split('/');
                uint dailyID = uint.Parse(dailyInfo[0]);
                if (dailyID == data.dailyID)
                {
                    dailyFlag = true;
                    dailyArray[i] = data.dailyID + "/" + data.claim;
                    break;
                }
            }
            string newDailyValue = string.Empty;
            if (dailyFlag)
            {
                for (int i = 0; i < dailyArray.Length; i++)
                {
                    if (i < dailyArray.Length - 1)
                        newDailyValue += dailyArray[i] + '|';
                    else
                        newDailyValue += dailyArray[i];
                }
            }
            else
            {
                newDailyValue = dailyStr.Insert(dailyStr.Length, '|' + dailyValue);
            }
            this.Save<string>(newDailyValue, "DailyData");
        }
    }

    /// <summary>
    /// Like SaveDailyData but only updates an existing record: it doesn't create the key and
    /// doesn't append an unknown ID.
    /// </summary>
    public void ResetDailyData(DailyData data)
    {
        string dailyValue = data.dailyID + "/" + data.claim;
        if (!PlayerPrefs.HasKey("DailyData"))
        {
            return;
        }
        string dailyStr = this.Get<string>("DailyData");
        bool dailyFlag = false;
        string[] dailyArray = dailyStr.Split('|');
        for (int i = 0; i < dailyArray.Length; i++)
        {

            string[] dailyInfo = dailyArray[i].Split('/');
            uint dailyID = uint.Parse(dailyInfo[0]);
            if (dailyID == data.dailyID)
            {
                dailyFlag = true;
                dailyArray[i] = dailyValue;
                break;
            }
        }
        string newDailyValue = string.Empty;
        if (dailyFlag)
        {
            for (int i = 0; i < dailyArray.Length; i++)
            {
                if (i < dailyArray.Length - 1)
                    newDailyValue += dailyArray[i] + '|';
                else
                    newDailyValue += dailyArray[i];
            }
        }
        else
        {
            return;
        }
        if (newDailyValue != null)
            this.Save<string>(newDailyValue, "DailyData");
    }
    /// <summary>
    /// 获取一个百宝屋数据
    /// </summary>
    /// <param name="dailyID"></param>
    /// <returns></returns>
    public DailyData GetDailyData(uint dailyID)
    {
        // A missing key reaches the empty-entry check below, which returns null.
        string dailyStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("DailyData");
        if (dailyStr == null)
        {
            return null;
        }
        string[] dailyArr = dailyStr.Split('|');
        foreach (var item in dailyArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            string[] dailyInfo = item.Split('/');
            uint tID = uint.Parse(dailyInfo[0]);
            if (tID == dailyID)
            {
                return new DailyData(tID, int.Parse(dailyInfo[1]));
            }
        }
        return null;
    }

    /// <summary>
    /// 保存一个关卡的成绩
    /// </summary>
    /// <param name="data"></param>
    public void SaveLevelData(LocalModel.DifficultyMode levelType, LevelData data)
    {
        // Merges a level result into the record for its difficulty. Fields already stored become
        // the higher of the stored and new values, including StarCount and LockState. Fields the
        // stored record lacks are appended, and an unknown level is appended whole. Example:
        // stored "1003/1/0/1/2/0" plus data [1,1,0,1,0] gives "1003/1/1/1/2/0".
        string key = string.Empty;
        switch (levelType)
        {
            case LocalModel.DifficultyMode.Easy:
                key = "LevelEasyData";
                break;
            case LocalModel.DifficultyMode.Normal:
                key = "LevelNormalData";
                break;
            case LocalModel.DifficultyMode.Hard:
                key = "LevelHardData";
                break;
        }

        string levelValue = data.levelID.ToString();
        for (int i = 0; i < data.data.Count; i++)
        {
            levelValue += "/";
            levelValue += data.data[i];
        }

        if (!PlayerPrefs.HasKey(key))
        {
            this.Save<string>(levelValue, key);
        }
        else
        {
            string levelStr = this.Get<string>(key);
            bool levelFlag = false;
            string[] levelArray = levelStr.Split('|');
            // The rebuilt record starts with the level ID, and each merged field is added after a
            // '/'.
            string newLevelValue = data.levelID.ToString();
            for (int i = 0; i < levelArray.Length; i++)
            {

                string[] level = levelArray[i].Split('/');
                uint levelID = uint.Parse(level[0]);
                // This check runs for every record scanned before the match, not only the matching
                // one. A longer record there makes the method return without saving.
                if (level.Length - 1 > data.data.Count)
                {
                    return;
                }
                if (levelID == data.levelID)
                {
                    levelFlag = true;
                    // level[4] is the StarCount field, because level[0] holds the ID and is offset
                    // by one from data[3]. A shorter record has none yet.
                    int starCount = level.Length > 4 ? int.Parse(level[4]) : 0;
                    for (int j = 1; j < level.Length; j++)
                    {
                        int fieldValue = 0;
                        if (j == 4)
                        {
                            if (data.data[3] <= starCount)
                            {
                                fieldValue = starCount;
                            }
                            else
                            {
                                fieldValue = data.data[3];
                            }
                        }
                        else
                        {
                            // level[j] pairs with data[j-1]. For j=2, a stored 0 and a new 1 give
                            // 1.
                            if (int.Parse(level[j]) >= data.data[j - 1])
                            {
                                fieldValue = int.Parse(level[j]);
                            }
                            else
                            {
                                fieldValue = data.data[j - 1];
                            }
                        }
                        newLevelValue += "/";
                        newLevelValue += fieldValue;
                    }
                    // Appends the values that the stored record doesn't have yet. With 3 stored
                    // fields and 5 new ones, data[3] and data[4] are added as they are.
                    for (int j = level.Length - 1; j < data.data.Count; j++)
                    {
                        newLevelValue += "/";
                        newLevelValue += data.data[j];
                    }
                    levelArray[i] = newLevelValue;
                    break;
                }
            }
            string newLevelStr = string.Empty;
            if (levelFlag)
            {
                for (int i = 0; i < levelArray.Length; i++)
                {
                    if (i < levelArray.Length - 1)
                        newLevelStr += levelArray[i] + '|';
                    else
                        newLevelStr += levelArray[i];
                }
            }
            else
            {
                newLevelStr = levelStr.Insert(levelStr.Length, '|' + levelValue);
            }
            this.Save<string>(newLevelStr, key);
        }
    }
    /// <summary>
    /// 获取一个关卡数据
    /// </summary>
    /// <param name="levelID"></param>
    /// <returns></returns>
    public LevelData GetLevelData(uint levelID, LocalModel.DifficultyMode levelType)
    {
        string key = string.Empty;
        switch (levelType)
        {
            case LocalModel.DifficultyMode.Easy:
                key = "LevelEasyData";
                break;
            case LocalModel.DifficultyMode.Normal:
                key = "LevelNormalData";
                break;
            case LocalModel.DifficultyMode.Hard:
                key = "LevelHardData";
                break;
        }

        // Get never returns null, so a missing key goes through the empty-entry check and returns
        // null.
        string levelStr = BaseSingleton<SaveDataManager>.Instance.Get<string>(key);
        if (levelStr == null)
        {
            return null;
        }
        string[] levelArr = levelStr.Split('|');
        foreach (var item in levelArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            // Everything after the ID is parsed into data in order, so data[3] is StarCount.
            string[] levelInfo = item.Split('/');
            uint lID = uint.Parse(levelInfo[0]);
            if (lID == levelID)
            {
                List<int> data = new List<int>();
                for (int i = 1; i < levelInfo.Length; i++)
                {
                    data.Add(int.Parse(levelInfo[i]));
                }

                return new LevelData(lID, data);
            }
        }
        return null;
    }

    /// <summary>
    /// 关卡进导航时初始化星星数据
    /// </summary>
    /// <param name="levelID"></param>
    public void InitLevel(uint levelID, LocalModel.DifficultyMode levelType)
    {
        string key = string.Empty;
        switch (levelType)
        {
            case LocalModel.DifficultyMode.Easy:
                key = "LevelEasyData";
                break;
            case LocalModel.DifficultyMode.Normal:
                key = "LevelNormalData";
                break;
            case LocalModel.DifficultyMode.Hard:
                key = "LevelHardData";
                break;
        }
        // Only a level with no record yet is initialised: it gets the default data [0,0,0,0,1],
        // one value per DataEnum entry, and its difficulty slot in LockLevel is then updated
        // through SaveLockLevel.
        LevelData data = GetLevelData(levelID, levelType);
        if (data == null)
        {
            List<int> lData = new List<int>();
            // DataEnum has five members, so this adds four zeros, and the line after it sets
            // LockState to 1.
            for (int i = 0; i < Enum.GetValues(typeof(LevelData.DataEnum)).Length - 1; i++)
            {
                lData.Add(0);
            }
            lData.Add(1);
            SaveLevelData(levelType, new LevelData(levelID, lData));
            SaveLockLevel(levelID, levelType);
        }
    }

    /// <summary>
    /// 锁定级别的关卡，通过其他关卡解锁
    /// </summary>
    public void LockLevel(uint levelID, LocalModel.DifficultyMode levelType)
    {
        // Writes the default [0,0,0,0,1] record but leaves LockLevel unchanged. If a record
        // already exists, SaveLevelData keeps the higher values, so its progress isn't lost.
        List<int> lData = new List<int>();
        for (int i = 0; i < Enum.GetValues(typeof(LevelData.DataEnum)).Length - 1; i++)
        {
            lData.Add(0);
        }
        lData.Add(1);
        BaseSingleton<SaveDataManager>.Instance.SaveLevelData(levelType, new LevelData(levelID, lData));
    }

    public void InitLockLevel()
    {
        // Seeds "LockLevel" only when it is empty. It has three slots, one per difficulty, and
        // only the first starts at 1001.
        string levelStr = Get<string>("LockLevel");
        if (string.IsNullOrEmpty(levelStr))
        {
            Save<string>("1001/0/0", "LockLevel");
        }
    }

    /// <summary>
    /// 保存解锁的关卡id
    /// </summary>
    /// <param name="levelID"></param>
    public void SaveLockLevel(uint levelID, LocalModel.DifficultyMode levelType)
    {
        // Advances the unlocked level for one difficulty. Nothing happens until LockLevel has been
        // seeded, and nothing happens when the previous level has a record with no stars.
        string levelStr = this.Get<string>("LockLevel");
        if (string.IsNullOrEmpty(levelStr))
        {
            return;
        }

        // Finds the previous level. When levelID ends in 1, the previous one lies in the prior
        // chapter: 2001 gives 2000, then 2000 - 1000 + 10 = 1010. For 1002 the previous level is
        // 1001.
        uint oldLevel = levelID - 1;
        if (oldLevel % 10 == 0)
        {
            oldLevel = oldLevel - 1000 + 10;
        }

        if (oldLevel > 0)
        {
            SaveDataManager.LevelData levelData = GetLevelData(oldLevel, levelType);
            // Index 3 is StarCount, so a previous level that has a record but no stars blocks the
            // unlock. A previous level with no record doesn't block it.
            if (levelData != null && levelData.data[3] <= 0)
            {
                return;
            }
        }


        string[] levelArr = levelStr.Split('/');
        // The slot is overwritten with levelID even when it is lower than the stored value.
        levelArr[(int)levelType] = levelID.ToString();
        string newLevelStr = string.Empty;
        for (int i = 0; i < levelArr.Length; i++)
        {
            if (i != 0)
            {
                newLevelStr += '/';
            }
            newLevelStr += levelArr[i];
        }
        this.Save<string>(newLevelStr, "LockLevel");
    }
	/// <summary>
	/// Gets the lock level.
	/// </summary>
	/// <returns>The lock level.</returns>
	public uint GetLockLevel(LocalModel.DifficultyMode levelType)
    {
        // Seeds LockLevel when it is empty, then parses the slot for this difficulty.
        string levelStr = this.Get<string>("LockLevel");
        if (string.IsNullOrEmpty(levelStr))
        {
            InitLockLevel();
            levelStr = this.Get<string>("LockLevel");
        }
        string[] levelArr = levelStr.Split('/');
        return uint.Parse(levelArr[(int)levelType]);
    }

    /// <summary>
    /// 保存章节数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveChapterData(ChapterData data, LocalModel.DifficultyMode mode)
    {
        // Inserts or replaces a chapter record. Unlike levels, a matching record is replaced whole
        // with the new values and no maximum is kept.
        string key = string.Empty;
        switch (mode)
        {
            case LocalModel.DifficultyMode.Easy:
                key = "ChapterEasyData";
                break;
            case LocalModel.DifficultyMode.Normal:
                key = "ChapterNormalData";
                break;
            case LocalModel.DifficultyMode.Hard:
                key = "ChapterHardData";
                break;
        }
        string chapterValue = data.chapterID.ToString();
        for (int i = 0; i < data.data.Count; i++)
        {
            chapterValue += "/";
            chapterValue += data.data[i];
        }
        if (!PlayerPrefs.HasKey(key))
        {
            this.Save<string>(chapterValue, key);
        }
        else
        {
            string chapterStr = this.Get<string>(key);
            bool chapterFlag = false;
            string[] chapterArray = chapterStr.Split('|');
            for (int i = 0; i < chapterArray.Length; i++)
            {
                string[] chapterInfo = chapterArray[i].Split('/');
                int chapterID = int.Parse(chapterInfo[0]);
                if (chapterID == data.chapterID)
                {
                    chapterFlag = true;
                    chapterArray[i] = chapterValue;
                    break;
                }
            }
            string newChapterStr = string.Empty;

            if (chapterFlag)
            {
                for (int i = 0; i < chapterArray.Length; i++)
                {
                    if (i < chapterArray.Length - 1)
                        newChapterStr += chapterArray[i] + '|';
                    else
                        newChapterStr += chapterArray[i];
                }
            }
            else
            {
                newChapterStr = chapterStr.Insert(chapterStr.Length, '|' + chapterValue);
            }
            this.Save<string>(newChapterStr, key);
        }
    }

    /// <summary>
    /// 获取章节数据
    /// </summary>
    /// <param name="chapterID"></param>
    public ChapterData GetChapterData(int chapterID, LocalModel.DifficultyMode mode)
    {
        string key = string.Empty;
        switch (mode)
        {
            case LocalModel.DifficultyMode.Easy:
                key = "ChapterEasyData";
                break;
            case LocalModel.DifficultyMode.Normal:
                key = "ChapterNormalData";
                break;
            case LocalModel.DifficultyMode.Hard:
                key = "ChapterHardData";
                break;
        }
        // A missing key gives an empty first element, which returns null; otherwise the values
        // after the ID are returned in ChapterEnum order.
        string chapterStr = BaseSingleton<SaveDataManager>.Instance.Get<string>(key);
        if (chapterStr == null)
        {
            return null;
        }
        string[] chapterArr = chapterStr.Split('|');
        foreach (var item in chapterArr)
        {
            if (string.IsNullOrEmpty(item))
                return null;
            string[] chapterInfo = item.Split('/');
            int id = int.Parse(chapterInfo[0]);
            if (id == chapterID)
            {
                List<int> data = new List<int>();
                for (int i = 1; i < chapterInfo.Length; i++)
                {
                    data.Add(int.Parse(chapterInfo[i]));
                }
                return new ChapterData(id, data);
            }
        }
        return null;
    }

    private void InitStarRewardIndex()
    {
        // Three reward slots, one per difficulty, all starting at 0.
        Save<string>("0/0/0", "StarReward");
    }

    /// <summary>
    /// 保存获得过度星章星奖励的index
    /// </summary>
    /// <param name="index"></param>
    public void SaveStarRewardIndex(int index, LocalModel.DifficultyMode mode)
    {
        // Does nothing until "StarReward" has been seeded, which GetStarRewardIndex does on its
        // first call.
        string str = this.Get<string>("StarReward");
        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        string[] arr = str.Split('/');
        // Only the slot for this mode changes. For "0/0/0", saving index 2 at slot 1 gives
        // "0/2/0".
        arr[(int)mode] = index.ToString();
        string newStr = string.Empty;
        for (int i = 0; i < arr.Length; i++)
        {
            if (i != 0)
            {
                newStr += '/';
            }
            newStr += arr[i];
        }
        this.Save<string>(newStr, "StarReward");
    }

    /// <summary>
    /// 获取星章星奖励获取的index
    /// </summary>
    /// <returns></returns>
    public int GetStarRewardIndex(LocalModel.DifficultyMode mode)
    {
        // Seeds the three slots on first use, then parses the slot for the mode.
        string str = this.Get<string>("StarReward");
        if (string.IsNullOrEmpty(str))
        {
            InitStarRewardIndex();
            str = this.Get<string>("StarReward");
        }

        string[] arr = str.Split('/');
        return int.Parse(arr[(int)mode]);
    }

    /// <summary>
    /// 保存限时商品数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveShopLimitData(ShopLimitData data)
    {
        // The key always ends up holding the new "id|remain|time" record. The stored string is
        // replaced by itemValue before it is split, so the ID check on element 0 always matches
        // and the rejoin rebuilds itemValue.
        string itemValue = data.shopID + "|" + data.remainTime + "|" + data.currentTime;
        if (!PlayerPrefs.HasKey("ShopLimit"))
        {
            this.Save<string>(itemValue, "ShopLimit");
        }
        else
        {
            string itemStr = this.Get<string>("ShopLimit");
            // From here on itemStr is the new record, not the stored one.
            itemStr = itemValue;
            bool itemFlag = false;
            string[] itemArray = itemStr.Split('|');
            for (int i = 0; i < itemArray.Length; i++)
            {

                uint itemID = uint.Parse(itemArray[0]);
                if (itemID == data.shopID)
                {
                    itemFlag = true;
                    itemStr = data.shopID + "|" + data.remainTime + "|" + data.currentTime.ToString();
                    break;
                }
            }
            string newItemValue = string.Empty;
            if (itemFlag)
            {
                for (int i = 0; i < itemArray.Length; i++)
                {
                    if (i < itemArray.Length - 1)
                        newItemValue += itemArray[i] + '|';
                    else
                        newItemValue += itemArray[i];
                }
            }
            else
            {
                newItemValue = itemStr.Replace(itemStr, itemValue);
            }
            this.Save<string>(newItemValue, "ShopLimit");
        }
    }

    /// <summary>
    /// 获取限时商品数据
    /// </summary>
    /// <returns></returns>
    public ShopLimitData GetShopLimitData()
    {
        // On first use, seeds the offer with the first ID in the config's ShopLimitPackage, the
        // config ShopLimitTime and the current time, then reads it back.
        string itemStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("ShopLimit");
        if (string.IsNullOrEmpty(itemStr))
        {
            GameConfigDefine gData = ConfigLoader.Config.GameConfig.Property[0];
            string[] commandItems = gData.ShopLimitPackage.Split('/');
            SaveShopLimitData(new ShopLimitData(uint.Parse(commandItems[0]), gData.ShopLimitTime, DateTime.Now));
            itemStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("ShopLimit");
        }
        string[] itemArr = itemStr.Split('|');
        // The time was written with DateTime's default ToString, which drops fractions of a
        // second, and it is parsed back under the current culture.
        return new ShopLimitData(uint.Parse(itemArr[0]), float.Parse(itemArr[1]), Convert.ToDateTime(itemArr[2]));
    }

    /// <summary>
    /// 保存能量恢复数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveEnergyData(EnergyData data)
    {
        // Overwrites the single energy record each time, so nothing is merged or appended.
        string itemValue = data.remainTime + "|" + data.exitTime;
        if (!PlayerPrefs.HasKey("EnergyRestore"))
        {
            this.Save<string>(itemValue, "EnergyRestore");
        }
        else
        {
            string itemStr = this.Get<string>("EnergyRestore");
            itemStr = itemValue;
            string newItemValue = string.Empty;
            newItemValue += itemStr;
            this.Save<string>(newItemValue, "EnergyRestore");
        }
    }

    /// <summary>
    /// 获取能量恢复数据
    /// </summary>
    /// <returns></returns>
    public EnergyData GetEnergyData()
    {
        // On first use, seeds the remaining time with the config RestoreDur and the exit time with
        // the current time.
        string itemStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("EnergyRestore");
        if (string.IsNullOrEmpty(itemStr))
        {
            GameConfigDefine gData = ConfigLoader.Config.GameConfig.Property[0];
            string[] commandItems = gData.ShopLimitPackage.Split('/');
            SaveEnergyData(new EnergyData(gData.RestoreDur, DateTime.Now));
            itemStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("EnergyRestore");
        }
        string[] itemArr = itemStr.Split('|');
        return new EnergyData(float.Parse(itemArr[0]), Convert.ToDateTime(itemArr[1]));
    }

    /// <summary>
    /// Appends a monster name to the '/'-separated list under "MonsterNewData" unless it is already
    /// there.
    /// </summary>
    private void SaveMonster(string monsterName)
    {
        if (!PlayerPrefs.HasKey("MonsterNewData"))
        {
            this.Save<string>(monsterName, "MonsterNewData");
        }
        else
        {
            string newStr = this.Get<string>("MonsterNewData");
            string[] strList = newStr.Split('/');
            for (int i = 0; i < strList.Length; i++)
            {
                if (strList[i] == monsterName)
                {
                    return;
                }
            }
            string newMonsterValue = string.Empty;
            newMonsterValue = newStr.Insert(newStr.Length, '/' + monsterName);
            this.Save<string>(newMonsterValue, "MonsterNewData");

        }
    }

    private void SaveDefaultMonster()
    {
        // Adds each '/'-separated name in the config's DefaultMonster to the list.
        GameConfigDefine gData = ConfigLoader.Config.GameConfig.Property[0];
        string[] defaultMonster = gData.DefaultMonster.Split('/');
        for (int i = 0; i < defaultMonster.Length; i++)
        {
            SaveMonster(defaultMonster[i]);
        }
    }
    /// <summary>
    /// 检查怪物是否已记录，未记录时保存
    /// </summary>
    /// <param name="monsterName"></param>
    public bool CheckMonster(string monsterName)
    {
        // Returns true when the name is already recorded. Otherwise it records the name and
        // returns false, so only the first check of a new name returns false. The defaults are
        // seeded the first time the key is missing.
        if (!PlayerPrefs.HasKey("MonsterNewData"))
        {
            SaveDefaultMonster();
        }
        string newStr = this.Get<string>("MonsterNewData");
        string[] strList = newStr.Split('/');
        for (int i = 0; i < strList.Length; i++)
        {
            if (strList[i] == monsterName)
            {
                return true;
            }
        }
        SaveMonster(monsterName);
        return false;
    }

    /// <summary>
    /// Appends the ID with a '|' separator without checking for duplicates.
    /// </summary>
    public void SaveFirstPackage(uint ID)
    {
        if (PlayerPrefs.HasKey("FirstPackage"))
        {
            string str = this.Get<string>("FirstPackage");
            str = str.Insert(str.Length, '|' + ID.ToString());
            this.Save<string>(str, "FirstPackage");
            return;
        }
        this.Save<string>(ID.ToString(), "FirstPackage");
    }

    public bool HasFirstPackage(uint ID)
    {
        // Membership is tested with string.Contains on the whole joined string, not by splitting
        // it on '|'.
        if (PlayerPrefs.HasKey("FirstPackage"))
        {
            string str = this.Get<string>("FirstPackage");
            return str.Contains(ID.ToString());
        }
        return false;
    }

    /// <summary>
    /// Adds a monster ID to the '/'-separated ID list under appConst, which defaults to
    /// "NewMonster", unless the ID is already there.
    /// </summary>
    private void SaveNewMonsterData(uint monsterID, string appConst = "NewMonster")
    {
        if (!PlayerPrefs.HasKey(appConst))
        {
            this.Save<string>(monsterID.ToString(), appConst);
        }
        else
        {
            string newStr = this.Get<string>(appConst);
            string[] strList = newStr.Split('/');
            for (int i = 0; i < strList.Length; i++)
            {
                uint id = uint.Parse(strList[i]);
                if (id == monsterID)
                {
                    return;
                }
            }
            string newMonsterValue = string.Empty;
            newMonsterValue = newStr.Insert(newStr.Length, '/' + monsterID.ToString());
            this.Save<string>(newMonsterValue, appConst);

        }
    }
    /// <summary>
    /// 检查图鉴中是否已记录该怪物，未记录时保存
    /// </summary>
    /// <param name="monsterID"></param>
    public void CheckMonsterByPicture(uint monsterID)
    {
        // Records a monster ID in "NewMonster" when it is new. On the first call the defaults are
        // seeded into both "NewMonster" and "MasterRed".
        if (!PlayerPrefs.HasKey("NewMonster"))
        {
            SaveDefaultMonsterByPicture();
        }
        string newStr = this.Get<string>("NewMonster");
        string[] strList = newStr.Split('/');
        for (int i = 0; i < strList.Length; i++)
        {
            uint id = uint.Parse(strList[i]);
            if (id == monsterID)
            {
                return;
            }
        }
        SaveNewMonsterData(monsterID);
    }

    public List<uint> GetNewMonsterData()
    {
        // Returns null when nothing is recorded, otherwise the stored IDs in their saved order.
        List<uint> monsterIDList = new List<uint>();
        string listStr = Get<string>("NewMonster");
        if (string.IsNullOrEmpty(listStr))
        {
            return null;
        }
        string[] list = listStr.Split('/');
        for (int i = 0; i < list.Length; i++)
        {
            monsterIDList.Add(uint.Parse(list[i]));
        }
        return monsterIDList;
    }

    private void SaveDefaultMonsterByPicture()
    {
        // Each default ID goes into two lists, "NewMonster" and "MasterRed", and duplicates are
        // skipped in each.
        GameConfigDefine gData = ConfigLoader.Config.GameConfig.Property[0];
        string[] defaultMonster = gData.DefaultMonster.Split('/');
        for (int i = 0; i < defaultMonster.Length; i++)
        {
            SaveNewMonsterData(uint.Parse(defaultMonster[i]));
            SaveNewMonsterData(uint.Parse(defaultMonster[i]), "MasterRed");
        }
    }


    public void SaveDefault()
    {
        // Seeds only the monster lists; the other keys are seeded by their getters on first use.
        SaveDefaultMonsterByPicture();
    }


    /// <summary>
    /// 保存更多机甲可获得的数据
    /// </summary>
    /// <param name="str"></param>
    public void SaveMoreMecha(string str)
    {
        // Stores the string exactly as given, so the caller must provide '|'-separated
        // "mechaID/index" pairs.
        this.Save<string>(str, "MorePlayer");
    }

    /// <summary>
    /// 获取更多机甲可获得的数据
    /// </summary>
    /// <returns></returns>
    public List<MoreMechaData> GetMoreMechaData()
    {
        // Empty entries are skipped, so a missing key returns an empty list rather than null.
        string itemStr = BaseSingleton<SaveDataManager>.Instance.Get<string>("MorePlayer");
        string[] tmp = itemStr.Split('|');
        List<MoreMechaData> data = new List<MoreMechaData>();
        foreach (var item in tmp)
        {
            if (item == string.Empty)
            {
                continue;
            }
            string[] items = item.Split('/');
            uint mechaID = uint.Parse(items[0]);
            data.Add(new MoreMechaData(mechaID, int.Parse(items[1])));
        }
        return data;
    }
}
