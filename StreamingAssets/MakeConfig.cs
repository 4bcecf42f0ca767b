#!/usr/bin/env dotnet
// Writes config.pbb (gamedef.ClientConfig) beside this file from the game's own contracts. Run: dotnet run StreamingAssets/MakeConfig.cs
#:package protobuf-net@3.4.40
#:include ../src/gamedef/*.cs
#:property Nullable=disable
#:property PublishAot=false
using gamedef;
using static System.Linq.Enumerable;

// ConsumeType numbers: Gold and Diamond are their item ids (Energy 40003); RMB is paid through SDK billing at the row's ShopPoint.
const int Gold = 40001, Diamond = 40002, RMB = 40004;
static string Cost(int price, int type) => $"{price}/{type}";
static int Lvl(int k) => k < 10 ? 1001 + k : 1991 + k; // k-th story level: 1001-1010, 2001-2010
var c = new ClientConfig
{
    Obstacle = new(), Mecha = new(), Skill = new(), Prop = new(), VictorySettlement = new(), Level = new(), Monster = new(),
    Shop = new(), GameConfig = new(), Plot = new(), Item = new(), Sign = new(), Tower = new(), Package = new(),
    SpecialSkill = new(), Mission = new(), DailyTask = new(), I18n = new(), GameGuide = new(),
};

c.GameConfig.Property.Add(new()
{
    Easy = 1, Normal = 1.5f, Hard = 2,
    // "stars=package": 2 chapters x 10 levels x 3 stars = 60.
    EasyStarReward = "10=60/30=61/60=62", NormalStarReward = "10=60/30=61/60=62", HardStarReward = "10=60/30=61/60=62",
    FreeBoxTime = 600, MechaBoxTime = 14400, WuJingModeTime = 3600, MechaModeTime = 3600, JinBiModeTime = 3600,
    ShopLimitPackage = "50000003/50000004", ShopLimitTime = 3600,
    MaxEnergy = 50, CostEnergy = 5, RestoreEnergy = 1, RestoreDur = 300,
    TowerHurtEffectRate = 0.3f, DefaultMonster = "101/201", GoldValue = 10, FreeBoxOpenCount = 5, MechaBoxOpenCount = 3,
    MechaLevelTime = 180, UnLockHappyPlay = 1004, BomDamage = 50, // BomDamage: radius of prop 103
});

c.I18n.Property.AddRange(new I18nDefine[]
{
    new() { Key = "Tips", Content = "升级机甲可以提升战斗力/合理搭配炮台才能守住基地/地图技能可以扭转战局/每天签到可以领取奖励" },
    new() { Key = "Fail1", Content = "提升机甲和炮台的等级再来挑战吧" },
    new() { Key = "EvaluateWin", Content = "(达成)" },
    new() { Key = "EvaluateLose", Content = "(未达成)" },
});

// Item boxes draw one entry over the FreeBoxProb/MechaBoxProb weights of all items and props.
c.Item.Property.AddRange(new ItemDefine[]
{
    new() { ID = 40001, Name = "金币", Icon = "Gold", Desc = "升级机甲和炮台", FreeBoxProb = "40", FreeBoxProbNum = "2000", MechaBoxProb = "10", MechaBoxProbNum = "10000" },
    new() { ID = 40002, Name = "钻石", Icon = "Diamond", Desc = "珍贵的货币", FreeBoxProb = "10", FreeBoxProbNum = "20", MechaBoxProb = "20", MechaBoxProbNum = "100" },
    new() { ID = 40003, Name = "能量", Icon = "Energy", Desc = "出战消耗能量", FreeBoxProb = "10", FreeBoxProbNum = "10", MechaBoxProb = "0", MechaBoxProbNum = "0" },
    new() { ID = 30001, Name = "宝箱钥匙", Icon = "Freekey", Desc = "开启白银宝箱", FreeBoxProb = "0", FreeBoxProbNum = "0", MechaBoxProb = "0", MechaBoxProbNum = "0", LinkID = 60000001 },
    new() { ID = 30002, Name = "机甲钥匙", Icon = "Mechakey", Desc = "开启黄金宝箱", FreeBoxProb = "5", FreeBoxProbNum = "1", MechaBoxProb = "0", MechaBoxProbNum = "0", LinkID = 60000002 },
    new() { ID = 50001, Name = "升星芯片", Icon = "Chip", Desc = "机甲升星材料", FreeBoxProb = "10", FreeBoxProbNum = "2", MechaBoxProb = "25", MechaBoxProbNum = "5", LinkID = 60000003 },
    new() { ID = 50002, Name = "升星核心", Icon = "Core", Desc = "机甲升星材料", FreeBoxProb = "5", FreeBoxProbNum = "1", MechaBoxProb = "25", MechaBoxProbNum = "5", LinkID = 60000004 },
});

