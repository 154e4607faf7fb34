using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
public partial class LobbyPage : App.Page
{
	#region Overload

	/// <summary>
	/// Counts the overload time down. Production reads CommonResources.IsInOverloadProcess, which
	/// lasts while time remains; when it runs out the lobby music returns. Only yields null, as
	/// it also runs as a micro coroutine.
	/// </summary>
	private IEnumerator executeOverload()
	{
		while (up.OverloadRemainTime > TimeSpan.Zero)
		{
			yield return null;
			up.OverloadRemainTime -= TimeSpan.FromSeconds(Time.deltaTime);
		}
		up.OverloadRemainTime = TimeSpan.Zero;

		App.Sound.Bgm.Change("Lobby", songToPlayFadeOutTime: 0);
		App.Sound.Bgm.Loop = true;
	}

	#endregion

	#region Lobby close

	/// <summary>
	/// Before leaving the lobby: its play time is counted and the user data saved, which stamps
	/// the save time. App measures the time away and the next lobby credits it.
	/// </summary>
	private void recordClosedLobby()
	{
		App.AddAchieveValuePlayTime();
		up.SaveAllData();
	}

	#endregion

	#region ZombieUI

	// 좀비 강화 UI 초기화
	private void initializeResearchZombieUI()
	{
		UIFirmingZombieItem template = bind.FirmingZombieUI.Item;
		Transform parent = template.transform.parent;

		// The hold-to-repeat trigger goes on the template's button before copying, so every copy
		// carries its own pointed at its own button.
		UIZombieLevelUPEventTrigger holdTrigger = template.LevelUpBttn.gameObject.AddComponent<UIZombieLevelUPEventTrigger>();
		holdTrigger.LevelUPButton = template.LevelUpBttn;

		// The template is the first row and the copies are made before any row is changed.
		copyRows(template, parent, App.GameData.ZombieDic.Keys.ToList(), (item, zombieID) =>
		{
			item.ID = zombieID;
			adjustIconPosition(item);
			zomFirmLvUpBttnDic.Add(item.LevelUpBttn, item);

			// Costs are read at click time, so each click pays the current price.
			IDisposable levelUpDisposable = item.LevelUpBttn.OnClickAsObservable().Subscribe(_ =>
			{
				int level = up.ZombieLevelDic[item.ID];
				long cost = App.GameData.ZombieDic[item.ID].LevelProperty[level].LevelUpCost;
				levelUpZombieLevel(item.ID, cost);
			});
			OnDisposed.SubscribeOnce(levelUpDisposable.Dispose);

			IDisposable traitDisposable = item.TraitChangeButton.OnClickAsObservable().Subscribe(_ =>
			{
				// The same level / 100 grade, capped at 10, that the refresh shows.
				int gemGrade = Mathf.Min((int)(up.ZombieLevelDic[item.ID] * 0.01), 10);
				changeZombieTrait(item.ID, App.GameData.TraitGemCostDic[gemGrade].GemCost);
			});
			OnDisposed.SubscribeOnce(traitDisposable.Dispose);
		});

		zombieLevelUpButtonRefresh();
		orderFirmingZombieUI();

		// Money gains refresh the buttons only while the zombie panel is visible.
		Action addMoneyDisposable = OnAddMoney.Subscribe(() =>
		{
			if (bind.FirmingZombieUI.gameObject.activeSelf)
				zombieLevelUpButtonRefresh();
		});
		OnDisposed.SubscribeOnce(addMoneyDisposable);
	}

	#endregion

	#region ProductUI

	// 생산강화 UI 초기화
	private void initializeResearchProductUI()
	{
		UIFirmingProductItem[] items = bind.FirmingProductUI.Item;
		for (int i = 0; i < items.Length; i++)
		{
			UIFirmingProductItem item = items[i];
			IDisposable bttnDisposable = item.LevelUpBttn.OnClickAsObservable().Subscribe(_ =>
			{
				levelUpProductFactor(item.Itemtype, getProductLevelUpCost(item.Itemtype));
			});
			OnDisposed.SubscribeOnce(bttnDisposable.Dispose);
		}
		productLevelUpButtonRefresh();

		Action addMoneyDisposable = OnAddMoney.Subscribe(() =>
		{
			if (bind.FirmingProductUI.gameObject.activeSelf)
				productLevelUpButtonRefresh();
		});
		OnDisposed.SubscribeOnce(addMoneyDisposable);
	}

