using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// App's player data: loading the user, gold and candies, experience, research levels,
/// achievement counters, purchases to recover and the rate popup.
/// </summary>
public partial class App
{
    private const int notEnoughGoldText = 1000201;
    private const int notEnoughGemText = 1000202;

    private Broadcaster<SystemLanguage>.MIC onChangeLangMIC = new Broadcaster<SystemLanguage>.MIC();
    private Broadcaster<int>.MIC onAccountLevelUpMIC = new Broadcaster<int>.MIC();
    private DateTime playTimeCountedTo;

    public Broadcaster<SystemLanguage> OnChangeLang { get { return onChangeLangMIC.Broadcaster; } }
    /// <summary>
    /// Says the account level once the popups of a level-up are closed.
    /// </summary>
    public Broadcaster<int> OnAccountLevelUp { get { return onAccountLevelUpMIC.Broadcaster; } }

    public void InitializeUserProperty()
    {
        UserProperty = UserProperty.Load(GameData);
        GameData.RefreshStatusValues();
    }

    public bool ChangeGold(long gold, bool playSound, bool splash, bool save = true)
    {
        return changeMoney(UserProperty.Gold, gold, eAchieveItem.SpendGold, notEnoughGoldText, "UI_Gold", playSound, splash, save);
    }

    public bool ChangeGem(long gem, bool playSound, bool splash, bool save = true)
    {
        return changeMoney(UserProperty.Gem, gem, eAchieveItem.SpendCandy, notEnoughGemText, "UI_Candy", playSound, splash, save);
    }

    // Refused (false, nothing changed) when the balance would go below zero. What is spent counts
    // toward the spending achievement.
    private bool changeMoney(ReactiveProperty<long> balance, long amount, eAchieveItem spendAchieve, int refusedText, string clipName, bool playSound, bool splash, bool save)
    {
        if (balance.Value + amount < 0)
        {
            if (splash)
                ShowSplash(Lang.Word(refusedText));
            if (playSound)
                Sound.Fx.Play(eSFXType.UI, "UI_Error");
            return false;
        }

        balance.Value += amount;
        if (amount < 0)
            UserProperty.AchievementStatusDic[spendAchieve] -= amount;
        if (playSound)
            Sound.Fx.Play(eSFXType.UI, clipName);
        if (save)
            UserProperty.SaveAllData();
        return true;
    }

    /// <summary>
    /// Adds experience and reports each account level it reaches, one call per level. The last
    /// level of the account table is the top.
    /// </summary>
    public void AddExp(double exp, Action<int> onAccountLevelUp)
    {
        var up = UserProperty;
        var accounts = GameData.AccountDic;
        up.AccountExp += exp;
        while (accounts.ContainsKey(up.AccountLevel + 1) && up.AccountExp >= accounts[up.AccountLevel].EXP)
        {
            up.AccountExp -= accounts[up.AccountLevel].EXP;
            up.AccountLevel++;
            onAccountLevelUp(up.AccountLevel);
        }
    }

    public void RequestLevelUpBroadcast()
    {
        onAccountLevelUpMIC.Say(UserProperty.AccountLevel);
    }

    // Each research level-up raises its level by one and saves; false at the end of its table.
    public bool LevelUpAddAttackPowerRatio() => levelUpBattle(eBattleFirmType.AttackPowerGold, GameData.BattleFactorDic.Count);
    public bool LevelUpCriticalChance() => levelUpBattle(eBattleFirmType.CriticalChanceGold, GameData.BattleFactorDic.Count);
    public bool LevelUpCriticalRatio() => levelUpBattle(eBattleFirmType.CriticalRatioGold, GameData.BattleFactorDic.Count);
    public bool LevelUpAddMoney() => levelUpBattle(eBattleFirmType.AddGoldGold, GameData.BattleFactorDic.Count);
    public bool LevelUpAddAttackPowerRatioGem() => levelUpBattle(eBattleFirmType.AttackPowerGem, GameData.BattleFactorGemDic.Count);
    public bool LevelUpCriticalChanceGem() => levelUpBattle(eBattleFirmType.CriticalChanceGem, GameData.BattleFactorGemDic.Count);
    public bool LevelUpCriticalRatioGem() => levelUpBattle(eBattleFirmType.CriticalRatioGem, GameData.BattleFactorGemDic.Count);
    public bool LevelUpAddMoneyGem() => levelUpBattle(eBattleFirmType.AddGoldGem, GameData.BattleFactorGemDic.Count);
    public bool LevelUpAutoAttackReduceRatio() => levelUpBattle(eBattleFirmType.ReduceAutoAttackGem, GameData.AutoAttackTimeDic.Count);
    public bool LevelUpMaxZombieInvenCount() => levelUpProduct(eProductFirmType.MaxZombieInven);
    public bool LevelUpNewbieReduceProductTime() => levelUpProduct(eProductFirmType.NewbieReduceProductTime);
    public bool LevelUpMaxNewbieStackCount() => levelUpProduct(eProductFirmType.MaxNewbieStack);
    public bool LevelUpAutoCompositeTime() => levelUpProduct(eProductFirmType.AutoCompositeTime);
    public bool LevelUpAutoProductTime() => levelUpProduct(eProductFirmType.AutoProductTime);
    public bool LevelUpDeadlyMachineGrade() => levelUpProduct(eProductFirmType.DeadlyMachineUpgrade);
    public bool LevelUpUpgradeChance() => levelUpProduct(eProductFirmType.UpgradeChance);