// Props 101-104; IconName is also their sound. Each links the shop row of package 7 (prop pack).
c.Prop.Property.AddRange(new PropDefine[]
{
    new() { ID = 101, Name = "冰冻", Desc = "冻住全场敌人", Value = 5, CoolingTime = 20, IconName = "BD" },
    new() { ID = 102, Name = "时光倒流", Desc = "本波敌人重来", Value = 0, CoolingTime = 60, IconName = "SGDL" },
    new() { ID = 103, Name = "轰炸", Desc = "轰炸大范围敌人", Value = 500, CoolingTime = 30, IconName = "LTHP" },
    new() { ID = 104, Name = "能量", Desc = "立即获得能量", Value = 200, CoolingTime = 30, IconName = "NL" },
}.Select(p => { p.LinkShopID = 50000002; p.FreeBoxProb = "5"; p.FreeBoxProbNum = "1"; p.MechaBoxProb = "5"; p.MechaBoxProbNum = "3"; return p; }));

// Mecha ids type*1000+level (30 levels); Sort = type-1. Skills: active type*10000+1, passives 100000+type*10000+1..3, support 200000+type*10000+1.
var mechas = new (string Code, string Name, string Skill, string Script, string Support, string Values)[]
{
    ("BLZB", "赤焰", "ffcxj", "BLZBSkill", "AOEAttackSkill", ""),
    ("PTZB", "苍穹", "djfxz", "PTZBSkill", "AOESlowSkill", "0.6/2"),
    ("CMZB", "雷鸣", "lxhdj", "CMZBSkill", "AOEStunSkill", "0.7/1"),
    ("XCZB", "寒锋", "qydhs", "XCZBSkill", "HPAdd", "5/2"),
    ("XGZB", "玄武", "agzdd", "AGZDDSkill", "PowerAddSkill", "2"),
    ("MTZB", "天罡", "tlpfz", "MTZBSkill", "NormalAttackPoisoningSkill", "1"),
};
for (uint t = 1; t <= 6; t++)
{
    var m = mechas[t - 1];
    c.Mecha.Property.AddRange(Range(1, 30).Select(l => new MechaDefine
    {
        ID = t * 1000 + (uint)l, Name = m.Name, Desc = $"{m.Name}机甲", Sort = (int)t - 1, ResName = m.Code, HeadIcon = "TX_" + m.Code,
        NameIcon = m.Code + "_N", BigIcon = m.Code + "_B", Radar = "0.8/0.6/0.5/0.7/0.6/0.5",
        ATK = 40 + 10 * l, MaxHP = 400 + 50 * l, AttackRate = 0.8f, Crit = 0.1f, AttackRadius = 3, AttackInterval = 0.5f, ResurrectionTime = 10, StopCount = 2,
        LinkSkillID = t * 10000 + 1, LinkSupportSkillID = 200000 + t * 10000 + 1, PassiveSkillID = 100000 + t * 10000 + (uint)Math.Min(3, 1 + l / 10),
        // Levels 10 and 20 need a star-up with the materials: a mecha levelled there keeps its stars, below the row's TargetStar
        // and DefaultStar (the stars of a mecha given at the row), and evolves; to-max gives the level-1 row's DefaultStar+2 = 3.
        Consume = Cost(200 * l, Gold), DefaultStar = Math.Min(3, 1 + l / 10), TargetStar = Math.Min(3, 1 + l / 10),
        UpStarType = "50001/50002", UpStarCount = l < 20 ? "5/5" : "10/10", LinkPackageID = 100 + t,
    }));
    c.Skill.Property.Add(new() { ID = t * 10000 + 1, Name = m.Name + "必杀", Desc = "对范围内敌人造成巨大伤害", ATK = 300, Radius = 5, SkillTime = 3, CoolingTime = 20,
        SkillResName = m.Script, IconName = m.Code + "_S", NameIcon = m.Skill, Values = "3/5", Sort = 10, MaxLevel = 1 });
    c.Skill.Property.AddRange(new[] { ("攻击强化", "1/20"), ("暴击强化", "3/0.05"), ("生命强化", "5/0.1") }.Select((p, i) => new SkillDefine
        { ID = 100000 + t * 10000 + (uint)i + 1, Name = p.Item1, Desc = p.Item1, IconName = "P" + (i + 1), Values = p.Item2, Sort = 10 }));
    c.Skill.Property.Add(new() { ID = 200000 + t * 10000 + 1, Name = m.Name + "援护", Desc = "出战时为主机甲提供援护", ATK = 20, Radius = 4, SkillTime = 3,
        SkillResName = m.Support, IconName = m.Code + "_H", Values = m.Values, Sort = 10 });
    // Buy shop id is the type digit + "01", to-max shop id type*10000+1; package 100+type holds the level-1 mecha.
    c.Shop.Property.Add(new() { ID = t * 100 + 1, ShopName = "解锁" + m.Name, Price = 200 * t, ConsumeType = Diamond, LinkID = t * 1000 + 1 });
    c.Shop.Property.Add(new() { ID = t * 10000 + 1, ShopName = "一键满级", Price = 1000, ConsumeType = Diamond, LinkID = t * 1000 + 30 });
    c.Package.Property.Add(new() { ID = 100 + t, Name = m.Name, LinkMechaID = $"{t * 1000 + 1}", NameIcon = "Title" + (100 + t), Desc = "Desc" + (100 + t), LinkShopID = t * 100 + 1, IsRepeat = true });
}

