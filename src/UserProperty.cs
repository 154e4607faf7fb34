/*
 * Keeps the player's state in memory and round-trips it through a single PlayerPrefs string of
 * JSON written by LitJson. Load first builds every table with a default for each key the game data
 * knows (every enum member, creature, monster, showdown and reward id). If a save exists, it then
 * overwrites those defaults, so keys the save lacks keep their defaults and saved keys the game no
 * longer has are dropped. SaveAllData is the reverse: times become ticks, enums and flags become
 * numbers, and dictionary keys become numeric strings. GameData must already be loaded, and
 * LastSavedTime and a stamping SaveAllData read the time from App.Instance.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UniRx;
using UnityEngine;

/// <summary>
/// The player's data (App.UserProperty), kept in PlayerPrefs as one JSON string. A first run
/// starts from the new-player values of the game data.
/// </summary>
public class UserProperty
{
    /// <summary>
    /// The one PlayerPrefs key for all player data; changing it hides existing saves, so players
    /// would start from the new-player values.
    /// </summary>
    private const string saveKey = "UserProperty";

    // Shape of the saved JSON: times as ticks, every dictionary under Tables by its name, with its
    // keys as numbers.
    private class Record
    {
        public long Gold;
        public long Gem;
        public int Tutorial;
        public bool TutorialCreatorUpgrade;
        public bool ActiveCreatorUpgrade;
        public bool AllowADBanner;
        public int AccountLevel;
        public double AccountExp;
        public int MaxClearedStage;
        public int ConnectIosNoticeCount;
        public int NewbieStackCount;
        public float NewbieTimer;
        public float AutoProductNewbieTimer;
        public float AutoCompositeTimer;
        public bool PauseAutoProduct;
        public bool PauseAutoComposite;
        /// <summary>
        /// TimeSpans and DateTimes are stored as ticks of 100 nanoseconds; a DateTime.MinValue is
        /// saved as 0 and restored as MinValue.
        /// </summary>
        public long OverloadRemainTicks;
        public float AutoProductTime;
        public long LastSavedTicks;
        public bool IsDispatched;
        public int DispatchDuration;
        public long DispatchFinishTicks;
        public long DispatchLastFinishTicks;
        public long DispatchGoldReward;
        public List<ZombieRecord> Zombies;
        /// <summary>
        /// The outer key is the table name used in SaveAllData and restore; the inner key is the
        /// entry's number as a string, with enum keys stored by their numeric value.
        /// </summary>
        public Dictionary<string, Dictionary<string, long>> Tables;
    }

    private class ZombieRecord
    {
        /// <summary>
        /// ID numbers a creature instance; ZombieID is its creature type, the key of
        /// GameData.ZombieDic.
        /// </summary>
        public int ID;
        public int ZombieID;
        public bool IsLock;
        public bool IsDispatched;
    }

    private GameData data;
    /// <summary>
    /// Stays DateTime.MinValue until a save is stamped or restored; the LastSavedTime getter treats
    /// MinValue as never saved.
    /// </summary>
    private DateTime lastSavedTime;

    /// <summary>
    /// Private so that Load, which adds the saved values, is the only way to get an instance.
    /// </summary>
    private UserProperty(GameData _data)
    {
        data = _data;
        var newPlayer = data.NewPlayer;
        // Created once; restore writes Value instead of replacing the property, so subscriptions
        // made to Gold or Gem stay attached.
        Gold = new ReactiveProperty<long>();
        Gold.Value = newPlayer.Gold;
        Gem = new ReactiveProperty<long>();
        Gem.Value = newPlayer.Gem;
        Tutorial = newPlayer.Tutorial;
        AccountLevel = newPlayer.AccountLevel;
        MaxClearedStage = newPlayer.MaxClearedStage;
        NewbieStackCount = newPlayer.NewbieStackCount;
        AllowADBanner = true;
        Dispatch = new DispatchInfo();

        // Every enum member gets an entry, so indexers such as ProductLevelDic[type] in
        // GameData.RefreshStatusValues never miss a key.
        ProductLevelDic = everyValue<eProductFirmType, int>(0);
        BattleLevelDic = everyValue<eBattleFirmType, int>(0);
        InventionLevelDic = everyValue<eInvention, int>(0);
        InventionDateDic = everyValue<eInvention, DateTime>(DateTime.MinValue);
        CoolTimeDic = everyValue<eCoolTime, DateTime>(DateTime.MinValue);
        AchievementStatusDic = everyValue<eAchieveItem, long>(0);
        // Keyed from the game data's ids: creatures start at level 1, with NoTrait and unlocked,
        // and everything else starts at 0 or DateTime.MinValue.
        ZombieLevelDic = everyKey(data.ZombieDic.Keys, 1);
        ZombieTraitDic = everyKey(data.ZombieDic.Keys, eTraitType.NoTrait);
        ZombieTraitLockDic = everyKey(data.ZombieDic.Keys, false);
        ZombieMakeCountDic = everyKey(data.ZombieDic.Keys, 0);
        MonsterKillCountDic = everyKey(data.MonsterDic.Keys, 0);
        ShowdownClearDateDic = everyKey(data.ShowdownStageIDs, DateTime.MinValue);
        ZomRewardTakeDateDic = everyKey(data.ZombieRewardDic.Keys, DateTime.MinValue);
        MonRewardTakeDateDic = everyKey(data.MonsterRewardDic.Keys, DateTime.MinValue);

        ZombieList = new List<ZombieStatus>();
        foreach (var zombieID in newPlayer.Zombies)
        {
            // IDs run 1, 2, 3 in list order, and each new-player creature counts as made once; a
            // type missing from the game data makes the ++ throw.
            ZombieList.Add(new ZombieStatus { ID = ZombieList.Count + 1, ZombieID = zombieID });
            ZombieMakeCountDic[zombieID]++;
        }
    }

    /// <summary>
    /// The saved data, or the new-player values when nothing is saved yet.
    /// </summary>
    public static UserProperty Load(GameData data)
    {
        var up = new UserProperty(data);
        // Without a saved key, the new-player values from the constructor are returned unchanged.
        if (PlayerPrefs.HasKey(saveKey))
        {
            up.restore(JsonMapper.ToObject<Record>(PlayerPrefs.GetString(saveKey)));
        }
        // Set on both paths, after any restore has finished.
        up.IsLoadProcessFinished = true;
        return up;
    }

    public bool IsLoadProcessFinished { get; private set; }
    /// <summary>
    /// When the data was last saved with its time; now on a first run.
    /// </summary>
    public DateTime LastSavedTime
    {
        // A save restored with zero ticks also reads as MinValue, so it too reports now.
        get { return lastSavedTime == DateTime.MinValue ? App.Instance.CurrentTime : lastSavedTime; }
    }
    public int Tutorial { get; set; }
    public bool TutorialCreatorUpgrade { get; set; }
    public bool ActiveCreatorUpgrade { get; set; }
    public bool AllowADBanner { get; private set; }
    public int AccountLevel { get; set; }
    public double AccountExp { get; set; }
    public int MaxClearedStage { get; set; }
    /// <summary>
    /// The highest creature type made so far.
    /// </summary>
    public int MaxGradeZombieID
    {
        get
        {
            // Starting from DefaultZombieID means the result is never below it, even if nothing
            // was made; otherwise it is the largest type id with a count above 0, so counts {1: 3,
            // 2: 0, 4: 1} give 4.
            int max = data.DefaultZombieID;
            foreach (var made in ZombieMakeCountDic)
            {
                if (made.Value > 0 && made.Key > max)
                    max = made.Key;
            }
            return max;
        }
    }
    public int ConnectIosNoticeCount { get; set; }
    public ReactiveProperty<long> Gold { get; private set; }
    /// <summary>
    /// Candies.
    /// </summary>
    public ReactiveProperty<long> Gem { get; private set; }
    public List<ZombieStatus> ZombieList { get; private set; }
    public DispatchInfo Dispatch { get; private set; }
    public int NewbieStackCount { get; set; }
    public float NewbieTimer { get; set; }
    public float AutoProductNewbieTimer { get; set; }
    public float AutoCompositeTimer { get; set; }
    public bool PauseAutoProduct { get; set; }
    public bool PauseAutoComposite { get; set; }
    public TimeSpan OverloadRemainTime { get; set; }
    /// <summary>
    /// Auto production time given by the free boost (a field: filled by reference).
    /// </summary>
    public float AutoProductTime;

    public Dictionary<eProductFirmType, int> ProductLevelDic { get; private set; }
    public Dictionary<eBattleFirmType, int> BattleLevelDic { get; private set; }
    public Dictionary<eInvention, int> InventionLevelDic { get; private set; }
    public Dictionary<eInvention, DateTime> InventionDateDic { get; private set; }
    /// <summary>
    /// End time of each cooldown or buff.
    /// </summary>
    public Dictionary<eCoolTime, DateTime> CoolTimeDic { get; private set; }
    public Dictionary<eAchieveItem, long> AchievementStatusDic { get; private set; }
    /// <summary>
    /// Keyed by creature type, as are the three below.
    /// </summary>
    public Dictionary<int, int> ZombieLevelDic { get; private set; }
    public Dictionary<int, eTraitType> ZombieTraitDic { get; private set; }
    public Dictionary<int, bool> ZombieTraitLockDic { get; private set; }
    public Dictionary<int, int> ZombieMakeCountDic { get; private set; }
    /// <summary>
    /// Keyed by showdown start stage.
    /// </summary>
    public Dictionary<int, DateTime> ShowdownClearDateDic { get; private set; }
    public Dictionary<int, int> MonsterKillCountDic { get; private set; }
    public Dictionary<int, DateTime> ZomRewardTakeDateDic { get; private set; }
    public Dictionary<int, DateTime> MonRewardTakeDateDic { get; private set; }

    public void SetRemoveBanner()
    {
        AllowADBanner = false;
        // Saves without stamping, so LastSavedTime keeps its earlier value.
        SaveAllData(false);
    }

    public void SetRestoreBanner()
    {
        AllowADBanner = true;
        SaveAllData(false);
    }

    /// <summary>
    /// One stack per newbie production period in elapsed, up to the stack maximum.
    /// </summary>
    public void AddNewbieStack(TimeSpan elapsed)
    {
        int max = data.MaxZombieStackCount;
        // Only whole periods count and the remainder is dropped: with NewbieProductTime 30 and 95
        // seconds elapsed, stacks is 3.
        double stacks = Math.Floor(elapsed.TotalSeconds / data.NewbieProductTime);
        // Nothing changes below one period or when the count is already at or above the maximum; a
        // count above the maximum is left as it is.
        if (stacks < 1 || NewbieStackCount >= max)
            return;
        // Caps at the maximum: a count of 8 plus 3 stacks with a maximum of 10 gives 10.
        NewbieStackCount = (int)Math.Min(NewbieStackCount + stacks, max);
    }

    /// <summary>
    /// Writes everything to PlayerPrefs; stampTime also makes now the LastSavedTime.
    /// </summary>
    public void SaveAllData(bool stampTime = true)
    {
        // With stampTime false, the previous save time is written back unchanged.
        if (stampTime)
            lastSavedTime = App.Instance.CurrentTime;

        // Copies each ZombieStatus into its record form; only these four fields are saved.
        var zombies = new List<ZombieRecord>();
        foreach (var zombie in ZombieList)
        {
            zombies.Add(new ZombieRecord { ID = zombie.ID, ZombieID = zombie.ZombieID, IsLock = zombie.IsLock, IsDispatched = zombie.IsDispatched });
        }

        // Built fresh on each save; the table names inside Tables must match the ones restore
        // passes to unpack, or that table is skipped on load and keeps its defaults.
        var record = new Record
        {
            Gold = Gold.Value,
            Gem = Gem.Value,
            Tutorial = Tutorial,
            TutorialCreatorUpgrade = TutorialCreatorUpgrade,
            ActiveCreatorUpgrade = ActiveCreatorUpgrade,
            AllowADBanner = AllowADBanner,
            AccountLevel = AccountLevel,
            AccountExp = AccountExp,
            MaxClearedStage = MaxClearedStage,
            ConnectIosNoticeCount = ConnectIosNoticeCount,
            NewbieStackCount = NewbieStackCount,
            NewbieTimer = NewbieTimer,
            AutoProductNewbieTimer = AutoProductNewbieTimer,
            AutoCompositeTimer = AutoCompositeTimer,
            PauseAutoProduct = PauseAutoProduct,
            PauseAutoComposite = PauseAutoComposite,
            OverloadRemainTicks = OverloadRemainTime.Ticks,
            AutoProductTime = AutoProductTime,
            LastSavedTicks = lastSavedTime.Ticks,
            IsDispatched = Dispatch.IsDispatched,
            DispatchDuration = Dispatch.Duration,
            DispatchFinishTicks = Dispatch.ScheduledFinishTime.Ticks,
            DispatchLastFinishTicks = Dispatch.LastFinishTime.Ticks,
            DispatchGoldReward = Dispatch.GoldReward,
            Zombies = zombies,
            Tables = new Dictionary<string, Dictionary<string, long>>
            {
                { "ProductLevel", pack(ProductLevelDic, v => v) },
                { "BattleLevel", pack(BattleLevelDic, v => v) },
                { "InventionLevel", pack(InventionLevelDic, v => v) },
                { "InventionDate", pack(InventionDateDic, v => v.Ticks) },
                { "CoolTime", pack(CoolTimeDic, v => v.Ticks) },
                { "AchievementStatus", pack(AchievementStatusDic, v => v) },
                { "ZombieLevel", pack(ZombieLevelDic, v => v) },
                { "ZombieTrait", pack(ZombieTraitDic, v => (long)v) },
                { "ZombieTraitLock", pack(ZombieTraitLockDic, v => v ? 1 : 0) },
                { "ZombieMakeCount", pack(ZombieMakeCountDic, v => v) },
                { "ShowdownClearDate", pack(ShowdownClearDateDic, v => v.Ticks) },
                { "MonsterKillCount", pack(MonsterKillCountDic, v => v) },
                { "ZomRewardTakeDate", pack(ZomRewardTakeDateDic, v => v.Ticks) },
                { "MonRewardTakeDate", pack(MonRewardTakeDateDic, v => v.Ticks) }
            }
        };
        PlayerPrefs.SetString(saveKey, JsonMapper.ToJson(record));
        // PlayerPrefs.Save writes to disk now rather than at application quit.
        PlayerPrefs.Save();
    }

    private void restore(Record r)
    {
        Gold.Value = r.Gold;
        Gem.Value = r.Gem;
        Tutorial = r.Tutorial;
        TutorialCreatorUpgrade = r.TutorialCreatorUpgrade;
        ActiveCreatorUpgrade = r.ActiveCreatorUpgrade;
        AllowADBanner = r.AllowADBanner;
        AccountLevel = r.AccountLevel;
        AccountExp = r.AccountExp;
        MaxClearedStage = r.MaxClearedStage;
        ConnectIosNoticeCount = r.ConnectIosNoticeCount;
        NewbieStackCount = r.NewbieStackCount;
        NewbieTimer = r.NewbieTimer;
        AutoProductNewbieTimer = r.AutoProductNewbieTimer;
        AutoCompositeTimer = r.AutoCompositeTimer;
        PauseAutoProduct = r.PauseAutoProduct;
        PauseAutoComposite = r.PauseAutoComposite;
        OverloadRemainTime = new TimeSpan(r.OverloadRemainTicks);
        AutoProductTime = r.AutoProductTime;
        lastSavedTime = new DateTime(r.LastSavedTicks);
        Dispatch.IsDispatched = r.IsDispatched;
        Dispatch.Duration = r.DispatchDuration;
        Dispatch.ScheduledFinishTime = new DateTime(r.DispatchFinishTicks);
        Dispatch.LastFinishTime = new DateTime(r.DispatchLastFinishTicks);
        Dispatch.GoldReward = r.DispatchGoldReward;

        // The saved list replaces the new-player creatures entirely; their make counts are
        // overwritten too if the save has a ZombieMakeCount table.
        ZombieList.Clear();
        foreach (var zombie in r.Zombies)
        {
            ZombieList.Add(new ZombieStatus { ID = zombie.ID, ZombieID = zombie.ZombieID, IsLock = zombie.IsLock, IsDispatched = zombie.IsDispatched });
        }

        var t = r.Tables;
        // Each table is merged into the defaults built by the constructor and never replaces a
        // dictionary, so keys added to the game since the save keep their defaults.
        unpack(t, "ProductLevel", ProductLevelDic, v => (int)v);
        unpack(t, "BattleLevel", BattleLevelDic, v => (int)v);
        unpack(t, "InventionLevel", InventionLevelDic, v => (int)v);
        unpack(t, "InventionDate", InventionDateDic, v => new DateTime(v));
        unpack(t, "CoolTime", CoolTimeDic, v => new DateTime(v));
        unpack(t, "AchievementStatus", AchievementStatusDic, v => v);
        unpack(t, "ZombieLevel", ZombieLevelDic, v => (int)v);
        unpack(t, "ZombieTrait", ZombieTraitDic, v => (eTraitType)v);
        unpack(t, "ZombieTraitLock", ZombieTraitLockDic, v => v != 0);
        unpack(t, "ZombieMakeCount", ZombieMakeCountDic, v => (int)v);
        unpack(t, "ShowdownClearDate", ShowdownClearDateDic, v => new DateTime(v));
        unpack(t, "MonsterKillCount", MonsterKillCountDic, v => (int)v);
        unpack(t, "ZomRewardTakeDate", ZomRewardTakeDateDic, v => new DateTime(v));
        unpack(t, "MonRewardTakeDate", MonRewardTakeDateDic, v => new DateTime(v));
    }

    private static Dictionary<K, V> everyValue<K, V>(V value)
    {
        var dic = new Dictionary<K, V>();
        // Members sharing one numeric value collapse into a single key, since the indexer
        // overwrites.
        foreach (K key in Enum.GetValues(typeof(K)))
        {
            dic[key] = value;
        }
        return dic;
    }

    private static Dictionary<int, V> everyKey<V>(IEnumerable<int> keys, V value)
    {
        // Because of the indexer, duplicate ids overwrite rather than throw.
        var dic = new Dictionary<int, V>();
        foreach (var key in keys)
        {
            dic[key] = value;
        }
        return dic;
    }

    private static Dictionary<string, long> pack<K, V>(Dictionary<K, V> dic, Func<V, long> toLong)
    {
        var saved = new Dictionary<string, long>();
        foreach (var pair in dic)
        {
            // Convert.ToInt64 gives an enum key's numeric value, so a member with value 3 is saved
            // under "3"; int keys are written the same way.
            saved[Convert.ToInt64(pair.Key).ToString()] = toLong(pair.Value);
        }
        return saved;
    }

    // Entries saved under a key the game no longer has are dropped; missing ones keep their default.
    private static void unpack<K, V>(Dictionary<string, Dictionary<string, long>> tables, string name, Dictionary<K, V> dic, Func<long, V> fromLong)
    {
        Dictionary<string, long> saved;
        // A table missing from the save leaves that whole dictionary at its defaults.
        if (!tables.TryGetValue(name, out saved))
            return;
        foreach (var pair in saved)
        {
            long number = long.Parse(pair.Key);
            // Enum.ToObject accepts any number, even one that no member has; the ContainsKey check
            // below is what drops it. A saved {"2": 5} in ZombieLevel sets type 2 to level 5 only
            // if type 2 is in the game data.
            object key = typeof(K).IsEnum ? Enum.ToObject(typeof(K), number) : (int)number;
            if (dic.ContainsKey((K)key))
                dic[(K)key] = fromLong(pair.Value);
        }
    }
}
