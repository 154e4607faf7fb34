/*
 * Reads the balance file once in the constructor and turns it into typed lookups: string-keyed
 * tables become enum- or int-keyed dictionaries, each creature row is expanded into values for
 * every level, and the account and dispatch rows are keyed from level 1. Values that depend on the
 * player's upgrades are not in the file; RefreshStatusValues derives them from the level tables
 * and must be called again whenever research or invention levels change. The constructor calls it
 * before any user exists, so all levels count as 0 then. UserProperty builds its defaults from
 * these tables, so this object has to exist first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's tables, loaded from Data/GameData.json, the status values derived from the user's
/// research levels (RefreshStatusValues), and the stage a battle is asked to start at.
/// </summary>
public class GameData
{
    /// <summary>
    /// New-player values, read by UserProperty on a first run.
    /// </summary>
    public class NewPlayerInfo
    {
        public long Gold;
        public long Gem;
        public int NewbieStackCount;
        public int Tutorial;
        public int AccountLevel;
        public int MaxClearedStage;
        /// <summary>
        /// Type ids of the creatures a new player owns.
        /// </summary>
        public List<int> Zombies;
    }

    // Shape of Data/GameData.json.
    private class Record
    {
        /// <summary>
        /// LitJson fills these fields by matching JSON keys to member names, so renaming a field
        /// changes the file format it expects.
        /// </summary>
        public int DefaultZombieID;
        public int ZombieMaxLevel;
        public ZombieGrowth ZombieLevelGrowth;
        public List<ZombieRow> Zombies;
        public int MaxNormalStage;
        public float OverloadProductTime;
        public float OverloadComposite;
        public long OverloadGemCost;
        public int WorkTimeOverloadSeconds;
        public int InventionPickGemCost;
        public float DispatchGetCandyDefaultChance;
        public int ShowdownOpenHours;
        public List<int> ShowdownStages;
        public bool IsAllowLobbyScroll;
        /// <summary>
        /// Needs at least three entries, read as x, y and z.
        /// </summary>
        public float[] ExtendLobbyFloorPosition;
        public string StoreURL;
        public Dictionary<string, int> CoolTimeADBuffMinutes;
        public NewPlayerInfo NewPlayer;
        public List<int> Monsters;
        /// <summary>
        /// The string-keyed tables below become typed dictionaries through byKey, so each key must
        /// parse as a member name of the target enum or as an integer.
        /// </summary>
        public Dictionary<string, RewardDB> ZombieRewards;
        public Dictionary<string, RewardDB> MonsterRewards;
        public Dictionary<string, AchieveDB> Achievements;
        public Dictionary<string, TraitDB> Traits;
        public Dictionary<string, TraitGemCostDB> TraitGemCost;
        public List<BattleFactorDB> BattleFactor;
        public List<BattleFactorDB> BattleFactorGem;
        public List<AutoAttackTimeDB> AutoAttackTime;
        public Dictionary<string, List<ProductFirmDB>> ProductFirm;
        public Dictionary<string, InventionDB> Inventions;
        public Dictionary<string, float> LobbyStatusBase;
        /// <summary>
        /// Row i is account level i + 1; Dispatch must have at least as many rows, since it is read
        /// by the same index, and any extra Dispatch rows are ignored.
        /// </summary>
        public List<AccountDB> Account;
        public List<DispatchDB> Dispatch;
        public Dictionary<string, CandyShopDB> CandyShop;
    }

    // A creature type's level-1 values; the other levels grow from them by ZombieGrowth.
    private class ZombieRow
    {
        /// <summary>
        /// Used as the ZombieDic key; a repeated ID makes the constructor throw on Add.
        /// </summary>
        public int ID;
        public long LevelUpCost;
        public float AttackPower;
        public int AttackCount;
        public long Dispatch1mReward;
        public long CompositeCost;
        public int FirstCompositeReward;
    }

    private class ZombieGrowth
    {
        /// <summary>
        /// Each level past 1 multiplies cost by CostRate and attack by AttackRate; AttackCountStep
        /// is how many levels add one attack and must not be 0, since it divides an integer.
        /// </summary>
        public double CostRate;
        public double AttackRate;
        public int AttackCountStep;
    }

    /// <summary>
    /// Values used for an invention still at level 0; RefreshStatusValues copies either these or
    /// the invention's own value into LobbyStatusDic.
    /// </summary>
    private Dictionary<eLobbyStatus, float> lobbyStatusBase;

    public GameData()
    {
        // Resolved against the app's base directory; a missing or unreadable file makes
        // File.ReadAllText throw, so no GameData is created.
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "GameData.json");
        var data = JsonMapper.ToObject<Record>(File.ReadAllText(path));

        DefaultZombieID = data.DefaultZombieID;
        ZombieMaxLevel = data.ZombieMaxLevel;
        MaxNormalStage = data.MaxNormalStage;
        OverloadProductTime = data.OverloadProductTime;
        OverloadComposite = data.OverloadComposite;
        OverloadGemCost = data.OverloadGemCost;
        WorkTimeOverload = TimeSpan.FromSeconds(data.WorkTimeOverloadSeconds);
        InventionPickGemCost = data.InventionPickGemCost;
        DispatchGetCandyDefaultChance = data.DispatchGetCandyDefaultChance;
        ShowdownOpenDuration = TimeSpan.FromHours(data.ShowdownOpenHours);
        ShowdownStageIDs = data.ShowdownStages;
        IsAllowLobbyScroll = data.IsAllowLobbyScroll;
        var floor = data.ExtendLobbyFloorPosition;
        ExtendLobbyFloorPosition = new Vector3(floor[0], floor[1], floor[2]);
        StoreURL = data.StoreURL;
        NewPlayer = data.NewPlayer;

        CoolTimeADBuff = new Dictionary<eCoolTime, TimeSpan>();
        foreach (var row in byKey<eCoolTime, int>(data.CoolTimeADBuffMinutes))
        {
            CoolTimeADBuff.Add(row.Key, TimeSpan.FromMinutes(row.Value));
        }

        ZombieDic = new Dictionary<int, ZombieDB>();
        var growth = data.ZombieLevelGrowth;
        foreach (var row in data.Zombies)
        {
            // One extra slot so the array index equals the level directly, from 0 to
            // ZombieMaxLevel.
            var levels = new ZombieLevelDB[ZombieMaxLevel + 1];
            for (int lv = 0; lv <= ZombieMaxLevel; lv++)
            {
                // Level 0 is never reached; it repeats level 1.
                int step = Math.Max(lv - 1, 0);
                // With LevelUpCost 100, CostRate 1.5 and AttackCountStep 5, level 3 has step 2 and
                // cost 100 × 2.25 = 225, while AttackCount gains 2 / 5 = 0 by integer division;
                // level 6 has step 5 and gains one attack. Math.Round rounds halves to even, so a
                // product of 112.5 becomes 112.
                levels[lv] = new ZombieLevelDB
                {
                    LevelUpCost = (long)Math.Round(row.LevelUpCost * Math.Pow(growth.CostRate, step)),
                    AttackPower = (float)Math.Round(row.AttackPower * Math.Pow(growth.AttackRate, step)),
                    AttackCount = row.AttackCount + step / growth.AttackCountStep
                };
            }
            ZombieDic.Add(row.ID, new ZombieDB
            {
                Dispatch1mReward = row.Dispatch1mReward,
                CompositeCost = row.CompositeCost,
                FirstCompositeReward = row.FirstCompositeReward,
                LevelProperty = levels
            });
        }

        MonsterDic = new Dictionary<int, MonsterDB>();
        foreach (var id in data.Monsters)
        {
            // Only the ids come from the file; every MonsterDB here is a default instance.
            MonsterDic.Add(id, new MonsterDB());
        }

        ZombieRewardDic = byKey<int, RewardDB>(data.ZombieRewards);
        MonsterRewardDic = byKey<int, RewardDB>(data.MonsterRewards);
        AchieveDic = byKey<eAchieveItem, AchieveDB>(data.Achievements);
        TraitDic = byKey<eTraitType, TraitDB>(data.Traits);
        TraitGemCostDic = byKey<int, TraitGemCostDB>(data.TraitGemCost);
        BattleFactorDic = data.BattleFactor;
        BattleFactorGemDic = data.BattleFactorGem;
        AutoAttackTimeDic = data.AutoAttackTime;
        ProductFirmDic = byKey<eProductFirmType, List<ProductFirmDB>>(data.ProductFirm);
        InventionDic = byKey<eInvention, InventionDB>(data.Inventions);
        lobbyStatusBase = byKey<eLobbyStatus, float>(data.LobbyStatusBase);
        CandyShopDic = data.CandyShop;

        // Both tables list account levels from 1.
        AccountDic = new Dictionary<int, AccountDB>();
        DispatchDic = new Dictionary<int, DispatchDB>();
        for (int i = 0; i < data.Account.Count; i++)
        {
            // Index 0 becomes level 1, index 4 level 5.
            AccountDic.Add(i + 1, data.Account[i]);
            DispatchDic.Add(i + 1, data.Dispatch[i]);
        }

        // Must exist before RefreshStatusValues, which fills it, and that call must follow the
        // assignments of ProductFirmDic and InventionDic, which it reads.
        LobbyStatusDic = new Dictionary<eLobbyStatus, float>();
        RefreshStatusValues();
    }

    public int DefaultZombieID { get; private set; }
    /// <summary>
    /// The type the upgraded creator makes: DefaultZombieID raised by the DeadlyMachineUpgrade grade.
    /// </summary>
    public int NewbieID { get; private set; }
    public int ZombieMaxLevel { get; private set; }
    public int MaxNormalStage { get; private set; }
    /// <summary>
    /// These production values, and NewbieID, come from RefreshStatusValues rather than from the
    /// file.
    /// </summary>
    public int MaxZombieInvenCount { get; private set; }
    public int MaxZombieStackCount { get; private set; }
    /// <summary>
    /// Seconds per newbie stack.
    /// </summary>
    public float NewbieProductTime { get; private set; }
    public float AutoProductTime { get; private set; }
    public float AutoCompositeTime { get; private set; }
    public float OverloadProductTime { get; private set; }
    public float OverloadComposite { get; private set; }
    public long OverloadGemCost { get; private set; }
    public TimeSpan WorkTimeOverload { get; private set; }
    public int InventionPickGemCost { get; private set; }
    public float DispatchGetCandyDefaultChance { get; private set; }
    public TimeSpan ShowdownOpenDuration { get; private set; }
    /// <summary>
    /// Start stage of each showdown.
    /// </summary>
    public List<int> ShowdownStageIDs { get; private set; }
    public bool IsAllowLobbyScroll { get; private set; }
    public Vector3 ExtendLobbyFloorPosition { get; private set; }
    /// <summary>
    /// The game's store page, opened by the rate popup.
    /// </summary>
    public string StoreURL { get; private set; }
    public NewPlayerInfo NewPlayer { get; private set; }

    /// <summary>
    /// Written by callers and only stored here; nothing in this class reads them.
    /// </summary>
    public int RequestStartStage { get; set; }
    public int RequestStartShowdownStage { get; set; }

    public Dictionary<string, CandyShopDB> CandyShopDic { get; private set; }
    public Dictionary<eCoolTime, TimeSpan> CoolTimeADBuff { get; private set; }
    public Dictionary<int, ZombieDB> ZombieDic { get; private set; }
    public Dictionary<int, MonsterDB> MonsterDic { get; private set; }
    public Dictionary<eLobbyStatus, float> LobbyStatusDic { get; private set; }
    public Dictionary<eAchieveItem, AchieveDB> AchieveDic { get; private set; }
    public Dictionary<eTraitType, TraitDB> TraitDic { get; private set; }
    public Dictionary<int, TraitGemCostDB> TraitGemCostDic { get; private set; }
    /// <summary>
    /// Indexed by level, as are the two lists below and each list of ProductFirmDic.
    /// </summary>
    public List<BattleFactorDB> BattleFactorDic { get; private set; }
    public List<BattleFactorDB> BattleFactorGemDic { get; private set; }
    public List<AutoAttackTimeDB> AutoAttackTimeDic { get; private set; }
    public Dictionary<eProductFirmType, List<ProductFirmDB>> ProductFirmDic { get; private set; }
    public Dictionary<eInvention, InventionDB> InventionDic { get; private set; }
    /// <summary>
    /// Keyed by account level, as is DispatchDic.
    /// </summary>
    public Dictionary<int, AccountDB> AccountDic { get; private set; }
    public Dictionary<int, DispatchDB> DispatchDic { get; private set; }
    public Dictionary<int, RewardDB> ZombieRewardDic { get; private set; }
    public Dictionary<int, RewardDB> MonsterRewardDic { get; private set; }

    /// <summary>
    /// Derives the production values and lobby statuses from the current user's research and
    /// invention levels (all at 0 before a user is loaded).
    /// </summary>
    public void RefreshStatusValues()
    {
        // With no App or no loaded user yet, every level counts as 0.
        UserProperty up = App.Instance == null ? null : App.Instance.UserProperty;
        // Indexes the type's list by the current level: level 2 reads
        // ProductFirmDic[type][2].Value. Each list needs an entry for level 0 and for every
        // reachable level, or the index throws.
        Func<eProductFirmType, float> product = (type) =>
            ProductFirmDic[type][up == null ? 0 : up.ProductLevelDic[type]].Value;

        // The cast truncates, so a table value of 12.7 gives 12.
        MaxZombieInvenCount = (int)product(eProductFirmType.MaxZombieInven);
        NewbieProductTime = product(eProductFirmType.NewbieReduceProductTime);
        MaxZombieStackCount = (int)product(eProductFirmType.MaxNewbieStack);
        AutoProductTime = product(eProductFirmType.AutoProductTime);
        AutoCompositeTime = product(eProductFirmType.AutoCompositeTime);
        // With DefaultZombieID 1 and an upgrade value of 2, the creator makes type 3.
        NewbieID = DefaultZombieID + (int)product(eProductFirmType.DeadlyMachineUpgrade);

        foreach (var invention in InventionDic)
        {
            // Every eInvention name must also be an eLobbyStatus name, or Enum.Parse throws; a
            // level-0 invention also needs its status in LobbyStatusBase.
            var status = (eLobbyStatus)Enum.Parse(typeof(eLobbyStatus), invention.Key.ToString());
            int level = up == null ? 0 : up.InventionLevelDic[invention.Key];
            // Level 1 reads Value[0] and level 3 reads Value[2]; level 0 falls back to the base
            // value from the file.
            LobbyStatusDic[status] = level > 0 ? invention.Value.Value[level - 1] : lobbyStatusBase[status];
        }
    }

    /// <summary>
    /// Sum of the draw weights of the traits from the first up to lastType, leaving out None and
    /// exceptType, times multiplier.
    /// </summary>
    public float TraitChanceSum(eTraitType exceptType, eTraitType lastType, float multiplier)
    {
        float sum = 0;
        // Enum.GetValues returns members sorted by value, so "up to lastType" follows value order;
        // lastType is itself counted unless it is None or exceptType, the loop still stops there,
        // and every counted trait must be in TraitDic or the lookup throws.
        foreach (eTraitType trait in Enum.GetValues(typeof(eTraitType)))
        {
            if (trait != eTraitType.None && trait != exceptType)
                sum += TraitDic[trait].PickChance;
            if (trait == lastType)
                break;
        }
        // With chances 10, 20 and 30 for three traits in order, exceptType the second, lastType
        // the third and multiplier 0.5, the result is (10 + 30) × 0.5 = 20.
        return sum * multiplier;
    }

    // The data file keys its tables by enum name or by number.
    private static Dictionary<K, V> byKey<K, V>(Dictionary<string, V> rows)
    {
        var result = new Dictionary<K, V>();
        foreach (var row in rows)
        {
            // Enum keys go through Enum.Parse, which is case-sensitive and also accepts numeric
            // strings; any other K must be int, since the value comes from int.Parse and is cast
            // to K. Two strings that parse to the same key make Add throw.
            object key = typeof(K).IsEnum ? Enum.Parse(typeof(K), row.Key) : int.Parse(row.Key);
            result.Add((K)key, row.Value);
        }
        return result;
    }
}