// Map skills: 10 levels of base*100000+level; Sort 0-2 (700001 given at start). Level 1 Consume unlocks, level n Consume buys level n.
var mapSkills = new (uint Base, string Name, string Script, string Icon, string Values, string Unlock)[] { (7, "烈焰风暴", "HQSkill", "HQ", "1", Cost(1000, Gold)),
    (8, "雷霆审判", "LTSDSkill", "RD", "", Cost(300, Diamond)), (9, "刺骨冰晶", "BCSkill", "BC", "1/0.5/2", Cost(600, Diamond)) };
for (int s = 0; s < 3; s++)
{
    var k = mapSkills[s];
    c.Skill.Property.AddRange(Range(1, 10).Select(l => new SkillDefine
    {
        ID = k.Base * 100000 + (uint)l, Name = k.Name, Desc = $"{k.Name}，等级越高伤害越高", ATK = 100 + 20 * l, Radius = 5, SkillTime = 5, CoolingTime = 30,
        SkillResName = k.Script, IconName = k.Icon, NameIcon = k.Icon, Values = k.Values, Sort = s, MaxLevel = 10, MapSkillType = "ABC",
        Consume = l == 1 ? k.Unlock : Cost(500 * l, Gold), ShopLink = k.Base * 100000 + 100,
    }));
    c.Shop.Property.Add(new() { ID = k.Base * 100000 + 100, ShopName = k.Name + "满级", Price = 500 + 250 * s, ConsumeType = Diamond, LinkID = k.Base * 100000 + 10 });
}

