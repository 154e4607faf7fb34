/*
 * Handles every spend-and-upgrade action on the lobby page and the account level-up popup. Each
 * level-up method follows the same order: take gold or gems first, run an operation delegate, and
 * on success call App.GameData.RefreshStatusValues and then redraw the affected list. If the
 * operation returns false, the cost is given back. The battle-upgrade methods share
 * getBattleLevelUpCost and battleUIRefresh, so the price shown on a button and the price charged
 * on a click come from the same table row. Account level-ups are queued in accountLevelUpQueue,
 * with isAccountLevelUp as a busy flag, so their popups appear one after another.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
public partial class LobbyPage : App.Page
{
	#region Zombie

	private bool changeZombieTrait(int zomID, int gemCost)
	{
		// Gems are taken before the trait is rerolled. If changeGem fails, nothing changes and
		// false is returned.
		if (changeGem(-gemCost, true))
		{
			// The current trait is passed as the excluded type, so the reroll always yields a
			// different trait.
			eTraitType exceptType = up.ZombieTraitDic[zomID];
			up.ZombieTraitDic[zomID] = selectRandomZombieTrait(exceptType, zomID);
			zombieLevelUpButtonRefresh();
			return true;
		}
		else
			return false;
	}

	private eTraitType selectRandomZombieTrait(eTraitType exceptType, int zomID, int repeatCount = 0)
	{
		// Reseeds Unity's global random generator from the current UTC ticks before each draw.
		UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);
		// Zombie IDs below 120 scale the chance sum by their distance from 100 over 20. For
		// example, ID 110 gives 0.5, ID 100 gives 0, and any ID of 120 or above gives 1.
		float multiplier = zomID < 120 ? (zomID - 100) / 20f : 1;
		// chanceMax is the upper bound of the draw. It is passed the excluded trait,
		// eTraitType.Death and the multiplier.
		float chanceMax = App.GameData.TraitChanceSum(exceptType, eTraitType.Death, multiplier);
		float random = UnityEngine.Random.value * chanceMax;
		int ratio = 0;
		// This is a cumulative-weight pick in enum order. With PickChance values 30 and 20 and a
		// draw of 35, the running total passes 35 only at 50, so the second trait is returned.
		foreach (eTraitType trait in Enum.GetValues(typeof(eTraitType)))
		{
			if (trait == eTraitType.None || trait == exceptType)
				continue;
			ratio += App.GameData.TraitDic[trait].PickChance;
			if (random <= ratio)
				return trait;
		}
		// If the draw is above every running total, the method calls itself again with a fresh
		// draw and repeatCount increased by one.
		return selectRandomZombieTrait(exceptType, zomID, repeatCount + 1);
	}

	#endregion

	#region BattleUI

	// 강화 레벨업
	private bool levelUpBattleFactor(eBattleFirmType factor, long cost)
	{
		// isGem chooses which currency pays. Only the five *Gem cases set it, and
		// ReduceAutoAttackGem is one of them.
		bool isGem = false;
		// The default operation returns false. A factor not listed in the switch is charged, then
		// given its cost back, and false is returned.
		var operation = new Func<bool>(() => { return false; });
		switch (factor)
		{
			case eBattleFirmType.AttackPowerGold:
				operation = App.LevelUpAddAttackPowerRatio;
				break;
			case eBattleFirmType.CriticalChanceGold:
				operation = App.LevelUpCriticalChance;
				break;
			case eBattleFirmType.CriticalRatioGold:
				operation = App.LevelUpCriticalRatio;
				break;
			case eBattleFirmType.AddGoldGold:
				operation = App.LevelUpAddMoney;
				break;
			case eBattleFirmType.AttackPowerGem:
				isGem=true;
				operation = App.LevelUpAddAttackPowerRatioGem;
				break;
			case eBattleFirmType.CriticalChanceGem:
				isGem=true;
				operation = App.LevelUpCriticalChanceGem;
				break;
			case eBattleFirmType.CriticalRatioGem:
				isGem=true;
				operation = App.LevelUpCriticalRatioGem;
				break;
			case eBattleFirmType.AddGoldGem:
				isGem = true;
				operation = App.LevelUpAddMoneyGem;
				break;
			case eBattleFirmType.ReduceAutoAttackGem:
				isGem = true;
				operation = App.LevelUpAutoAttackReduceRatio;
				break;
		}
		if (!isGem)
		{
			if (changeGold(-cost, true))
			{
				// operation is the App level-up call picked above. It runs only after the gold has
				// been taken.
				if (operation())
				{
					// Status values are recomputed before the buttons are redrawn, so the redraw
					// reads the new level and the next cost.
					App.GameData.RefreshStatusValues();
					battleLevelUpButtonRefresh();
					return true;
				}
				else
				{
					// The operation failed, so the gold that was just taken is added back.
					changeGold(cost, false);
					return false;
				}
			}
			else
				return false;
		}
		else
		{
			// The gem path mirrors the gold path above.
			if (changeGem(-cost, true))
			{
				if (operation())
				{
					App.GameData.RefreshStatusValues();
					battleLevelUpButtonRefresh();
					return true;
				}
				else
				{
					// The gems are returned because the level did not change.
					changeGem(cost, true);
					return false;
				}
			}
			else
				return false;
		}
	}

	// 강화 UI 초기화
	private void initializeResearchBattleUI()
	{
		UIFirmingBattleItem[] items = bind.FirmingBattleUI.Item;
		for (int i = 0; i < items.Length; i++)
		{
			UIFirmingBattleItem item = items[i];
			battleUIRefresh(item);
			// Click handlers are attached only to items that are below max level when the UI is
			// built.
			if (!item.IsMaxLevel)
			{
				IDisposable bttnDisposable = item.LevelUpBttn.OnClickAsObservable().Subscribe(_ =>
				{
					// The level is read at click time rather than captured here. This way every
					// click is charged the current level's cost.
					int level = up.BattleLevelDic[item.Itemtype];
					long cost = getBattleLevelUpCost(item.Itemtype, level);
					if (!levelUpBattleFactor(item.Itemtype, cost))
						return;
				});
				// Each click subscription is tied to OnDisposed, so it lives only as long as the
				// page.
				OnDisposed.SubscribeOnce(bttnDisposable.Dispose);
			}
		}
		// When money changes, the buttons are re-evaluated only if the battle upgrade panel is
		// visible.
		Action addMoneyDisposable = OnAddMoney.Subscribe(() =>
		{
			if (bind.FirmingBattleUI.gameObject.activeSelf)
				battleLevelUpButtonRefresh();
		});
		OnDisposed.SubscribeOnce(addMoneyDisposable);
	}

	private void battleLevelUpButtonRefresh()
	{
		UIFirmingBattleItem[] items = bind.FirmingBattleUI.Item;
		for (int i = 0; i < items.Length; i++)
		{
			UIFirmingBattleItem item = items[i];
			int level = up.BattleLevelDic[item.Itemtype];
			long cost = getBattleLevelUpCost(item.Itemtype, level);
			battleUIRefresh(item);
			// A maxed item's button is disabled but its colour is left as it is.
			if (item.IsMaxLevel)
				item.LevelUpBttn.enabled = false;
			else
			{
				bool isGold = false;
				// Only the four *Gold types are paid in gold. Every other type is checked against
				// gems.
				if (item.Itemtype == eBattleFirmType.AttackPowerGold || item.Itemtype == eBattleFirmType.CriticalChanceGold ||
					item.Itemtype == eBattleFirmType.CriticalRatioGold || item.Itemtype == eBattleFirmType.AddGoldGold)
					isGold = true;
				// The button is enabled only when the matching currency covers the cost of the
				// next level.
				if ((isGold && up.Gold.Value >= cost) || (!isGold && up.Gem.Value >= cost))
				{
					item.LevelUpBttn.enabled = true;
					item.LevelUpBttn.image.color = enableColor;
				}
				else
				{
					item.LevelUpBttn.image.color = Color.gray;
					item.LevelUpBttn.enabled = false;
				}
			}
		}
	}

	private void battleUIRefresh(UIFirmingBattleItem b)
	{
		GameData gameData = App.GameData;
		// level indexes the row in the table; the row at level + 1 is the next value.
		int level = up.BattleLevelDic[b.Itemtype];
		long cost = getBattleLevelUpCost(b.Itemtype, level);
		float itemValue = 0;
		float nextItemValue = 0;
		bool isMaxLevel = false;
		if (b.Itemtype == eBattleFirmType.AttackPowerGold || b.Itemtype == eBattleFirmType.CriticalChanceGold ||
			b.Itemtype == eBattleFirmType.CriticalRatioGold || b.Itemtype == eBattleFirmType.AddGoldGold)
		{
			// Max level means level is the last index of the table. With 10 entries, level 9 is
			// max and nextItemValue stays 0.
			isMaxLevel = (level + 1 == gameData.BattleFactorDic.Count);
			itemValue = (b.Itemtype == eBattleFirmType.AttackPowerGold ? gameData.BattleFactorDic[level].AddAttackPowerRatio :
				b.Itemtype == eBattleFirmType.CriticalChanceGold ? gameData.BattleFactorDic[level].CriticalChance :
				b.Itemtype == eBattleFirmType.CriticalRatioGold ? gameData.BattleFactorDic[level].CriticalRatio : gameData.BattleFactorDic[level].AddMoney);
			nextItemValue = (isMaxLevel ? 0 : b.Itemtype == eBattleFirmType.AttackPowerGold ? gameData.BattleFactorDic[level + 1].AddAttackPowerRatio :
				b.Itemtype == eBattleFirmType.CriticalChanceGold ? gameData.BattleFactorDic[level + 1].CriticalChance :
				b.Itemtype == eBattleFirmType.CriticalRatioGold ? gameData.BattleFactorDic[level + 1].CriticalRatio : gameData.BattleFactorDic[level + 1].AddMoney);
		}
		else if(b.Itemtype == eBattleFirmType.AttackPowerGem || b.Itemtype == eBattleFirmType.CriticalChanceGem||
			b.Itemtype == eBattleFirmType.CriticalRatioGem || b.Itemtype == eBattleFirmType.AddGoldGem)
		{
			// The gem upgrades use the same last-index rule as the gold table above, applied to
			// BattleFactorGemDic.
			isMaxLevel = (level + 1 == gameData.BattleFactorGemDic.Count);
			itemValue = (b.Itemtype == eBattleFirmType.AttackPowerGem ? gameData.BattleFactorGemDic[level].AddAttackPowerRatio :
				b.Itemtype == eBattleFirmType.CriticalChanceGem ? gameData.BattleFactorGemDic[level].CriticalChance :
				b.Itemtype == eBattleFirmType.CriticalRatioGem ? gameData.BattleFactorGemDic[level].CriticalRatio : gameData.BattleFactorGemDic[level].AddMoney);
			nextItemValue = (isMaxLevel ? 0 : b.Itemtype == eBattleFirmType.AttackPowerGem ? gameData.BattleFactorGemDic[level + 1].AddAttackPowerRatio :
				b.Itemtype == eBattleFirmType.CriticalChanceGem ? gameData.BattleFactorGemDic[level + 1].CriticalChance :
				b.Itemtype == eBattleFirmType.CriticalRatioGem ? gameData.BattleFactorGemDic[level + 1].CriticalRatio : gameData.BattleFactorGemDic[level + 1].AddMoney);
		}
		else if(b.Itemtype == eBattleFirmType.ReduceAutoAttackGem)
		{
			// The auto-attack reduction item is shown only from account level 7. Its values are
			// still filled in while it is hidden.
			if(up.AccountLevel >= 7)
				b.gameObject.SetActive(true);
			else
				b.gameObject.SetActive(false);
			// Uses the same last-index max rule, applied to AutoAttackTimeDic.
			isMaxLevel = (level + 1 == gameData.AutoAttackTimeDic.Count);
			itemValue = gameData.AutoAttackTimeDic[level].ReduceRatio;
			nextItemValue = (isMaxLevel ? 0 : gameData.AutoAttackTimeDic[level + 1].ReduceRatio);
		}
	
		b.Level.text = level.ToString();
		// Critical stats show a plain percentage and the auto-attack reduction shows a minus sign.
		// Every other stat shows a plus sign.
		if (b.Itemtype == eBattleFirmType.CriticalChanceGold || b.Itemtype == eBattleFirmType.CriticalChanceGem ||
			b.Itemtype == eBattleFirmType.CriticalRatioGold || b.Itemtype == eBattleFirmType.CriticalRatioGem)
			b.ItemValue.text = string.Format("{0} %", itemValue);
		else if (b.Itemtype == eBattleFirmType.ReduceAutoAttackGem)
			b.ItemValue.text = string.Format("- {0} %", itemValue);
		else
			b.ItemValue.text = string.Format("+ {0} %", itemValue);
		// IsMaxLevel is written here and read by battleLevelUpButtonRefresh and
		// initializeResearchBattleUI.
		b.IsMaxLevel = isMaxLevel;
		if (!isMaxLevel)
		{
			b.MaxLevelMask.SetActive(false);
			b.LevelUpCost.text = string.Format("{0:###,#}",App.Lang.Gold(cost, true));
			// The preview shows the gain to the next level. For example, a value of 10 with a next
			// value of 12.5 gives "2.5".
			var nextValue = (nextItemValue - itemValue).ToString("##0.#");
			// Each stat family formats the gain into its own localized template, which replaces
			// the default string.
			if (b.Itemtype == eBattleFirmType.AttackPowerGold || b.Itemtype == eBattleFirmType.AttackPowerGem)
				nextValue = string.Format(App.Lang.Word(200012),(nextItemValue - itemValue).ToString("##"));
			else if (b.Itemtype == eBattleFirmType.CriticalChanceGold || b.Itemtype == eBattleFirmType.CriticalChanceGem)
				nextValue = string.Format(App.Lang.Word(200022),(nextItemValue - itemValue).ToString("##0.##"));
			else if (b.Itemtype == eBattleFirmType.CriticalRatioGold || b.Itemtype == eBattleFirmType.CriticalRatioGem)
				nextValue = string.Format(App.Lang.Word(200032),(nextItemValue - itemValue).ToString("##.##"));
			else if (b.Itemtype == eBattleFirmType.AddGoldGold || b.Itemtype == eBattleFirmType.AddGoldGem)
				nextValue = string.Format(App.Lang.Word(200042),(nextItemValue - itemValue).ToString("##.##"));
			else if (b.Itemtype == eBattleFirmType.ReduceAutoAttackGem)
				nextValue = string.Format(App.Lang.Word(200092),(nextItemValue - itemValue).ToString("##.##"));
			b.LevelUpValue.text = nextValue;
		}
		else
			b.MaxLevelMask.SetActive(true);
	}

	/// <summary>
	/// Returns the price of moving from level lv to the next level. It reads Cost from the gold
	/// table and GemCost from the two gem tables.
	/// </summary>
	private long getBattleLevelUpCost(eBattleFirmType type, int lv)
	{
		GameData gameData = App.GameData;
		long cost = 0;
		if (type == eBattleFirmType.AttackPowerGold || type == eBattleFirmType.CriticalChanceGold ||
			type == eBattleFirmType.CriticalRatioGold || type == eBattleFirmType.AddGoldGold)
		{
			cost = gameData.BattleFactorDic[lv].Cost;
		}
		else if(type == eBattleFirmType.AttackPowerGem || type == eBattleFirmType.CriticalChanceGem||
		type == eBattleFirmType.CriticalRatioGem || type == eBattleFirmType.AddGoldGem)
		{
			cost = gameData.BattleFactorGemDic[lv].GemCost;
		}
		else if(type == eBattleFirmType.ReduceAutoAttackGem)
		{
			cost = gameData.AutoAttackTimeDic[lv].GemCost;
		}
		// A type that matches none of the branches costs 0.
		return cost;
	}
	#endregion

	#region ProductUI

	// 생산강화 레벨업
	private bool levelUpProductFactor(eProductFirmType factor, long cost)
	{
		// As in levelUpBattleFactor, the fallback operation fails, so an unlisted factor ends with
		// its gems returned.
		var operation = new Func<bool>(() => { return false; });
		// refreshExtraObject runs only after a successful level-up and after RefreshStatusValues,
		// so it reads the new GameData values.
		Action refreshExtraObject = new Action(() => { });
		switch (factor)
		{
			case eProductFirmType.MaxZombieInven:
				operation = App.LevelUpMaxZombieInvenCount;
				refreshExtraObject = new Action(() => {
					bind.MaxZombieCountText.text = string.Format("/{0}", App.GameData.MaxZombieInvenCount);
					// The stand-line group appears once capacity reaches 20.
					if(App.GameData.MaxZombieInvenCount >= 20)
						bind.StandLineButton.transform.parent.gameObject.SetActive(true);
				});
				break;
			case eProductFirmType.NewbieReduceProductTime:
				operation = App.LevelUpNewbieReduceProductTime;
				refreshExtraObject = new Action(() =>
				{
					// The slider step is the reciprocal of the production time. A time of 4 gives
					// 0.25 per unit.
					newbieProductSliderTic = 1f / App.GameData.NewbieProductTime;
				});
				break;
			case eProductFirmType.MaxNewbieStack:
				operation = App.LevelUpMaxNewbieStackCount;
				refreshExtraObject = new Action(() => {
					bind.MaxStackText.text = string.Format("/{0})",App.GameData.MaxZombieStackCount);
				});
				break;
			case eProductFirmType.AutoCompositeTime:
				operation = App.LevelUpAutoCompositeTime;
				refreshExtraObject = new Action(() =>
				{
					// A level of 1 after the increase means the feature was just unlocked. Its
					// panel is shown and its timer coroutine is started once, and later levels
					// only change the step.
					if (up.ProductLevelDic[factor] == 1)
					{
						bind.AutoCompositeObj.gameObject.SetActive(true);
						// The coroutine subscription is tied to OnDisposed so it stops with the
						// page.
						var coroutineDisposer = Observable.FromMicroCoroutine(autoCompositeTimeUpdate).Subscribe();
						OnDisposed.SubscribeOnce(coroutineDisposer.Dispose);
					}
					autoCompositeSliderTic = 1f / App.GameData.AutoCompositeTime;
				});
				break;

			case eProductFirmType.AutoProductTime:
				operation = App.LevelUpAutoProductTime;
				refreshExtraObject = new Action(() =>
				{
					// Uses the same first-unlock rule as AutoCompositeTime, applied to the
					// auto-production timer.
					if (up.ProductLevelDic[factor] == 1)
					{
						bind.AutoProductObj.gameObject.SetActive(true);
						var coroutineDisposer = Observable.FromMicroCoroutine(autoProductTimeUpdate).Subscribe();
						OnDisposed.SubscribeOnce(coroutineDisposer.Dispose);
					}
					autoProductSliderTic = 1f / App.GameData.AutoProductTime;
				});
				break;
			case eProductFirmType.DeadlyMachineUpgrade:
				operation = App.LevelUpDeadlyMachineGrade;
				refreshExtraObject = new Action(() =>
				{
					// Turns on the creator upgrade flag and refreshes the selector, then shows its
					// tutorial.
					App.UserProperty.ActiveCreatorUpgrade = true;
					bind.CreateSelector.SetUpgradeIcon();
					bind.CreateSelector.SetShowSelector();
					bind.CreateSelctorTutorial.ShowTutorial();
				});
				break;
			// UpgradeChance needs no extra UI update, so its refresh stays the empty action.
			case eProductFirmType.UpgradeChance:
				operation = App.LevelUpUpgradeChance;
				break;
			case eProductFirmType.Overload:
				// Overload is an activation rather than a level increase. It starts a cooldown,
				// saves, and launches the overload coroutines.
				operation = new Func<bool>(() => {
					// The cooldown ends at the current time plus the configured Overload buff
					// duration.
					up.CoolTimeDic[eCoolTime.Overload] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.Overload];
					App.SetCameraFarClipRestore();
					firmingUIClear();
					up.SaveAllData();
					App.ShowSplash(App.Lang.Word(300077));
					App.Sound.Bgm.Pause(0.4f);
					// Runs 0.5 seconds later, after the 0.4-second music pause, and switches to
					// the non-looping overload track.
					Observable.Timer(TimeSpan.FromSeconds(0.5f)).Do(_ =>
					{
						App.Sound.Bgm.Change("OverClock",songToPlayFadeOutTime:0);
						App.Sound.Bgm.Loop = false;
						SetZombieEnableTouch();
						// The remaining time is set before the coroutines start, since they run
						// from this value.
						up.OverloadRemainTime = App.GameData.WorkTimeOverload;
						var overclockDisposable = Observable.FromMicroCoroutine(executeOverload).Subscribe();
						OnDisposed.SubscribeOnce(overclockDisposable.Dispose);
						var overclockCompositeDisposable = Observable.FromMicroCoroutine(overloadComposite).Subscribe();
						OnDisposed.SubscribeOnce(overclockCompositeDisposable.Dispose);
					}).Subscribe();
					// Returns true at once, so the gems are kept even though the delayed work has
					// not run yet.
					return true;
				});
				break;
		}

		// Every production upgrade is paid in gems.
		if (changeGem(-cost, true))
		{
			if (operation())
			{
				App.GameData.RefreshStatusValues();
				refreshExtraObject();
				productLevelUpButtonRefresh();
				return true;
			}
			else
			{
				changeGem(cost, true);
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	#endregion

	#region Inventiion

	private bool levelUpInvention(eInvention factor, int cost)
	{
		// The operation raises the level only while it is below the length of the invention's
		// value list. With 5 values, level 5 is refused and the gems are returned.
		var operation = new Func<bool> (() =>
		{
			int level = up.InventionLevelDic[factor];
			if (App.GameData.InventionDic[factor].Value.Count == level)
				return false;
			else
			{
				up.InventionLevelDic[factor]++;
				return true;
			}
		});
		Action itemAction = new Action(() =>
		{

		});

		if (changeGem(-cost, true))
		{
			if (operation())
			{
				itemAction();
				App.GameData.RefreshStatusValues();
				inventionListRefresh();
				return true;
			}
			else
			{
				changeGem(cost, true);
				return false;
			}
		}
		else
			return false;
	}

	// 랜덤 발명품
	private bool addRandomInvention()
	{
		int cost = App.GameData.InventionPickGemCost;
		// isInventionAllMax is checked first, so no gems are taken when nothing can be raised.
		if (!isInventionAllMax && changeGem(-cost, true))
		{
			eInvention key = getRandomInvention();
			// Level 0 means the invention is new, so the 520001 message is shown; otherwise the
			// 520002 message is shown.
			if (up.InventionLevelDic[key] == 0)
			{
				App.ShowSplash(string.Format(App.Lang.Word(520001), App.Lang.Word((int)key)));
			}
			else
			{
				App.ShowSplash(string.Format(App.Lang.Word(520002), App.Lang.Word((int)key)));
			}
			
			up.InventionLevelDic[key]++;
			// Records when this invention was last obtained.
			up.InventionDateDic[key] = App.CurrentTime;
			App.GameData.RefreshStatusValues();
			inventionListRefresh();
			return true;
		}
		else
			return false;
	}

	#endregion

	#region 계정레벨업
	/// <summary>
	/// Enqueues one popup per level reached. Each popup runs only when the one before it is closed.
	/// </summary>
	private void changeAccountLevel(int level)
	{
		var LVUPUI = bind.AccountLevelUpUI;
		accountLevelUpQueue.Enqueue(new Action(() =>
		{
			SetZombieDisableTouch();
			bind.AwarenessUI.AccountLevel.text = level.ToString();
			// The base reward comes from AccountDic at the level reached.
			long rewardGold = App.GameData.AccountDic[level].Gold;
			int rewardGem = App.GameData.AccountDic[level].Gem;
			long bonusAddGold = 0;
			int bonusAddGem = 0;

			LVUPUI.Gold.text = string.Format("{0:#,###}", App.Lang.Gold(rewardGold));
			LVUPUI.Gem.text = string.Format("{0:#,###}", rewardGem);
			// 뭉치해제 발명항목 획득시
			if (up.InventionLevelDic[eInvention.AddAccountLvReward] > 0)
			{
				LVUPUI.BonusObject.gameObject.SetActive(true);
				float addPercent = App.GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvReward];
				// The bonus is the base reward times the lobby status percentage, rounded. For
				// example, 1000 gold at 0.2 adds 200.
				bonusAddGold = Mathf.RoundToInt(rewardGold * addPercent);
				bonusAddGem = Mathf.RoundToInt(rewardGem * addPercent);

				LVUPUI.BonusGold.text = string.Format("{0:#,###}", App.Lang.Gold(bonusAddGold));
				LVUPUI.BonusGem.text = string.Format("{0:#,###}", bonusAddGem);
			}
			else
			{
				LVUPUI.BonusObject.gameObject.SetActive(false);
			}

			// 광고 보너스
			var adObj = LVUPUI.PlayADObj;
			// The ad offer is shown only above level 10. Its texts depend on AllowADBanner.
			if (level > 10)
			{
				if (App.UserProperty.AllowADBanner)
				{
					LVUPUI.PlayADTitle.text = App.Lang.Word(400000);
					LVUPUI.PlayADDescript.text = App.Lang.Word(8000090);
				}
				else
				{
					LVUPUI.PlayADTitle.text = App.Lang.Word(400002);
					LVUPUI.PlayADDescript.text = App.Lang.Word(8000092);
				}
				adObj.SetActive(true);
			}
			else
			{
				adObj.SetActive(false);
			}

			// 추가 정보
			var addInfoObj = LVUPUI.AddInfoObject;
			var addInfoTxt = bind.AccountLevelUpUI.AddInfoText;
			// Fills the extra-info panel. Its visibility decides below whether a background click
			// may close the popup.
			stringByAccountLevel(level, addInfoObj, addInfoTxt);

			App.Sound.Fx.Play(eSFXType.UI, "UI_AccountLevelUp");

			// The reward and bonus are credited without saving; the data is saved when the last
			// queued popup closes.
			changeGold(rewardGold + bonusAddGold, false, save:false);
			changeGem(rewardGem + bonusAddGem, false, save:false);

			IDisposable checkObj = null;
			// Plays the popup effect when the window's active state changes during the fade-in.
			// The subscription is disposed once the fade-in emits.
			checkObj = LVUPUI.gameObject.ObserveEveryValueChanged(x => x.activeSelf).DistinctUntilChanged()
			.Subscribe(turnOn =>
			{
				LVUPUI.UIFX.Play();
			});
			App.FadeInWindow(LVUPUI.gameObject).Subscribe(next =>
			{
				checkObj.Dispose();
				Action windowCloseAction = new Action(() =>
				{
					App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
					LVUPUI.gameObject.SetActive(false);
					disposeStageBttns();
					SetZombieEnableTouch();
					LVUPUI.UIFX.Stop();
					// If more level-ups are waiting, the effect is cleared and the next popup
					// opens. The lines below run only after the last one.
					if (accountLevelUpQueue.Count > 0)
					{
						LVUPUI.UIFX.Clear();
						var action = accountLevelUpQueue.Dequeue();
						action();
					}
					else
					{
						funcByAccountLevel();
						App.RequestLevelUpBroadcast();
						up.SaveAllData();
						if(up.Tutorial >200)
						{
							// The rate popup appears only past tutorial step 200 and at levels 11,
							// 20, 30, 40 or 50.
							if (level == 11 || level == 20 || level == 30 || level == 40 || level == 50)
								App.ShowRatePopup();
						}
						// Clearing the flag lets the next changeAccountLevel call open its popup
						// at once.
						isAccountLevelUp = false;
					}
				});
				// Closing by button pops the back-key handler pushed below. Closing by back key
				// calls only windowCloseAction.
				Action closeAndPop = new Action(() =>
				{
					App.BackKeyExecute.Pop();
					windowCloseAction();
				});

				IDisposable adDisposable = LVUPUI.PlayADBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
				{
					Action successAction = new Action(() =>
					{
						up.SaveAllData();
						LVUPUI.PlayADObj.SetActive(false);
						App.ShowSplash(App.Lang.Word(8000091));
						// The ad bonus is half the base reward, without the invention bonus. For
						// example, 1000 gold adds 500.
						long addGold = (long)(rewardGold * 0.5);
						int addGem = (int)(rewardGem * 0.5);
						changeGold(addGold, true);
						changeGem(addGem, true);
						Button back = LVUPUI.BackgroundBttn;
						// After an ad is watched, a background click closes the popup.
						IDisposable closePopup = back.OnClickAsObservable().First().Subscribe(back2 =>
						{
							closeAndPop();
						});
						popupBttnCancelers.Add(closePopup);
					});
					up.SaveAllData();
					App.FBAppEventMgr.LogAppEvent(FBAppEventManager.EventName.AchievedLevel);
					requestRewardAD(eRewardAD.LevelUpBonus, successAction);
				});
				popupBttnCancelers.Add(adDisposable);

				// This handler is pushed once the fade-in finishes. closeAndPop removes it again.
				App.BackKeyExecute.Push(() =>
				{
					windowCloseAction();
				});
				IDisposable closeDisposable = LVUPUI.CloseBttn.OnClickAsObservable().First().Subscribe(back =>
				{
					closeAndPop();
				});
				popupBttnCancelers.Add(closeDisposable);
				// With no info panel and no ad panel shown, a background click closes the popup
				// right away.
				if(!addInfoObj.activeSelf && !adObj.activeSelf)
				{
					Button back = LVUPUI.BackgroundBttn;
					IDisposable closePopup = back.OnClickAsObservable().First().Subscribe(back2 =>
					{
						closeAndPop();
					});
					popupBttnCancelers.Add(closePopup);
				}
			});
		}));
		// Only the first call starts the chain. While a popup is showing, new levels just wait in
		// the queue.
		if (!isAccountLevelUp)
		{
			isAccountLevelUp = true;
			var action = accountLevelUpQueue.Dequeue();
			action();
		}

	}

	#region 레벨에 따른 정보설정
	private void stringByAccountLevel(int level,GameObject addInfoObj, Text addInfoTxt)
	{
		// Above level 10, the text lists only the dispatch limits that grew since the previous
		// level.
		if (level > 10)
		{
			// 10레벨 이후로 이전레벨과 다른 정보만 추출
			int prevLevel = level - 1;
			DispatchDB prev = App.GameData.DispatchDic[prevLevel];
			DispatchDB now = App.GameData.DispatchDic[level];
			bool isFirst = true;
			string ment = string.Empty;
			// Puts a newline before every line except the first.
			Action addSeparator = new Action(() =>
			{
				if (isFirst)
					isFirst = false;
				else
					ment += '\n';
			});
			if (prev.Minutes < now.Minutes)
			{
				addSeparator();
				ment += App.Lang.Word(8000011);
			}
			if (prev.AllowCount < now.AllowCount)
			{
				addSeparator();
				ment += App.Lang.Word(8000012);
			}
			addInfoTxt.text = ment;
			// Visibility is set from the comparison lines alone. The fixed messages below force
			// the panel on.
			if (string.IsNullOrEmpty(ment))
				addInfoObj.SetActive(false);
			else
				addInfoObj.SetActive(true);
			// At level 35, for example, a rise in Minutes plus this message gives two lines joined
			// by a newline.
			if (level == 35)
			{
				addSeparator();
				ment += string.Format(App.Lang.Word(8000007), App.Lang.Word(300070));
				addInfoObj.SetActive(true);
				addInfoTxt.text = ment;
			}
			if (level == 40)
			{
				addSeparator();
				ment += App.Lang.Word(8000005);
				addInfoObj.SetActive(true);
				addInfoTxt.text = ment;
			}
			if (level == 100)
			{
				addSeparator();
				ment += string.Format(App.Lang.Word(8000007), App.Lang.Word(300080));
				addInfoObj.SetActive(true);
				addInfoTxt.text = ment;
			}
		}
		else
		{
			// At level 10 or below, only levels 1, 5, 7 and 10 show a message. Every other level
			// hides the panel.
			if (level == 10)
			{
				addInfoObj.SetActive(true);
				addInfoTxt.text = App.Lang.Word(8000004);
			}
			else if (level == 7)
			{
				addInfoObj.SetActive(true);
				addInfoTxt.text = App.Lang.Word(8000006);
			}
			else if (level == 5)
			{
				addInfoObj.SetActive(true);
				addInfoTxt.text = App.Lang.Word(8000003);
			}
			else if (level == 1)
			{
				addInfoObj.SetActive(true);
				addInfoTxt.text = App.Lang.Word(8000002);
			}
			else
			{
				addInfoObj.SetActive(false);
			}
		}
	}
	#endregion

	// 계정레벨에 따라 기능 열기
	private void funcByAccountLevel()
	{
		// Unlock thresholds by account level: production upgrades at 1, battle upgrades at 5,
		// dispatch at 10 and inventions at 40.
		int curLevel = up.AccountLevel;
		if (curLevel >= 1)
			bind.FirmingProductLock.SetActive(false);
		else
			bind.FirmingProductLock.SetActive(true);
		if (curLevel >= 5)
			bind.FirmingBattleLock.SetActive(false);
		else
			bind.FirmingBattleLock.SetActive(true);
		if (curLevel >= 10)
		{
			// When no dispatch is running, its remaining-time label is hidden.
			if(!up.Dispatch.IsDispatched)
				bind.DispatchRemainTime.gameObject.SetActive(false);
			bind.DispatchButton.gameObject.SetActive(true);
		}
		else
			bind.DispatchButton.gameObject.SetActive(false);

		// 40레벨 이상이면 발명품 개방
		if (curLevel >= 40)
			bind.InventionLock.SetActive(false);
		else
			bind.InventionLock.SetActive(true);

	}
	#endregion
}