	/// <summary>
	/// ItemValue shows the gem cost of the next level, or MAX. The overload row shows its cooldown
	/// as refreshCoolTimeText does, and can be bought only once the cooldown is over. A button is
	/// on only when it can be bought and the gems cover the cost.
	/// </summary>
	private void productLevelUpButtonRefresh()
	{
		UIFirmingProductItem[] items = bind.FirmingProductUI.Item;
		for (int i = 0; i < items.Length; i++)
		{
			UIFirmingProductItem item = items[i];
			long cost = getProductLevelUpCost(item.Itemtype);
			bool canBuy;
			if (item.Itemtype == eProductFirmType.Overload)
			{
				TimeSpan coolGap = up.CoolTimeDic[eCoolTime.Overload] - App.CurrentTime;
				canBuy = coolGap <= TimeSpan.Zero;
				item.ItemValue.text = canBuy ? App.Lang.Word(300074) : App.Lang.TimeSecToHHMMSS((int)coolGap.TotalSeconds);
			}
			else
			{
				// The last entry of the table is the max level.
				canBuy = up.ProductLevelDic[item.Itemtype] + 1 < App.GameData.ProductFirmDic[item.Itemtype].Count;
				item.ItemValue.text = canBuy ? string.Format("{0:#,##0}", cost) : "MAX";
			}

			if (canBuy && up.Gem.Value >= cost)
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

	/// <summary>
	/// Gems to leave the current level; overload has a single price.
	/// </summary>
	private long getProductLevelUpCost(eProductFirmType type)
	{
		if (type == eProductFirmType.Overload)
			return App.GameData.OverloadGemCost;
		return App.GameData.ProductFirmDic[type][up.ProductLevelDic[type]].GemCost;
	}

	/// <summary>
	/// The free boost fills the auto production time with one full production period, as the
	/// watched ad does.
	/// </summary>
	private void fillProductTime(ref float productTime)
	{
		productTime = App.GameData.AutoProductTime;
	}

	#endregion

	#region Invention

	// 발명품 UI 초기화
	private void initializeInventionUI()
	{
		UIInvention inventionUI = bind.InventionUI;
		UIInventionItem template = inventionUI.Item;
		// The rows and the pick button with its cost are shown and hidden with the scroll view.
		Transform listParent = inventionUI.ScrollView.transform;
		template.transform.SetParent(listParent);
		inventionUI.PickButton.transform.SetParent(listParent);
		inventionUI.PickCost.transform.SetParent(listParent);

		copyRows(template, listParent, App.GameData.InventionDic.Keys.ToList(), (item, type) =>
		{
			item.Type = type;
			inventionLevelUpBttnDic.Add(item.LevelUpBttn, item);

			IDisposable bttnDisposable = item.LevelUpBttn.OnClickAsObservable().Subscribe(_ =>
			{
				levelUpInvention(item.Type, App.GameData.InventionPickGemCost);
			});
			OnDisposed.SubscribeOnce(bttnDisposable.Dispose);
		});

		IDisposable pickDisposable = inventionUI.PickButton.OnClickAsObservable().Subscribe(_ =>
		{
			addRandomInvention();
		});
		OnDisposed.SubscribeOnce(pickDisposable.Dispose);

		inventionListRefresh();

		Action addMoneyDisposable = OnAddMoney.Subscribe(() =>
		{
			if (inventionUI.ScrollView.activeSelf)
				inventionListRefresh();
		});
		OnDisposed.SubscribeOnce(addMoneyDisposable);
	}

	/// <summary>
	/// Rows show only the inventions obtained so far. isInventionAllMax stays true only while
	/// every invention is at its max level (the count of its values). A level-up costs the same
	/// gems as a random pick, shown once by PickCost.
	/// </summary>
	private void inventionListRefresh()
	{
		GameData gameData = App.GameData;
		int cost = gameData.InventionPickGemCost;
		bool allMax = true;
		foreach (KeyValuePair<Button, UIInventionItem> pair in inventionLevelUpBttnDic)
		{
			Button bttn = pair.Key;
			UIInventionItem item = pair.Value;
			int level = up.InventionLevelDic[item.Type];
			List<float> values = gameData.InventionDic[item.Type].Value;
			bool isMax = level >= values.Count;
			if (!isMax)
				allMax = false;

			item.gameObject.SetActive(level > 0);
			if (level == 0)
				continue;

			item.Name.text = App.Lang.Word((int)item.Type);
			item.Level.text = level.ToString();
			// The text id after the name is the value's description.
			item.Value.text = string.Format(App.Lang.Word((int)item.Type + 1), values[level - 1]);
			item.MaxLevelMask.SetActive(isMax);
			bttn.gameObject.SetActive(!isMax);
			if (isMax)
				continue;

			if (up.Gem.Value >= cost)
			{
				bttn.enabled = true;
				bttn.image.color = enableColor;
			}
			else
			{
				bttn.image.color = Color.gray;
				bttn.enabled = false;
			}
		}
		isInventionAllMax = allMax;

		Button pickBttn = bind.InventionUI.PickButton;
		bind.InventionUI.PickCost.text = string.Format("{0:#,##0}", cost);
		if (!isInventionAllMax && up.Gem.Value >= cost)
		{
			pickBttn.enabled = true;
			pickBttn.image.color = enableColor;
		}
		else
		{
			pickBttn.image.color = Color.gray;
			pickBttn.enabled = false;
		}
	}

	/// <summary>
	/// One of the inventions below their max level, each equally likely. Called only while
	/// isInventionAllMax is false, so there is always one.
	/// </summary>
	private eInvention getRandomInvention()
	{
		List<eInvention> candidates = App.GameData.InventionDic
			.Where(x => up.InventionLevelDic[x.Key] < x.Value.Value.Count)
			.Select(x => x.Key).ToList();
		return candidates[UnityEngine.Random.Range(0, candidates.Count)];
	}

	#endregion

	/// <summary>
	/// One row a key: the template is the first, the others are its copies under parent, all made
	/// before any row is changed. Each row is named after its key, then set up.
	/// </summary>
	private void copyRows<T, TKey>(T template, Transform parent, List<TKey> keys, Action<T, TKey> setup) where T : Component
	{
		List<T> rows = new List<T>() { template };
		for (int i = 1; i < keys.Count; i++)
		{
			GameObject row = UnityEngine.Object.Instantiate(template.gameObject);
			row.transform.SetParent(parent);
			row.transform.localScale = Vector3.one;
			rows.Add(row.GetComponent<T>());
		}
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].name = string.Format("Item ({0})", keys[i]);
			setup(rows[i], keys[i]);
		}
	}
}