// Shop tabs: ids (tab+1)*10^7+1+i, ShopType = tab (Gold, Energy, Prop, Recharge, Package, Item). Package rows link a package id.
c.Shop.Property.AddRange(new ShopDefine[]
{
    new() { ID = 800001, ShopName = "金币礼包", Price = 100, ConsumeType = Diamond, LinkID = 40, Count = 10000 },
    new() { ID = 800002, ShopName = "钻石礼包", Price = 6, ConsumeType = RMB, LinkID = 41, Count = 60, ShopPoint = 1 },
    new() { ID = 800108, ShopName = "立即进入", Desc = "是否花费{0}钻石立即进入？", Price = 20, ConsumeType = Diamond },
    new() { ID = 10000001, ShopName = "金币礼包", Price = 100, ConsumeType = Diamond, LinkID = 40, Count = 10000, IconName = "shop_gold", ShopType = 0, Tag = "0" },
    new() { ID = 20000001, ShopName = "能量补给", Price = 50, ConsumeType = Diamond, LinkID = 42, Count = 50, IconName = "shop_energy", ShopType = 1 },
    new() { ID = 40000001, ShopName = "一堆钻石", Price = 6, ConsumeType = RMB, LinkID = 41, Count = 60, IconName = "shop_d1", ShopType = 3, ShopSort = 1, ShopPoint = 1 },
    new() { ID = 40000002, ShopName = "修炼礼包", Price = 18, ConsumeType = RMB, LinkID = 6, Count = 200, IconName = "shop_d2", ShopType = 3, ShopSort = 3, ShopPoint = 3 },
    new() { ID = 40000003, ShopName = "新手礼包", Price = 6, ConsumeType = RMB, LinkID = 18, Count = 500, IconName = "shop_d3", ShopType = 3, ShopSort = 2, ShopPoint = 5, Tag = "1" },
    new() { ID = 40000004, ShopName = "一箱钻石", Price = 30, ConsumeType = RMB, LinkID = 33, Count = 550, IconName = "shop_d4", ShopType = 3, ShopSort = 4, ShopPoint = 4 },
    new() { ID = 50000001, ShopName = "首充礼包", Price = 6, ConsumeType = RMB, LinkID = 2, IconName = "shop_p1", ShopType = 4, ShopSort = 1, ShopPoint = 2, Tag = "0" },
    new() { ID = 50000002, ShopName = "道具大礼包", Price = 30, ConsumeType = RMB, LinkID = 7, IconName = "shop_p2", ShopType = 4, ShopSort = 2, ShopPoint = 20 },
    new() { ID = 50000003, ShopName = "限时礼包", Price = 12, ConsumeType = RMB, LinkID = 4, IconName = "shop_p3", ShopType = 4, ShopSort = 3, ShopPoint = 6, Tag = "d=8" },
    new() { ID = 50000004, ShopName = "超值限时礼包", Price = 18, ConsumeType = RMB, LinkID = 5, IconName = "shop_p4", ShopType = 4, ShopSort = 4, ShopPoint = 7, Tag = "d=7" },
});
c.Shop.Property.AddRange(c.Prop.Property.Select((p, i) => new ShopDefine
    { ID = 30000001 + (uint)i, ShopName = p.Name, Price = 2000, ConsumeType = Gold, LinkID = p.ID, Count = 3, GiveCount = 1, IconName = p.IconName, ShopType = 2, ShopSort = 4 - i }));
c.Shop.Property.AddRange(c.Item.Property.Where(i => i.LinkID != 0).Select((it, i) => new ShopDefine
    { ID = it.LinkID, ShopName = it.Name, Price = 20 + 20 * i, ConsumeType = Diamond, LinkID = it.ID, Count = 1, IconName = it.Icon, ShopType = 5, ShopSort = i }));