    private bool levelUpBattle(eBattleFirmType type, int levelCount) => levelUp(UserProperty.BattleLevelDic, type, levelCount);
    private bool levelUpProduct(eProductFirmType type) => levelUp(UserProperty.ProductLevelDic, type, GameData.ProductFirmDic[type].Count);

    private bool levelUp<K>(Dictionary<K, int> levels, K key, int levelCount)
    {
        if (levels[key] + 1 >= levelCount)
            return false;
        levels[key]++;
        UserProperty.SaveAllData();
        return true;
    }

    public bool IsOverAchieveGoal(eAchieveItem item)
    {
        return UserProperty.AchievementStatusDic[item] >= GameData.AchieveDic[item].Count;
    }

    public void SubtractAchieveValueByGoal(eAchieveItem item)
    {
        if (IsOverAchieveGoal(item))
            UserProperty.AchievementStatusDic[item] -= GameData.AchieveDic[item].Count;
    }

    /// <summary>
    /// Adds the whole minutes played since the last call to the play-time achievement; the first
    /// call starts the count.
    /// </summary>
    public void AddAchieveValuePlayTime()
    {
        var now = CurrentTime;
        // The first count starts where the play record started.
        if (playTimeCountedTo == DateTime.MinValue || now < playTimeCountedTo)
            playTimeCountedTo = now - PlayDuration;
        long minutes = (long)(now - playTimeCountedTo).TotalMinutes;
        UserProperty.AchievementStatusDic[eAchieveItem.PlayTime] += minutes;
        playTimeCountedTo += TimeSpan.FromMinutes(minutes);
    }

    public void ShowRatePopup()
    {
        UIWindowInfo info = new UIWindowInfo();
        info.Title = Lang.Word(90000040);
        info.Content = Lang.Word(90000041);
        info.UseMargin = false;
        info.LBActive = true;
        info.LBttnText = Lang.Word(90000042);
        info.LBttnAction = delegate { };
        info.MBActive = false;
        info.RBActive = true;
        info.RBttnText = Lang.Word(90000043);
        info.RBttnAction = () => Application.OpenURL(GameData.StoreURL);
        info.BackAction = info.LBttnAction;
        info.WidthSize = 150;
        info.HeightSize = 100;
        ShowPopupWindow(info);
    }

    /// <summary>
    /// Stops banner ads for good: the user's flag, and the banner hidden.
    /// </summary>
    public void SetRemoveBannerAD()
    {
        UserProperty.SetRemoveBanner();
        if (ADs.IsBannerLoaded)
        {
            ADs.Banner.Hide();
            // No longer counted as loaded, so nothing shows it again.
            ADs.IsBannerLoaded = false;
        }
    }

    /// <summary>
    /// Credits a purchase the store finished without the game: the pack's candies and bonus gold,
    /// and no more banners for a remove-ads pack.
    /// </summary>
    public void RecoveryPurchase(string productID)
    {
        CandyShopDB goods;
        if (!GameData.CandyShopDic.TryGetValue(productID, out goods))
            return;

        ChangeGem(goods.GoodsCount + goods.GoodsBonusCount, true, false, false);
        if (goods.GoldBonusCount > 0)
            ChangeGold(goods.GoldBonusCount, true, false, false);
        if (productID == "com.solvovo.removeads.price10000" || productID == "com.solvovo.removeads.price30000")
            SetRemoveBannerAD();
        UserProperty.SaveAllData(false);
    }
}
