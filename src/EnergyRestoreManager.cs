using UnityEngine;
using System;

/// <summary>
/// Energy refills over time. The countdown in remainTime runs while playing, and time spent away is
/// credited on start from the saved exitTime.
/// </summary>
public class EnergyRestoreManager : BaseSingleton<EnergyRestoreManager>
{
    public PlayerInfoBar.Data data;
    private gamedef.GameConfigDefine config;
    public SaveDataManager.EnergyData energyData;

	void Start ()
    {		
        config = ConfigLoader.Config.GameConfig.Property[0];
        data = GetData();
        energyData = SaveDataManager.Instance.GetEnergyData();
        // The data and energyData values must be loaded before CalculateTime reads them.
        CalculateTime();
        GlobalEvent.UpdatePlayerInfoUI += AddEnergyCall;
	}

    /// <summary>
    /// Missing keys are seeded: gold and diamond with 0, energy with MaxEnergy.
    /// </summary>
    private PlayerInfoBar.Data GetData()
    {
        PlayerInfoBar.Data data = new PlayerInfoBar.Data();

        if (PlayerPrefs.HasKey("Gold"))
        {
            data.Gold = SaveDataManager.Instance.Get<float>("Gold");
        }
        else
        {
            SaveDataManager.Instance.Save<float>(0, "Gold");
        }

        if (PlayerPrefs.HasKey("Diamond"))
        {
            data.Diamond = SaveDataManager.Instance.Get<float>("Diamond");
        }
        else
        {
            SaveDataManager.Instance.Save<float>(0, "Diamond");
        }

        if (PlayerPrefs.HasKey("Energy"))
        {
            data.Energy = SaveDataManager.Instance.Get<int>("Energy");
        }
        else
        {
            SaveDataManager.Instance.Save<int>(config.MaxEnergy, "Energy");
            data.Energy = config.MaxEnergy;
        }
        return data;
    }

    void Update()
    {
        EnergyCountDown();
    }
    /// <summary>
    /// 体力倒计时
    /// </summary>
    private void EnergyCountDown()
    {
        if (data.Energy < config.MaxEnergy)
        {
            if (energyData.remainTime > 0)
            {
                energyData.remainTime -= Time.unscaledDeltaTime;
            }
            else
            {
                energyData.remainTime = config.RestoreDur;
                // Item 40003 is the energy item. data.Energy is refreshed later through
                // AddEnergyCall.
                SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40003, config.RestoreEnergy));
            }
        }
    }

    /// <summary>
    /// 计算退出游戏至此的时间,并转换为送体力
    /// </summary>
    private void CalculateTime()
    {
        if (data.Energy >= config.MaxEnergy)
        {
            Debug.Log("体力是满的,不能给你送体力了");
            energyData.remainTime = config.RestoreDur;
            energyData.exitTime = DateTime.Now;
            SaveDataManager.Instance.SaveEnergyData(energyData);
            return;
        }

        //退出游戏时间
        TimeSpan exit = new TimeSpan(energyData.exitTime.Ticks);
        //现在游戏时间
        TimeSpan now = new TimeSpan(DateTime.Now.Ticks);
        //时间差
        TimeSpan tiemSpan = exit.Subtract(now).Duration();
        
        int giveEnergy = 0;
        if (tiemSpan.TotalSeconds < energyData.remainTime)
        {
            energyData.remainTime -= (float)tiemSpan.TotalSeconds;
        }
        else
        {
            // An example: with RestoreDur 300, remainTime 100 and 700 seconds away, 700/300 is 2,
            // plus 1 makes 3 energy. The remainder is 100, so remainTime becomes 300 - (100 - 100)
            // = 300.
            giveEnergy = (int)tiemSpan.TotalSeconds / config.RestoreDur;
            int remain = (int)tiemSpan.TotalSeconds % config.RestoreDur;
            giveEnergy++;
            energyData.remainTime = config.RestoreDur - (int)(remain - energyData.remainTime);
        }
        var energy = data.Energy;
        data.Energy += giveEnergy;
        if (data.Energy <= config.MaxEnergy)
        {
            Debug.Log("体力还差点才满哦");
            SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40003, giveEnergy));
        }
        else
        {
            // Any overflow is clamped to MaxEnergy, and only the missing amount is saved.
            Debug.Log("又是新的一天,体力已经帮你回复满了");
            data.Energy = config.MaxEnergy;
            energyData.remainTime = config.RestoreDur;
            energyData.exitTime = DateTime.Now;
            SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40003, config.MaxEnergy - energy));
            SaveDataManager.Instance.SaveEnergyData(energyData);
        }
    }

    /// <summary>
    /// 刷新体力
    /// </summary>
    public void RefreshEnergy(Action call, Action closeCall = null)
    {
        var define = LevelConfigHelper.Instance.Get(LocalModel.Instance.LevelID);
        // Too little energy opens the purchase flow and skips the call.
        if (data.Energy < define.SubEnergy)
        {
            PlayerInfoBar.AddEnergy(call, closeCall);
        }
        else
        {
            data.Energy -= define.SubEnergy;
            // Saving exitTime here means time away is counted from the last spend.
            energyData.exitTime = DateTime.Now;
            SaveDataManager.Instance.SaveEnergyData(energyData);
            SaveDataManager.Instance.SaveItemData(new SaveDataManager.ItemData(40003, -define.SubEnergy));

            if (call != null)
            {
                call();
            }
        }
    }

    public void AddEnergyCall()
    {
        int e = SaveDataManager.Instance.Get<int>("Energy");
        data.Energy = e;
        if (e >= config.MaxEnergy)
        {
            energyData.remainTime = config.RestoreDur;
        }
    }

    void OnDisable()
    {
        // The exit time is saved only while below max. At full energy, CalculateTime does not read
        // it.
        if (energyData != null && data.Energy < config.MaxEnergy)
        {
            energyData.exitTime = DateTime.Now;
            SaveDataManager.Instance.SaveEnergyData(energyData);
        }
        GlobalEvent.UpdatePlayerInfoUI -= AddEnergyCall;
    }
}