// Packages: "id=count" lists; paid ones (opened in the Package view) price through LinkShopID; 56-58 and 60-62 are free claims.
c.Package.Property.AddRange(new PackageDefine[]
{
    new() { ID = 2, Name = "首充礼包", LinkItemID = "40002=300/40001=20000", LinkPropID = "101=2/102=2", LinkShopID = 50000001 },
    new() { ID = 4, Name = "限时礼包", LinkItemID = "40001=50000/50001=5", LinkShopID = 50000003, IsRepeat = true },
    new() { ID = 5, Name = "超值限时礼包", LinkItemID = "40002=600/50002=5", LinkShopID = 50000004, IsRepeat = true },
    new() { ID = 6, Name = "修炼礼包", LinkItemID = "40002=200/50001=10/50002=10", LinkShopID = 40000002, IsRepeat = true },
    new() { ID = 7, Name = "道具大礼包", LinkItemID = "40001=50000", LinkPropID = "101=3/102=3/103=3/104=3", LinkShopID = 50000002, IsRepeat = true },
    new() { ID = 18, Name = "新手礼包", LinkItemID = "40002=500/40001=50000", LinkMapSkillID = "800001", LinkShopID = 40000003 },
    new() { ID = 33, Name = "一箱钻石", LinkItemID = "40002=550", LinkShopID = 40000004, IsRepeat = true },
    new() { ID = 40, Name = "金币礼包", LinkItemID = "40001=10000", LinkShopID = 800001, IsRepeat = true },
    new() { ID = 41, Name = "钻石礼包", LinkItemID = "40002=60", LinkShopID = 800002, IsRepeat = true },
    new() { ID = 42, Name = "能量补给", LinkItemID = "40003=50", LinkShopID = 20000001, IsRepeat = true },
    new() { ID = 56, Name = "免费修炼礼包", LinkItemID = "50001=2/50002=2", IsRepeat = true },
    new() { ID = 57, Name = "免费限时礼包", LinkItemID = "40001=5000", IsRepeat = true },
    new() { ID = 58, Name = "免费道具礼包", LinkPropID = "101=1/102=1/103=1/104=1", IsRepeat = true },
    new() { ID = 60, Name = "一星宝箱", LinkItemID = "40001=2000", IsRepeat = true },
    new() { ID = 61, Name = "二星宝箱", LinkItemID = "40002=50/50001=3", IsRepeat = true },
    new() { ID = 62, Name = "三星宝箱", LinkItemID = "30002=1/40002=100", LinkPropID = "104=2", IsRepeat = true },
}.Select(p => { p.NameIcon = "Title" + p.ID; p.Desc = "Desc" + p.ID; return p; }));

// Towers: row*100000 + slot*100 + level (rows 1-4, slots 1-6, levels 1-5); SortIndex row*10+slot is also the build button name.
var towers = new[] { "机枪塔", "火炮塔", "激光塔", "导弹塔" };
var slots = new[] { "攻击", "射程", "攻速", "生命", "暴击", "溅射" };
c.Tower.Property.AddRange(from row in Range(1, 4) from s in Range(1, 6) from l in Range(1, 5) select new TowerDefine
{
    ID = (uint)(row * 100000 + s * 100 + l), Name = towers[row - 1], NameIcon = $"Tower{row}_N", HeadIcon = $"Tower{row}_H", ModelRes = $"Tower{row}",
    Desc = $"{slots[s - 1]}强化", TowerDesc = $"{towers[row - 1]}的{slots[s - 1]}", MaxLevel = 5, SortIndex = row * 10 + s, HP = 100 * l, Atk = 10 * row * l, Power = $"{50 + 10 * l}",
    // Cost: price of the next level.
    Cost = s == 6 ? Cost(20 * l, Diamond) : Cost(100 * (row + s) * l, Gold), LockLinkID = Lvl(3 * s - 3), LockDesc = $"解锁关卡{Lvl(3 * s - 3)}后获得",
});

