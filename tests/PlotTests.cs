/*
 * Builds a minimal battle scene for PlotController and tests when the level's plot lines play. In
 * story level 1001, lines play at game start while time is paused. They play once at their wave,
 * and a second dispatch for the same wave is ignored. At the win they can be skipped. Each
 * finished plot raises GlobalEvent.PlotOver, restores the time scale and HUD input, and shows the
 * power effect. Levels that are not story levels, or that have no lines, finish the start at once.
 */
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlotTests
{
    /// <summary>A battle scene as far as the plot reaches: the HUD's canvas (HUD host only), indicator, props,
    /// a wave with the level's first monster, and the plot panel with the children it looks up.</summary>
    static PlotController PlotScene(List<string> over)
    {
        Fixture.Boot();
        // The Battle object carries IndicatorControl, GameControl and SpawnManager, and both UI
        // canvases sit under it.
        GameObject battle = new GameObject("Battle");
        battle.AddComponent<IndicatorControl>();
        battle.AddComponent<GameControl>();
        GameObject monster = Fixture.Prefab("Creep/Monster1");
        monster.AddComponent<UnitCreep>();
        monster.AddComponent<UnitAnimation>().animator = Fixture.Add<Animator>(monster, "Model");
        var wave = new Wave();
        // A single wave whose only subwave spawns Monster1; the plot later puts this monster under
        // MonsterPoint.
        wave.subWaveList.Add(new SubWave { unit = monster });
        battle.AddComponent<SpawnManager>().waveList.Add(wave);
        GameObject hosts = Fixture.Child(battle, "Hosts");
        // Hosts is inactive, so Unity does not run Awake on components added to it; this is why
        // the BattleUIHUD and PropController singletons are assigned by hand.
        hosts.SetActive(false);
        BaseSingleton<BattleUIHUD>.Instance = hosts.AddComponent<BattleUIHUD>();
        BattleUIHUD.Instance.canvasMain = Fixture.Add<CanvasGroup>(battle, "UI/CanvasMain");
        BaseSingleton<PropController>.Instance = hosts.AddComponent<PropController>();
        PropController.Instance.powerEffect = Fixture.Child(hosts, "PowerEffect");
        // The power effect starts hidden so the test can see the finished plot switch it on.
        PropController.Instance.powerEffect.SetActive(false);
        // The plot instantiates the prefab named by the ResName of mecha 4001 under MechaPoint.
        Fixture.Prefab("MechaPlayer/" + MechaConfigHelper.Instance.Get(4001).ResName).AddComponent<Animator>();
        GameObject p = Fixture.Child(battle, "UI/CanvasPlot/Plot");
        foreach (string n in new[] { "Active/Name", "Active/Content", "Active/ClickOn" }) Fixture.Add<Text>(p, n);
        foreach (string n in new[] { "Active/Button", "Active/MechaPoint", "Active/MonsterPoint", "Video1", "Video2/Skip", "Tag" }) Fixture.Child(p, n);
        // The Active panel starts hidden, and the plot shows it when a line plays.
        Fixture.Child(p, "Active").SetActive(false);
        // Each plot that finishes adds one "over" entry, so the count shows how many plots have
        // ended.
        GlobalEvent.PlotOver += () => over.Add("over");
        return p.AddComponent<PlotController>();
    }

    static string Line(PlotController plot) { return UITools.RecursiveSearch(plot.transform, "Content").GetComponent<Text>().text; }

    static void Tap(PlotController plot) { Fixture.Click(UITools.RecursiveSearch(plot.transform, "Button").gameObject); }

    [Fact]
    public void TheLevelsLinesPlayAtStartAtTheirWaveOnceAndAtTheWin()
    {
        var over = new List<string>();
        PlotController plot = PlotScene(over);
        LocalModel.Instance.levelType = LocalModel.LevelType.levelIN;
        LocalModel.Instance.LevelID = 1001;
        LocalModel.Instance.guideState = GuideState.Finished;
        // Starting the level with the guide finished plays the start lines; half a second in, the
        // time scale is 0 while they show.
        plot.DispatchGameInitOverEvent();
        Engine.Run(0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Engine.exceptions);
        Assert.Equal("指挥官，敌人正在逼近基地！", Line(plot));
        // A Transform enumerates its children, so Single means exactly one mecha model was placed.
        Assert.Single(UITools.RecursiveSearch(plot.transform, "MechaPoint"));
        // Each tap on Button moves to the next line, and the second line also fills the name and
        // the monster model.
        Tap(plot);
        Assert.Equal("人类的防线不堪一击！", Line(plot));
        Assert.Equal("机械兵", UITools.RecursiveSearch(plot.transform, "Name").GetComponent<Text>().text);
        Assert.Equal("Monster1", UITools.RecursiveSearch(plot.transform, "MonsterPoint").GetChild(0).name);
        // The tap after the last line ends the plot, after which time, HUD raycasts and the power
        // effect come back.
        Tap(plot);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "over" }, over);
        Assert.False(plot.IsPlaying);
        Assert.Equal(1, Time.timeScale);
        Assert.True(BattleUIHUD.Instance.canvasMain.blocksRaycasts);
        Assert.True(PropController.Instance.powerEffect.activeSelf);

        // The wave plot is chosen by CurrentWaveID; wave 0 has a line of its own.
        SpawnManager.instance.CurrentWaveID = 0;
        GlobalEvent.DispatchPlotPlay(PlotController.Type.GameWave);
        Engine.Run(0.5f);
        Assert.Equal("增援部队已经到达，碾碎他们！", Line(plot));
        Tap(plot);
        Engine.Run(0.5f);
        // A second dispatch for wave 0 plays nothing, so time is never paused again.
        GlobalEvent.DispatchPlotPlay(PlotController.Type.GameWave);
        Assert.Equal(1, Time.timeScale);

        GlobalEvent.DispatchPlotPlay(PlotController.Type.GameWin);
        Engine.Run(0.5f);
        Assert.Equal("胜利属于我们！", Line(plot));
        // Skip, under Video2, ends the win plot, making three finished plots: the start, the wave
        // and the win.
        Fixture.Click(UITools.RecursiveSearch(plot.transform, "Skip").gameObject);
        Engine.Run(0.5f);
        Assert.Equal(3, over.Count);
        Assert.Empty(Engine.exceptions);
    }

    // Only story levels have plots, and only those their row names; otherwise the start goes on at once, no dialogue playing.
    [Theory]
    [InlineData(LocalModel.LevelType.Wujing, 1001u)]
    [InlineData(LocalModel.LevelType.levelIN, 1002u)]
    public void WithoutLinesTheStartGoesOnAtOnce(LocalModel.LevelType type, uint level)
    {
        var over = new List<string>();
        PlotController plot = PlotScene(over);
        LocalModel.Instance.levelType = type;
        LocalModel.Instance.LevelID = level;
        plot.DispatchGameInitOverEvent();
        // No Engine.Run is needed here: PlotOver has already fired by the time the dispatch
        // returns.
        Assert.Equal(new[] { "over" }, over);
        Assert.False(plot.IsPlaying);
        Assert.Equal(1, Time.timeScale);
        Assert.True(BattleUIHUD.Instance.canvasMain.blocksRaycasts);
        Assert.Empty(Engine.exceptions);
    }
}
