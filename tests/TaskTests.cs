/*
 * Tests the task screen by clicking through it. OpenTasks builds the screen prefab with its chest
 * strip, scroll grid and template row, then opens it through the store helpers. Each test then
 * clicks with Engine.Run steps in between and checks the values saved in SaveDataManager and
 * PlayerPrefs. Row order is read from the Grid's active children, so a claimed row moving to the
 * end shows up in Rows. Each test ends by asserting that Engine.exceptions is empty, so an error
 * thrown in any frame it ran fails the test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Category = SaveDataManager.MissionCategory;

public class TaskTests
{
    static GameObject OpenTasks()
    {
        // Prepares the reward dialog prefab before the task screen exists, since claiming a task
        // or a chest in these tests opens that dialog.
        StorePrefabs.RewardDialogPrefab();
        // Every path under this prefix belongs to the single template row, whose copies the tests
        // later find by task id names such as "1" or "11".
        const string row = "Body/Scroll/View/Grid/Row/";
        GameObject t = StorePrefabs.Screen("Task", "Back", "Body/Activity/Bar:I", "Body/Activity/Desc:T", "Body/Reward:G",
            "Body/Reward/Chest/Icon:I", "Body/Reward/Chest/Count:T", "Body/Reward/Chest/baoxiang_light01:P", "Body/Scroll:S",
            row + "Icon:I", row + "Count:T", row + "TaskDesc:T", row + "State:T", row + "Receive:IB", row + "Receive/Image:I", row + "HasGet",
            row + "GetActivity/Count:T", row + "GetActivity/Icon", "Body/DailyChange:I", "Body/DailyChange/DaliyRed", "Body/AchievementChange:I",
            "Body/AchievementRed", "Tips");
        // The controller is given an empty sprite list rather than none before the screen opens.
        t.AddComponent<TaskController>().icon = new System.Collections.Generic.List<Sprite>();
        Fixture.Add<TaskRewardManager>(t, "Body/Reward");
        Fixture.Add<RewardChild>(t, "Body/Reward/Chest");
        Fixture.Add<ScrollUpdataPage>(t, "Body/Scroll/View/Grid");
        // TrimEnd turns the prefix into the row's own path, "Body/Scroll/View/Grid/Row", so
        // TaskItem sits on the template row itself.
        Fixture.Add<TaskItem>(t, row.TrimEnd('/'));
        // The screen built above is opened by its "Task" name, and the tests act on the object
        // this call returns.
        return StorePrefabs.Open("Task");
    }

    static string[] Rows(GameObject task)
    {
        // Only active children count, in sibling order, so the result lists the visible rows. For
        // example, claiming task 1 turns "1".."5" into 2, 3, 4, 5, 1.
        return StorePrefabs.Find(task, "Grid").transform.Cast<Transform>().Where(r => r.gameObject.activeSelf).Select(r => r.name).ToArray();
    }

    /// <summary>Taps the row's claim button, then the reward dialog's background, which claims and closes it.</summary>
    static void Claim(GameObject task, string id)
    {
        // The row is found by its task id under the Grid, and its Receive button is clicked.
        Fixture.Click(StorePrefabs.Find(StorePrefabs.Find(task, "Grid").transform.Find(id).gameObject, "Receive"));
        // Advances frames so that the dialog opened by the claim is the current UI when its Bg is
        // looked up.
        Engine.Run(0.05f);
        Fixture.Click(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "Bg"));
        Engine.Run(0.05f);
    }

    [Fact]
    public void ClaimedTasksAddActivityAndTheChestOpensAtIts()
    {
        StorePrefabs.Menu();
        TaskController.SaveCount(Category.GoLevelCount, 3);
        TaskController.SaveAddCount(Category.UpLevelMechaCount);
        GameObject task = OpenTasks();
        TaskController.SaveAddCount(Category.UpLevelMechaCount);
        // Reads the count of item 40001 before any claim. It is the base for the +2000 and +4000
        // checks below.
        int gold = StorePrefabs.Count(40001);
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Rows(task));

        Claim(task, "1");
        // The claimed row moves to the end while the unclaimed rows keep their order.
        Assert.Equal(new[] { "2", "3", "4", "5", "1" }, Rows(task));
        Claim(task, "2");
        // Two claims bring daily activity to 40.
        Assert.Equal(40, SaveDataManager.Instance.Get<int>("DailyActivity"));
        // Each claimed task is saved as id/1, joined by '|'.
        Assert.Equal("1/1|2/1", PlayerPrefs.GetString("DailyData"));
        // The two task rewards together add 2000 to item 40001.
        Assert.Equal(gold + 2000, StorePrefabs.Count(40001));
        Assert.Equal(new[] { "3", "4", "5", "1", "2" }, Rows(task));
        Assert.True(StorePrefabs.Find(task, "1").transform.Find("HasGet").gameObject.activeSelf);

        Transform chests = StorePrefabs.Find(task, "Reward").transform;
        // The first chest's Icon opens its dialog. GetReward then adds another 2000 and marks
        // daily data 21 as claimed.
        Fixture.Click(chests.GetChild(0).Find("Icon").gameObject);
        Engine.Run(0.05f);
        Fixture.Click(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "GetReward"));
        Assert.Equal(gold + 4000, StorePrefabs.Count(40001));
        Assert.Equal(1, SaveDataManager.Instance.GetDailyData(21).claim);
        Assert.Empty(Engine.exceptions);

        // Each strip's tasks count missions a player's actions count (nothing counts a win, a build or the power,
        // and GoldMore stays at 1), and their activity reaches the strip's last chest.
        var never = new[] { Category.BuildTowerCount, Category.WinGameCount, Category.GetPowerPointCount, Category.GoldMore };
        for (int strip = 0; strip < 2; strip++)
        {
            // Lists 0 and 1 hold tasks, and lists 2 and 3 are read only for their TargetValue.
            var tasks = DailyTaskConfigHelper.Instance.GetDailyTaskList(strip);
            Assert.DoesNotContain(tasks, t => never.Contains((Category)t.MissionID));
            // The activity scores of a task list must add up exactly to the highest TargetValue in
            // the list two indexes on. For example, if that TargetValue is 100, the scores must
            // total 100.
            Assert.Equal(DailyTaskConfigHelper.Instance.GetDailyTaskList(strip + 2).Max(c => c.TargetValue), tasks.Sum(t => t.ActivityScore));
        }
    }

    // The panel, its chest strip and the activity bar, hidden and shown again (their menu closed and reopened), each
    // listen to the tab broadcasts once, and follow them again.
    [Fact]
    public void APanelShownAgainListensOnce()
    {
        StorePrefabs.Menu();
        GameObject task = OpenTasks();
        GameObject activity = new GameObject("Activity");
        Fixture.Add<Text>(activity, "Desc");
        Fixture.Add<Slider>(activity, "Bar");
        activity.AddComponent<ActivityManager>();
        // Counts the subscribers of the static ChangeTaskState delegate with everything enabled.
        // Hiding and showing must not change that count.
        int listening = TaskController.ChangeTaskState.GetInvocationList().Length;
        task.SetActive(false);
        activity.SetActive(false);
        task.SetActive(true);
        activity.SetActive(true);
        Assert.Equal(listening, TaskController.ChangeTaskState.GetInvocationList().Length);
        // Switching to the achievement tab puts task 11 first.
        Fixture.Click(StorePrefabs.Find(task, "AchievementChange"));
        Assert.Equal("11", Rows(task)[0]);
        // The separate activity object follows the same broadcast: its Desc shows 0 of 20 in the
        // rich-text sizes.
        Assert.Equal("<size=30>0/</size><size=25>20</size>", activity.transform.Find("Desc").GetComponent<Text>().text);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(Category.UpLevelMechaCount, 8)] // Add
    [InlineData(Category.UpToLevelMecha, 5)] // OverTop
    [InlineData(Category.GoldMore, 3)] // Overwrite
    public void AMissionCountFollowsItsOperation(Category mission, int count)
    {
        // Boots fresh state without the menu, so only the two calls below change the mission.
        Fixture.Boot();
        TaskController.SaveCount(mission, 5);
        TaskController.SaveUpToLevel(mission, 3);
        SaveDataManager.MissionData data = SaveDataManager.Instance.GetMissionData((uint)mission);
        // Both calls apply the category's operation to 5 and then 3. Add gives 8, OverTop keeps
        // the higher 5, and Overwrite keeps the last 3. Count and totalCount agree in every case.
        Assert.Equal(count, data.count);
        Assert.Equal(count, data.totalCount);
    }

    [Fact]
    public void NextDayDailyTasksAndChestsStartAgainWhileAchievementsKeepTheirTotal()
    {
        StorePrefabs.Menu();
        TaskController.SaveCount(Category.GoLevelCount, 3);
        TaskController.SaveCount(Category.CollectGold, 10000);
        // Saves task 1 and chest 21 as already claimed, so the test can see the day change clear
        // those claims.
        SaveDataManager.Instance.SaveDailyData(new SaveDataManager.DailyData(1, 1));
        SaveDataManager.Instance.SaveDailyData(new SaveDataManager.DailyData(21, 1));
        // LastDate is set to yesterday, so the TaskTime check below treats this run as a new day.
        SaveDataManager.Instance.Save(DateTime.Now.AddDays(-1).ToString(), "LastDate");
        TimeController.Instance.CheckTime(TimeController.TimeType.TaskTime, null, null);
        // Activity is saved after the day check so that the reset does not clear it. A value of 25
        // lights only the first chest.
        SaveDataManager.Instance.Save(25, "DailyActivity");

        GameObject task = OpenTasks();
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Rows(task));
        // Task 1 shows 0 of 3 even though GoLevelCount was 3 before the day turned, because daily
        // counts start again.
        Assert.Equal("( 进度0/3 )", StorePrefabs.Find(task, "1").transform.Find("State").GetComponent<Text>().text);
        Transform chests = StorePrefabs.Find(task, "Reward").transform;
        Assert.True(chests.GetChild(0).Find("baoxiang_light01").gameObject.activeSelf);
        Assert.False(chests.GetChild(1).Find("baoxiang_light01").gameObject.activeSelf);
        Fixture.Click(chests.GetChild(0).Find("Icon").gameObject);
        Engine.Run(0.05f);
        // The chest dialog's GetReward still takes raycasts, so chest 21 can be claimed again.
        Assert.True(StorePrefabs.Find(UIManager.Instance.GetCurrentUI(), "GetReward").GetComponent<Image>().raycastTarget);
        UIManager.Instance.CloseUI();

        int diamond = StorePrefabs.Count(40002);
        Fixture.Click(StorePrefabs.Find(task, "AchievementChange"));
        // The CollectGold count of 10000 survives the day change, so achievement 11 leads the list
        // and can be claimed.
        Assert.Equal("11", Rows(task)[0]);
        Claim(task, "11");
        Assert.Equal(diamond + 50, StorePrefabs.Count(40002));
        // Achievement activity grows by 10 on its own total, while daily activity stays at the 25
        // saved earlier.
        Assert.Equal(10, SaveDataManager.Instance.Get<int>("AchievementActivity"));
        Assert.Equal(25, SaveDataManager.Instance.Get<int>("DailyActivity"));
        Assert.Empty(Engine.exceptions);
    }
}