// Levels 1001-1010, 2001-2010; every third level unlocks the next slot of all four towers; 8001 is the gold mode.
c.Level.Property.AddRange(Range(0, 20).Select(k => new LevelDefine
{
    ID = (uint)Lvl(k), Name = $"{k / 10 + 1}-{k % 10 + 1}", PerfectScore = 5000, TotalSecond = 300, SubEnergy = 5,
    IsBoss = k % 10 == 9, BossRes = k == 9 ? "HaiShaWang_Boss" : k == 19 ? "HuoLongWang_Boss" : "",
    LevelDropItem = $"{Gold}=1:1|{200 + 50 * k}/{101 + k % 4}=2:0.3|1", // "id=type:rate|count", type 1 item, 2 prop
    LockTower = string.Join("/", from row in Range(1, 4) from s in Range(1, Math.Min(6, 1 + k / 3)) select row * 100000 + s * 100 + 1),
    PlotStart = k == 0 ? "1/2" : k == 9 ? "5/6" : "", PlotWave = k == 0 ? "2=3" : "", PlotEnd = k == 0 ? "4" : "",
}));
c.Level.Property.Add(new() { ID = 8001, Name = "金币模式", PerfectScore = 5000, TotalSecond = 180, SubEnergy = 5, LevelDropItem = $"{Gold}=1:1|1000/{Diamond}=1:0.5|10" });

c.Plot.Property.AddRange(new PlotDefine[]
{
    new() { ID = 1, LinkMechaID = 4001, Content = "指挥官，敌人正在逼近基地！" },
    new() { ID = 2, LinkMonsterID = 101, Content = "人类的防线不堪一击！" },
    new() { ID = 3, LinkMonsterID = 201, Content = "增援部队已经到达，碾碎他们！" },
    new() { ID = 4, LinkMechaID = 4001, Content = "胜利属于我们！" },
    new() { ID = 5, LinkMonsterID = 9902, Content = "就凭你们也想打败我？" },
    new() { ID = 6, LinkMechaID = 4001, Content = "全力迎战！" },
});

// AbilityConfigHelper has no caller yet: one row.
c.SpecialSkill.Property.Add(new() { ID = 1, Name = "援护精通", Icon = "Ability1", Desc = "援护技能冷却缩短" });

// DropType 0 chest, 1 gold; DropRate 0-1.
c.Monster.Property.AddRange(new[] { (101u, "机械兵", "Monster1"), (201u, "重装兵", "Monster2"), (501u, "飞行兵", "Monster5"),
    (9001u, "暴烈王", "BaoLieWang"), (9002u, "海鲨王", "HaiShaWang"), (9003u, "火龙王", "HuoLongWang"), (9004u, "魔洞王", "MoDongWang"),
    (9901u, "暴烈王首领", "BaoLieWang_Boss"), (9902u, "海鲨王首领", "HaiShaWang_Boss"), (9903u, "火龙王首领", "HuoLongWang_Boss") }
    .Select(m => new MonsterDefine { ID = m.Item1, Name = m.Item2, Desc = m.Item2 + "来袭", ResName = m.Item3, IconName = m.Item3, Scale = 1, Position = "0,-50,10",
        DropType = m.Item1 < 9000 ? 1 : 0, DropRate = m.Item1 < 9000 ? 0.3f : m.Item1 < 9900 ? 0.5f : 1 }));

// DropTower "tower/upgrades/branch"; 4 and 5 pay gold/diamonds.
c.Obstacle.Property.AddRange(Range(1, 5).Select(i => new ObstacleDefine { ID = (uint)i, isBuild = i < 4, DropTower = i < 4 ? $"{i - 1}/0/0" : "" }));

