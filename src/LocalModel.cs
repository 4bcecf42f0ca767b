/*
 * Holds game-wide session state in one lazily created instance: selected and support mecha IDs,
 * level type and ID, difficulty, per-level flags, the player list and the package-popup look.
 * Besides plain state it sends purchases either to local gold and diamond item counts or to the
 * SDK payment callback. It chains up to four package popups so that each opens only after the
 * previous one reports back. It also pauses and resumes time scale, hides and restores the battle
 * HUD, sends scene loads through a "Load" scene and shrinks UI on wide screens. RecoveryGame
 * restores what PauseGame saved, and ResetView undoes part of what ClearBattleView switches off.
 */
using System;
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocalModel
{ 
    /// <summary>
    /// Private, so the Instance property is the only way to obtain an object.
    /// </summary>
    LocalModel() { }

    private static LocalModel instance;

    //手机关机前选中的战机
    private uint selectMechaID;

    private uint equipSupportMechaID;


    public LevelType levelType = LevelType.levelIN;
    public bool MorePlayer = false;


    private uint[] mechaArray;


    public event Action<Vector3> BuildPoint;

    /// <summary>
    /// Created on first read and kept for the rest of the run, so every caller shares this one
    /// object.
    /// </summary>
    public static LocalModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalModel();
            }
            return instance;
        }
    }

    /// <summary>
    /// Names recorded by AddRed are held only in memory and are not written through SaveDataManager
    /// here.
    /// </summary>
    List<string> RedList = new List<string>();
    /// <summary>
    /// Returns true while the name has not been added yet. For example, HasRedFirst("x") is true,
    /// then after AddRed("x") it is false.
    /// </summary>
    public bool HasRedFirst(string name)
    {
        return !RedList.Contains(name);
    }

    /// <summary>
    /// Duplicates are ignored, so the list holds each name at most once.
    /// </summary>
    public void AddRed(string name)
    {
        if (!RedList.Contains(name))
        {
            RedList.Add(name);
        }
    }

    public bool IsGameWin
    {
        get; set;
    }

    public GuideState guideState;

    /// <summary>
    /// A stored 0 is treated as unset: the getter replaces it with 6030 and keeps that value, so
    /// later reads return 6030 without touching storage.
    /// </summary>
    public uint SelectMechaID
    {
        get
        {
           

            if(selectMechaID==0)
            {
                selectMechaID = 6030;
            }

            return selectMechaID;
        }
        set
        {
            // The choice is persisted under "SelectMecha" only when SaveDataManager exists and the
            // level is not GoldLevel. The field below is updated in every case, so a GoldLevel
            // selection lasts only for this run.
            if(BaseSingleton<SaveDataManager>.Instance!=null&&levelType!= LevelType.GoldLevel)
            {
                BaseSingleton<SaveDataManager>.Instance.Save(value.ToString(), "SelectMecha");
            }
            selectMechaID = value;
        }
    }


    public uint EquipSupportMechaID
    {
        get
        {
           

            return equipSupportMechaID;
        }
        set
        {
            equipSupportMechaID = value;
           
           
        }
    }

    /// <summary>
    /// On first read it defaults to the three IDs below.
    /// </summary>
    public uint[] MechaArray
    {
        get
        {
            if (mechaArray == null)
            {
                mechaArray = new uint[3] { 1030, 2030, 3030 };
            }

            return mechaArray;
        }
        // Assigning any array sets MorePlayer to true and stores that array.
        set
        {
            if(value.Length!=3)
            {
                mechaArray = MechaArray;
            }
            MorePlayer = true;
            mechaArray = value;
        }
    }


    List<PlayerController> playerList;
    /// <summary>
    /// Created empty on first read. Assigning null makes the next read create a new empty list.
    /// </summary>
    public List<PlayerController> PlayerList
    {
        get
        {
            if (playerList == null)
            {
                playerList = new List<PlayerController>();
            }

            return playerList;
        }
        set
        {
            playerList = value;
        }
    }

    float startDelay;
    public float StartDelay
    {
        get
        {
            return startDelay;
        }
        set
        {
            startDelay = value;
        }
    }

    /// <summary>
    /// The time scale that PauseGame saves for RecoveryGame.
    /// </summary>
    float currentTimeScale;

  
    public void DispatchBuildPoint(Vector3 pos)
    {
        if(BuildPoint!=null)
            BuildPoint(pos);
    }


    /// <summary>
    /// Saves the current scale before freezing time and raising the time event with true. With
    /// timeScale at 0, only unscaled timers and tweens keep moving.
    /// </summary>
    public void PauseGame()
    {
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0;
        GlobalEvent.DispatchOperateTime(true);
    }

    public void RecoveryGame()
    {
        // A saved 0 falls back to 1. For example, if PauseGame is called twice it saves 1.5 and
        // then 0, so RecoveryGame sets 1 rather than leaving the game frozen.
        Time.timeScale = currentTimeScale == 0 ? 1 : currentTimeScale;
        GlobalEvent.DispatchOperateTime(false);
    }

    public bool isUseMapSkill;

  

    uint mapSkillID;
    public uint MapSkillID
    {
        get
        {
           

                // A 0 is replaced with 800001 on read and kept.
                if (mapSkillID == 0)
                {
                    mapSkillID = 800001;
                }

          
            return mapSkillID;
        }
        set
        {
            mapSkillID = value;
        }
    }


    public int MechaDieCount;

    public bool ClearUpAllEnemy;

    uint levelID;
    public uint LevelID
    {
        get
        {
            if(levelID==0)
            {
                return 0;
            }

            return levelID;
        }
        set {
            levelID = value;
        }
    }

    public bool isDroping;

    /// <summary>
    /// Clears the per-level flags and the death counter before a new level. LevelID, difficulty,
    /// mecha selection and the player list are left as they are.
    /// </summary>
    public void ResetLevelState()
    {
        isUseMapSkill = false;
        MechaDieCount = 0;
        ClearUpAllEnemy = false;
        isDroping = false;
        IsGameWin = false;

    }

    public string NavigationUIName;


    /// <summary>
    /// Gold and Diamond prices are taken from the counts of items 40001 and 40002. The count is
    /// reduced before buySaveCall runs, so buySaveCall must not be null on those paths. On a
    /// shortfall the "Package" UI opens and failCall runs.
    /// </summary>
    public void CheckBuy(float price,ConsumeType type,Action buySaveCall,bool isOpenTips = true, int shopPoint = 0, System.Action failCall = null)
    {
        int i = 0;
        if (type == ConsumeType.Gold)
        {
            var  data = BaseSingleton<SaveDataManager>.Instance.GetItemData(40001);
            // The int cast truncates the float price for both the check and the deduction, so 9.9
            // checks and removes 9. The deduction is saved as an item record with a negative
            // count.
            if(data.itemCount >= (int)price)
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40001, -(int)price));
                buySaveCall();
                if (isOpenTips)
                {
                    BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.okBuy, string.Empty);
                }

            }
            else
            {
                gamedef.ShopDefine shandle = ShopConfigHelper.Instance.Get(800001);
                // A gold shortfall opens the Package UI with 40, and a diamond shortfall opens it
                // with 41.
                BaseSingleton<UIManager>.Instance.OpenUI("Package",new object[]{(uint)40},false,false);
                if (failCall != null)
                    failCall();
            }
        }
        else if (type == ConsumeType.Diamond)
        {
            var data = BaseSingleton<SaveDataManager>.Instance.GetItemData(40002);
            if (data.itemCount >= (int)price)
            {
                BaseSingleton<SaveDataManager>.Instance.SaveItemData(new SaveDataManager.ItemData(40002, -(int)price));
                // Only the diamond path records the amount spent for the CostDiamodNumber mission,
                // and it does so before buySaveCall runs.
                TaskController.SaveCount(SaveDataManager.MissionCategory.CostDiamodNumber, (int)price);
                buySaveCall();
                if (isOpenTips)
                {
                    BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.okBuy, string.Empty);
                }

            }
            else
            {
                gamedef.ShopDefine shandle = ShopConfigHelper.Instance.Get(800002);
                BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { (uint)41 }, false, false);
                if (failCall != null)
                    failCall();
            }
        }
        else
        {
            // Any type other than Gold or Diamond is paid through the SDK with shopPoint, and
            // price is not used on this path. The outcome arrives in this callback: Cancel and
            // Faild run failCall, while Success runs buySaveCall (null-checked here) and then the
            // tip. Any other result does nothing.
            BaseSingleton<SDKManager>.Instance.Pay(shopPoint, (result) =>
            {

                switch (result)
                {
                    case SDKManager.PayResultEnum.Cancel:
                        if (failCall != null)
                            failCall();
                        Debug.Log("支付取消");
                        break;
                    case SDKManager.PayResultEnum.Faild:
                        if (failCall != null)
                            failCall();
                        Debug.Log("支付失败");
                        break;
                    case SDKManager.PayResultEnum.Success:
                        if (buySaveCall != null)
                            buySaveCall();
                        if (isOpenTips)
                        {
                            BaseSingleton<TipController>.Instance.OpenTips(TipController.ImageType.okBuy, string.Empty);
                        }

                        break;
                }
            });
        }
    }

    // 难度模式
    public enum DifficultyMode
    {
        Easy,
        Normal,
        Hard,
    }
    public DifficultyMode DifficultyModeType
    {
        get
        {
            return difficultyModeType;
        }
        set
        {
            difficultyModeType = value;
        }
    }

    public DifficultyMode difficultyModeType;

    float modeType;
    /// <summary>
    /// Returns the multiplier for the current difficulty from the first Property row of GameConfig.
    /// Any value outside the three named modes returns 1.
    /// </summary>
    public float ModeType
    {
        get
        {
            switch (DifficultyModeType)
            {
                case DifficultyMode.Easy:
                    return ConfigLoader.Config.GameConfig.Property[0].Easy;
                case DifficultyMode.Normal:
                    return ConfigLoader.Config.GameConfig.Property[0].Normal;
                case DifficultyMode.Hard:
                    return ConfigLoader.Config.GameConfig.Property[0].Hard;
                default:
                    return 1;
            }
        }
    }


    /// <summary>
    /// Reaching the target exactly counts as complete, so 10 of 10 is done.
    /// </summary>
    public bool IsTaskComplete(int currentValue,int targetValue)
    {
        return currentValue >= targetValue;
    }

    /// <summary>
    /// Updates the caller's counter in place. With current 5 and value 3, Add gives 8, Overwrite
    /// gives 3 and OverTop keeps 5, because OverTop only raises the counter. Any other function
    /// value leaves the counter unchanged.
    /// </summary>
    public void ReceiveEvent(TaskCompleteFunction func,ref int currentValue,int value)
    {
        switch (func)
        {
            case TaskCompleteFunction.Add:
                currentValue += value;
                break;
            case TaskCompleteFunction.Overwrite:
                currentValue = value;
                break;
            case TaskCompleteFunction.OverTop:
                if(value>currentValue)
                {
                    currentValue = value;
                }
                break;
        }
    }


    public string SceneName;
    /// <summary>
    /// Records the target in SceneName and loads the scene named "Load"; the target scene itself is
    /// not loaded here.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        SceneName = sceneName;
        SceneManager.LoadScene("Load");
    }

    /// <summary>
    /// Turns off input and visibility of the battle HUD and closes the build, tower and indicator
    /// UI. It then disables UIMainControl and LockAttackController and clears the current player's
    /// navigation and all tips. BattleUIHUD and its currentPlayer must exist when this runs.
    /// </summary>
    public void ClearBattleView()
    {

        BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = false;

        UIBuildButton.GetInstance()._Hide();
        IndicatorControl.ClearIndicatorCursor();
        IndicatorControl.ClearBuildTileIndicator();

        IndicatorControl.ClearRangeIndicator();
     
        UITowerView.GetInstance()._Hide();
        BuildManager.ClearSampleTower(); //remove sample tower if in 'build mode'
        UIBuildButton.GetInstance().ClearTouchModeButton();
        UIBuildButton.Hide();

        UIBuildButton.GetInstance().HideAll();


        BaseSingleton<BattleUIHUD>.Instance.canvasMain.alpha = 0;

        BaseSingleton<BattleUIHUD>.Instance.IsShowViewEffect(false);
       

        UIMainControl.Instance.enabled = false;
       

        BaseSingleton<LockAttackController>.Instance.enabled = false;

        BaseSingleton<BattleUIHUD>.Instance.currentPlayer.ClearNavigation();

        BaseSingleton<TipController>.Instance.ClearTips();



    }

    /// <summary>
    /// Restores the raycasts, alpha, view effect and the two controllers switched off by
    /// ClearBattleView. The build buttons, indicators, navigation and tips it cleared are not
    /// brought back here.
    /// </summary>
    public void ResetView()
    {

        BaseSingleton<BattleUIHUD>.Instance.canvasMain.blocksRaycasts = true;
        BaseSingleton<BattleUIHUD>.Instance.canvasMain.alpha = 1;
        BaseSingleton<BattleUIHUD>.Instance.IsShowViewEffect(true);
        UIMainControl.Instance.enabled = true;

        BaseSingleton<LockAttackController>.Instance.enabled = true;


    }

    public bool isLockAttack = true;


    /// <summary>
    /// Display settings for the Package popup. The constructor sets full desc, close and price
    /// alphas, text size 1, normal button range and the LJGM button, while closePosType and
    /// packageType keep their first enum values.
    /// </summary>
    public class PackageConfig
    {
        public float descAlpha;
        public enum ClosePosion
        {
            back_Gray_Normal,
            back_Black,
        }
        public ClosePosion closePosType;
        public float closeAlpha;
        public float priceAlpha;
        public int textSize;
        public PackageController.ButtonType buttonType;

        public bool IsOneKey_SETPACKAGE;
        public PackageController.PackageType packageType;
        public bool isButtonBigRange;
        public PackageConfig()
        {
            descAlpha = 1;

            closeAlpha = 1;
            priceAlpha = 1;
            textSize = 1;
            isButtonBigRange = false;
            buttonType = PackageController.ButtonType.LJGM;
        }
    }

    public PackageConfig config_PACKAGE = new PackageConfig();



    /// <summary>
    /// These values are not the IDs sent to the Package UI; OpenPackage maps them. PayNewPlayer is
    /// pinned to 6, so the following members take 7 to 16. ChestDrop, BuyProp and Strengthen are
    /// package IDs themselves, cast straight to the ID.
    /// </summary>
    public enum EPackageType
    {
        None,
        FreeXiuLian,
        FreeLimitTime,
        FreeBigGuoBao,

        PayNewPlayer = 6,
        PayLimitOne ,
        PayLimitTwo ,
        PayXiuLian ,
        PayBigGuoBao ,
        OneStartPackage,
        TwoStartPackage,
        ThreeStartPackage,
        ExclusiveOfGuidePackage,
        BaoshiShop,
        MapSkill,

        ChestDrop = 7,
        BuyProp = 7,
        Strengthen = 33,
        // The menu opens package type 3 for the same first-landing flag (getAuditPackageA2).
        FirstLandingPackage = 3,
   }

    public enum LevelType
    {
        levelIN,
        Wujing,
        MechaLevel,
        GoldLevel,
    }

    //根据不同SDK设置大礼包按钮
    public void GetSDK()
    {
        // Picks the button style from the SDK's pay button type, with None and Buy both mapping to
        // LJGM. An unlisted type keeps the previous style. The desc and close alphas both take
        // ImageAlpha, priceAlpha is left unchanged, and TextSize is truncated to int.
        switch (BaseSingleton<SDKManager>.Instance.PayButtonType)
        {
            case SDKManager.PayButtonTypeEnum.None:
                Instance.config_PACKAGE.buttonType = PackageController.ButtonType.LJGM;

                break;
            case SDKManager.PayButtonTypeEnum.Buy:
                Instance.config_PACKAGE.buttonType = PackageController.ButtonType.LJGM;

                break;
            case SDKManager.PayButtonTypeEnum.Reward:
                Instance.config_PACKAGE.buttonType = PackageController.ButtonType.LJLQ;              
                break;
            case SDKManager.PayButtonTypeEnum.Select:
                Instance.config_PACKAGE.buttonType = PackageController.ButtonType.LJXG;
                break;
            case SDKManager.PayButtonTypeEnum.RewardPay:
                Instance.config_PACKAGE.buttonType = PackageController.ButtonType.LJLQPAY;
                break;
        }
        Instance.config_PACKAGE.descAlpha = BaseSingleton<SDKManager>.Instance.ImageAlpha;
        Instance.config_PACKAGE.closeAlpha = BaseSingleton<SDKManager>.Instance.ImageAlpha;
        Instance.config_PACKAGE.textSize = (int)BaseSingleton<SDKManager>.Instance.TextSize;
        Instance.config_PACKAGE.isButtonBigRange = BaseSingleton<SDKManager>.Instance.IsButtonBigRange;
    }



    public void SDKPackage(EPackageType package_1, EPackageType package_2, EPackageType package_3 = EPackageType.None,Action Call = null, EPackageType package_4 = EPackageType.None )
    {
        int _index=0;

        // Packages open in argument order 1, 2, 3, 4, even though package_4 comes after Call in
        // the parameter list. None slots are skipped, and Call runs once after the last slot is
        // passed.
        EPackageType[] packageSum = { package_1, package_2, package_3, package_4 };

        CheakPackage(_index,packageSum, ()=> {

            if (Call != null)
                Call();
        });

    }

    /// <summary>
    /// Walks the four-slot array by recursion. A non-None slot opens its package and moves on only
    /// from that package's callback, while a None slot moves on at once. Once index passes 3 the
    /// final Call runs. For example, {FreeXiuLian, None, None, None} opens slot 0, and after its
    /// callback skips slots 1 to 3 and then runs Call.
    /// </summary>
    private void CheakPackage(int index,EPackageType[] packageSum, Action Call = null)
    {
        if (packageSum[index] != EPackageType.None)
        {
            OpenPackage(packageSum[index], () =>
            {
                index++;
                if(index > 3)
                {
                    if (Call != null)
                        Call();
                }
                else
                {
                    CheakPackage(index, packageSum, Call);
                }
                
               
            });
        }
        else
        {
            index++;
            if (index > 3)
            {
                if (Call != null)
                    Call();
            }
            else
            {
                CheakPackage(index, packageSum, Call);
            }
        }
 
    }

   


    private void OpenPackage(EPackageType package,Action call)
    {
        int packageType = 0;
        bool isGet = false;
        // Maps the enum to a package ID. Enum cases match by value, so ChestDrop and BuyProp (7)
        // take the PayLimitOne branch and FirstLandingPackage (3) takes the FreeBigGuoBao branch.
        // Values with no case, such as None or Strengthen, leave ID 0 and use the paid path.
        switch (package)
        {
            case EPackageType.FreeBigGuoBao:
                packageType = 58;
                isGet = true;
                break;
            case EPackageType.FreeLimitTime:
                packageType = 57;
                isGet = true;
                break;
            case EPackageType.FreeXiuLian:
                packageType = 56;
                isGet = true;
                break;
            case EPackageType.PayBigGuoBao:
                packageType = 7;
                break;
            case EPackageType.PayLimitOne:
                packageType = 4;
                break;
            case EPackageType.PayLimitTwo:
                packageType = 5;
                break;
            case EPackageType.PayNewPlayer:
                packageType = 18;
                break;
            case EPackageType.PayXiuLian:
                packageType = 6;
                break;
            case EPackageType.OneStartPackage:
                packageType = 60;
                isGet = true;
                break;
            case EPackageType.TwoStartPackage:
                packageType = 61;
                isGet = true;
                break;
            case EPackageType.ThreeStartPackage:
                packageType = 62;
                isGet = true;
                break;
            case EPackageType.ExclusiveOfGuidePackage:
                packageType = 18;
                break;
            case EPackageType.BaoshiShop:
                packageType = 41;
                break;
            case EPackageType.MapSkill:
                packageType = 18;
                break;
       
        }
        // Free packages open in the GetPackage view, and only OkCall is set to continue the chain.
        // The callbacks are attached after OpenUI because the controller is fetched from whichever
        // UI is current at that point.
        if (isGet)
        {
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { PackageController.ViewType.GetPackage, (uint)packageType }, false,true);
            var uiPackage = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
            uiPackage.OkCall = () =>
            {
                if (call != null)
                    call();
            };
        }
        else
        {
            // Paid packages set both OkCall and CloseCall to continue the chain.
            BaseSingleton<UIManager>.Instance.OpenUI("Package", new object[] { (uint)packageType }, false, false);
            var uiPackage = BaseSingleton<UIManager>.Instance.GetCurrentUI().GetComponent<PackageController>();
            uiPackage.OkCall = () =>
            {
                if (call != null)
                    call();
            };

            uiPackage.CloseCall = () =>
            {
                if (call != null)
                    call();
            };
        }
      

        
    }

    /// <summary>
    /// 游戏物体大小适应
    /// </summary>
    public void SetUIToScreen(Transform itemUI, float y = 0, float x = 0,float scale = 0)
    {

        // Only a width/height ratio of 2 or more changes anything (2160x1080 gives 2.0), while
        // 1920x1080 (about 1.78) returns untouched. The scale is then 0.865, or 1 when scale is
        // nonzero.
        Vector3 scaleNumber =new Vector3(0.865f, 0.865f, 0.865f);
        if (scale != 0)
        {
            scaleNumber = Vector3.one;
        }

            

        if ((float)Screen.width / Screen.height >= 2)
        {
            itemUI.localScale = scaleNumber;
            // A 0 for y or x means keep the current coordinate, so 0 itself cannot be set as a
            // position.
            if (y != 0)
            {
               itemUI.localPosition = new Vector3(itemUI.localPosition.x, y, itemUI.localPosition.z);
            }
            if (x != 0)
            {
                itemUI.localPosition = new Vector3(x, itemUI.localPosition.y, itemUI.localPosition.z);
            }
        }
        else
        {
            return;
        }

    }
}