// Ids are VictorySettlementController.Type; Algorithm "a|op|b[|op|c]" with {0},{1} from the battle, grades are percent ranges.
c.VictorySettlement.Property.AddRange(new[] { ("时间得分", "{0}|-|{1}|*|10", ""), ("基地血量得分", "{0}|*|100", ""), ("机甲阵亡扣分", "{0}|*|-100", ""),
    ("通关", "500|+|{0}", ""), ("基地满血", "500|+|{0}", ""), ("机甲无阵亡", "500|+|{0}", ""), ("评价", "{0}|/|{1}|*|100", ""),
    ("击败了全国", "95", "S|Plus"), ("击败了全国", "85|94", "S"), ("击败了全国", "70|84", "A"), ("击败了全国", "50|69", "A|Sub"), ("击败了全国", "0|49", "B") }
    .Select((v, i) => new VictorySettlementDefine { ID = (uint)i + 1, Type = v.Item1, Algorithm = v.Item2, IconName = v.Item3 }));

c.Sign.Property.AddRange(new[] { ("40001", "2000"), ("40002", "20"), ("101/102", "2/2"), ("30001", "2"), ("40001/50001", "5000/3"), ("40002", "50"), ("30002/40002", "1/100") }
    .Select((s, i) => new SignDefine { ID = 10001 + (uint)i, DayName = $"第{i + 1}天", Icon = "Sign" + (i + 1), RewardIDs = s.Item1, RewardCounts = s.Item2 }));

// Missions are SaveDataManager.MissionCategory 1001-1026; Operation is a TaskCompleteFunction name.
c.Mission.Property.AddRange(new[] { "累计获得金币", "累计升级机甲", "机甲升到指定等级", "累计升级炮台", "炮台升到指定等级", "累计通关", "满级机甲数", "满级炮台数",
    "进入无尽挑战", "挑战机甲关卡", "持有金币", "累计充值钻石", "使用道具", "建造炮台", "胜利场次", "购买能量", "开启宝箱", "战力", "拥有机甲",
    "满级机甲", "获得星星", "解锁炮台", "满级炮台", "解锁地图技能", "满级地图技能", "消耗钻石" }
    .Select((d, i) => new MissionDefine { ID = 1001 + (uint)i, Desc = d, Operation = i is 2 or 4 or 17 ? "OverTop" : i == 10 ? "Overwrite" : "Add" }));

// MissionType: 0 daily task, 1 achievement, 2 daily activity chest, 3 achievement activity chest (TargetValue = activity).
c.DailyTask.Property.AddRange(new (uint, uint, uint, int, string, int, string, string)[]
{
    (1, 0, 1006, 3, "通关{0}次关卡", 20, "40001", "1000"), (2, 0, 1002, 2, "升级机甲{0}次", 20, "40001", "1000"), (3, 0, 1013, 3, "使用道具{0}次", 20, "40002", "10"),
    (4, 0, 1004, 2, "升级炮台{0}次", 20, "40003", "10"), (5, 0, 1017, 1, "购买道具或开启宝箱{0}次", 20, "30001", "1"),
    (11, 1, 1001, 10000, "累计获得{0}金币", 10, "40002", "50"), (12, 1, 1003, 15, "将机甲升到{0}级", 10, "40002", "100"), (13, 1, 1019, 3, "拥有{0}台机甲", 10, "30002", "1"),
    (14, 1, 1022, 6, "解锁{0}座炮台", 10, "40001", "5000"), (15, 1, 1025, 1, "将{0}个地图技能升到满级", 10, "50002", "5"), (16, 1, 1021, 30, "累计获得{0}颗星", 10, "50001", "5"),
    (17, 1, 1026, 200, "累计消耗{0}钻石", 10, "40002", "50"),
    (21, 2, 0, 25, "", 0, "40001", "2000"), (22, 2, 0, 50, "", 0, "40002", "20"), (23, 2, 0, 75, "", 0, "30001/40001", "1/3000"), (24, 2, 0, 100, "", 0, "30002", "1"),
    (31, 3, 0, 20, "", 0, "40002", "100"), (32, 3, 0, 40, "", 0, "50001", "10"), (33, 3, 0, 70, "", 0, "30002", "2"),
}.Select(d => new DailyTaskDefine { ID = d.Item1, MissionType = d.Item2, MissionID = d.Item3, TargetValue = d.Item4, Desc = d.Item5, ActivityScore = d.Item6, RewardIDs = d.Item7, RewardCount = d.Item8 }));

// Guide steps by index: "@name" clicks that object, other text is a tip; each step opens the next unless the code opens it;
// a build button is tapped twice (the first tap shows the tower's tooltip, the second builds it)
// (battle opens 6 and 18, victory 46, defeat 48, the menu resumes at 0/1, 49, 57 or 62); the last one ends the guide.
string[] guide =
{
    "指挥官，欢迎来到前线基地！敌人即将来袭。", "@LevelMode", "@1001", "出战前可以选择机甲、援护和地图技能。", "@Start", "每次出战消耗能量，能量会随时间恢复。",
    "敌人沿着道路进攻，快建造炮台守住基地！", "@Box_B3 (7)", "@21", "@21", "@Box_C1 (3)", "@41", "@41",
    "@BLCX_LV1(Clone)", "升级炮台可以提高它的威力。", "@LHS_LV1(Clone)", "机甲是你最强的战力。", "拖动机甲到道路旁，它会自动攻击附近的敌人。",
    "第一波敌人被击退了！下一波马上就到。", "提前召唤下一波可以获得更多奖励。", "@road_00", "机甲移动到了新的位置。", "@SkillButton", "机甲技能威力巨大，冷却后可以再次使用。",
    "@MapSkill", "地图技能可以在任意位置释放。", "@BLCX_LV1(Clone)", "@ButtonUpgrade1", "击败敌人可以获得建造和升级炮台的能量。", "道具可以在关键时刻扭转战局。",
    "冰冻可以让所有敌人停止行动。", "时光倒流可以让本波敌人重来。", "轰炸可以对大范围敌人造成伤害。", "能量道具可以立即获得大量能量。", "击败敌人有几率掉落金币和宝箱。",
    "拾取宝箱可以获得丰厚奖励。", "敌人到达基地会扣除生命值。", "生命值为零时防守失败。", "精英敌人更加强大，小心应对！", "集中火力消灭精英敌人。",
    "援护机甲会在战斗中提供支援。", "不同援护机甲拥有不同的援护技能。", "合理搭配炮台和机甲是胜利的关键。", "最后一波敌人来了！", "坚持住，胜利就在眼前！", "守住基地就能获得胜利！",
    "恭喜你取得胜利！通关可以获得金币和星星。", "星星越多，章节奖励越丰富。", "胜败乃兵家常事，提升实力后再来挑战吧！",
    "战斗获得的金币可以用来升级机甲。", "@Mecha", "升级机甲可以提升攻击力和生命值。", "@UpOne", "@Back", "机甲达到一定等级后需要升星才能继续升级。",
    "返回主界面继续探索吧。", "炮台也可以在基地中永久升级。", "@Tower", "@UpLevel", "@Back", "每天签到可以领取丰厚奖励。", "完成每日任务可以获得活跃度和奖励。",
    "@LeftArrow", "左右切换可以查看不同的机甲。", "@RightArrow",
};
int[] stops = { 4, 17, 45, 47, 48, guide.Length - 1 };
c.GameGuide.Property.AddRange(guide.Select((g, i) => new GameGuideDefine
{
    ID = (uint)i + 1, GuideText = g[0] == '@' ? "" : g, ButtonPath = g[0] == '@' ? g[1..] : "", NextGuide = stops.Contains(i) ? "" : $"{i + 2}", DelayTime = 0.5f, // NextGuide is 1-based
    IsClone = g != "@ButtonUpgrade1", // world targets need the copy; the upgrade button is moved itself
}));

using var file = File.Create(Path.Combine((string)AppContext.GetData("EntryPointFileDirectoryPath"), "config.pbb"));
ProtoBuf.Serializer.Serialize(file, c);
