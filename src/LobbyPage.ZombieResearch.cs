/*
 * Refreshes, lays out and wires up lobby panels: rows for upgrading each zombie, stage-select
 * lines, the wake-up touch block and the first lobby setup. zombieLevelUpButtonRefresh walks the
 * rows in zomFirmLvUpBttnDic and calls firmingZombieUIRefresh for each visible one. That call sets
 * IsMaxLevel, which the caller then reads to decide whether to check gold. orderFirmingZombieUI
 * stacks the same rows and sizes their scroll content. Both depend on whether a zombie's level is
 * above 100, where a trait panel appears. initializeUIs assigns bind and up, which the other
 * methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public partial class LobbyPage : App.Page {

	private void zombieLevelUpButtonRefresh () {
		// Keys are the rows' level-up buttons and values the row items, so each pass handles one
		// row.
		List<Button> bttnKeys = new List<Button>(zomFirmLvUpBttnDic.Keys);

		for (int i = 0; i < bttnKeys.Count; i++) {
			var bttn = bttnKeys[i];
			var itemInfo = zomFirmLvUpBttnDic[bttn];
			var ID = itemInfo.ID;

			// Rows above MaxGradeZombieID are hidden and skipped, so their level, cost and trait
			// entries are never read.
			if (ID > up.MaxGradeZombieID) {
				itemInfo.gameObject.SetActive(false);
				continue;
			}

			itemInfo.gameObject.SetActive(true);
			// This call comes first because it is where IsMaxLevel is set, and the check below
			// reads it.
			firmingZombieUIRefresh(itemInfo);

			var level = up.ZombieLevelDic[ID];

			if (!itemInfo.IsMaxLevel) {
				// LevelProperty is indexed by level, so this entry's LevelUpCost is the price of
				// going from level to level + 1.
				var gold = App.GameData.ZombieDic[ID].LevelProperty[level].LevelUpCost;
				if (up.Gold.Value >= gold) {
					bttn.enabled = true;
					bttn.image.color = enableColor;
				} else {
					bttn.image.color = Color.gray;
					bttn.enabled = false;
				}
			} //IsMaxLevel

			if (level > 100) {
				itemInfo.TraitObj.gameObject.SetActive(true);
				
				//	1 ~ 10
				int gemGrade = (int)(level * 0.01);
				// Truncation maps levels to grades: 101–199 gives 1, 250 gives 2, 1000 gives 10.
				// The clamp keeps any level above 1099 at grade 10.
				gemGrade = gemGrade > 10 ? 10 : gemGrade;
				var gemCost = App.GameData.TraitGemCostDic[gemGrade].GemCost;
				// The button starts gray and disabled. Enough gems only brighten it. It is enabled
				// only when ZombieTraitLockDic is false, so a locked trait looks active but takes
				// no clicks.
				itemInfo.TraitChangeButton.image.color = Color.gray;
				itemInfo.TraitChangeButton.enabled = false;
				if (up.Gem.Value >= gemCost) {
					itemInfo.TraitChangeButton.image.color = enableColor;
					if (!up.ZombieTraitLockDic[ID]) {
						itemInfo.TraitChangeButton.enabled = true;
					}
					else {
						itemInfo.TraitChangeButton.enabled = false;
					}
				}
			} else {
				itemInfo.TraitObj.gameObject.SetActive(false);
			}
		} // loop bttn keys
	} //zombieLevelUpButtonRefresh

	/// <summary>
	/// Fills one row's icon, name, level and attack labels from App.GameData at the zombie's
	/// current level. It also sets the level-up message and the trait texts.
	/// </summary>
	private void firmingZombieUIRefresh (UIFirmingZombieItem itemInfo) {

		var gameData = App.GameData;
		var ID = itemInfo.ID;
		var elements = App.ZomElements;
		var level = up.ZombieLevelDic[ID];

		itemInfo.Icon.sprite = elements.GetIcon(ID);
		itemInfo.Icon.preserveAspect = true;
		// The "MAX" label depends only on level being exactly 1000, while IsMaxLevel below depends
		// on the table length.
		itemInfo.Level.text = level == 1000 ? "MAX" : level.ToString();
		itemInfo.Name.text = App.Lang.Word(ID);

		var curAtkPower = gameData.ZombieDic[ID].LevelProperty[level].AttackPower;
		var curAtkCount = gameData.ZombieDic[ID].LevelProperty[level].AttackCount;

		itemInfo.CurrentAttPower.text = App.Lang.Unit((long)curAtkPower);
		itemInfo.CurrentAttCount.text = curAtkCount.ToString();

		// An array of length L + 1 covers levels 0 to L, so the last index is the top level. For
		// example, Length 1001 makes 1000 the maximum.
		if (gameData.ZombieDic[ID].LevelProperty.Length == level + 1) {
			//MaxLevel;
			itemInfo.IsMaxLevel = true;
			itemInfo.MaxLevelMask.SetActive(true);
			itemInfo.LevelUpBttn.gameObject.SetActive(false);
		}
		else {
			//LevelUp;
			itemInfo.MaxLevelMask.SetActive(false);
			itemInfo.LevelUpBttn.gameObject.SetActive(true);

			var levelUpCost = gameData.ZombieDic[ID].LevelProperty[level].LevelUpCost;
			itemInfo.LevelUpGold.text = App.Lang.Gold(levelUpCost, true);

			float nextAtkPower = gameData.ZombieDic[ID].LevelProperty[level + 1].AttackPower;
			// The gain is next-level power minus current power, truncated to long for the Unit
			// formatter.
			long diffAtkPower = (long)(nextAtkPower - curAtkPower);

			// Above level 100, every level whose next level is a multiple of 100 shows a
			// different message: levels 199, 299 and so on.
			if (level > 100 && level <= 1000) {
				if ((level + 1) % 100 != 0) {
					itemInfo.LevelUpValue.text = string.Format(App.Lang.Word(100011), App.Lang.Unit(diffAtkPower));
				}
				else {
					itemInfo.LevelUpValue.text = string.Format(App.Lang.Word(100014),
						App.Lang.Unit(diffAtkPower));
				}
			}
			else {
				int nextAtkCount = gameData.ZombieDic[ID].LevelProperty[level + 1].AttackCount;
				// Level 100 has its own message. Below it, equal attack counts show only the power
				// gain (100011), and a higher count adds the count gain (100012). A lower next
				// count leaves the text unchanged.
				if (level == 100) {
					itemInfo.LevelUpValue.text = string.Format(App.Lang.Word(100013),
						App.Lang.Unit(diffAtkPower));
				}
				else {
					if (nextAtkCount == curAtkCount) {
						itemInfo.LevelUpValue.text = string.Format(App.Lang.Word(100011), App.Lang.Unit(diffAtkPower));
					}
					else if (nextAtkCount > curAtkCount) {
						int diffAtkCount = nextAtkCount - curAtkCount;
						itemInfo.LevelUpValue.text = string.Format(App.Lang.Word(100012),
							App.Lang.Unit(diffAtkPower), diffAtkCount);
					}
				}
			}
		}

		if (level > 100) {
			var traitData = up.ZombieTraitDic[ID];
			int traitType = (int)traitData;
			itemInfo.TraitName.text = App.Lang.Word(traitType);

			// Uses the same truncate-and-clamp as the gem grade in zombieLevelUpButtonRefresh, so
			// the cost shown matches the cost that enables the button.
			int gemIndex = (int)(level * 0.01);
			gemIndex = (gemIndex > 10) ? 10 : gemIndex;
			float factoryValue = App.GameData.TraitDic[traitData].LevelFactor[gemIndex];
			// The trait's word ID gives its name, and the ID one higher is a format string filled
			// with the factor for this grade.
			itemInfo.TraitDiscript.text = string.Format(App.Lang.Word(traitType+1), factoryValue);
			itemInfo.TraitLevelUpGem.text = gameData.TraitGemCostDic[gemIndex].GemCost.ToString();
		}
	} //firmingZombieUIRefresh

	/// <summary>
	/// Places every row, hidden ones too, down a column that starts at the template item's
	/// position. Each row takes one spaced height, plus the trait panel's height when its level is
	/// above 100.
	/// </summary>
	private void orderFirmingZombieUI () {
		var item = bind.FirmingZombieUI.Item.gameObject;
		var itemRecTr = item.GetComponent<RectTransform>();
		var itemTraitRecTr = bind.FirmingZombieUI.Item.TraitObj.GetComponent<RectTransform>();
		var content = item.transform.parent.GetComponent<RectTransform>();

		Vector3 position = itemRecTr.anchoredPosition3D;
		// The factor 1.125 leaves a gap of one eighth of a row. An item 100 high is spaced 112.5
		// apart.
		float height = itemRecTr.rect.height * 1.125f;
		float lastHeight = 0;
		float totalSize = 0;
		Vector3 newPos = position;

		List<Button> bttnKeys = new List<Button>(zomFirmLvUpBttnDic.Keys);
		for (int i = 0; i < bttnKeys.Count; i++) {
			var bttn = bttnKeys[i];
			var itemInfo = zomFirmLvUpBttnDic[bttn];
			var ID = itemInfo.ID;
			var level = up.ZombieLevelDic[ID];

			// totalSize holds the previous row's size, so the first row stays at the template's y.
			// With a 50-high trait panel, a row after a level-150 row drops 162.5.
			newPos.y -= totalSize;

			if (ID <= up.MaxGradeZombieID) {
				// Only rows that zombieLevelUpButtonRefresh leaves visible update this, so the
				// content ends at the last shown row.
				lastHeight = newPos.y;
			}

			if (level > 100) {
				itemInfo.TraitObj.gameObject.SetActive(true);
				totalSize = height + itemTraitRecTr.rect.height;
			} else {
				itemInfo.TraitObj.gameObject.SetActive(false);
				totalSize = height;
			}

			var recTr = itemInfo.gameObject.GetComponent<RectTransform>();
			// The row takes the computed position; the next row is placed below it.
			recTr.anchoredPosition3D = newPos;
		}

		// The content's bottom is set half a spacing plus one trait-panel height below the last
		// visible row.
		content.offsetMin = new Vector2(content.offsetMin.x, lastHeight - (height *0.5f + itemTraitRecTr.rect.height));
	} // orderFirmingZombieUI ()

	void adjustIconPosition (UIFirmingZombieItem itemInfo) {
		var ID = itemInfo.ID;
		var iconRecTr = itemInfo.Icon.rectTransform;
		// The offset is added to the current position, so each call shifts the icon again.
		iconRecTr.localPosition += GetAdjustZombieIconPosition(ID);
	}

	/// <summary>
	/// Returns a fixed icon offset for each listed zombie ID. IDs with no entry, such as 137, 143
	/// or 144, get Vector3.zero.
	/// </summary>
	public static Vector3 GetAdjustZombieIconPosition(int zomID) {
		if (zomID == 101) {
			return new Vector3(-1.2f, -1.6f, 0);
		}

		if (zomID == 102) {
			return new Vector3(-1.8f, -1.8f, 0);
		}

		if (zomID == 103) {
			return new Vector3(-1.8f, -2.4f, 0);
		}

		if (zomID == 104) {
			return new Vector3(-1.9f, -2.2f, 0);
		}

		if (zomID == 105) {
			return new Vector3(-1.1f, -2.0f, 0);
		}

		if (zomID == 106) {
			return new Vector3(-2.5f, -0.1f, 0);
		}

		if (zomID == 107) {
			return new Vector3(-1.6f, -1.8f, 0);
		}

		if (zomID == 108) {
			return new Vector3(-0.7f, 0.5f, 0);
		}

		if (zomID == 109) {
			return new Vector3(-2.0f, -1.1f, 0);
		}

		if (zomID == 110) {
			return new Vector3(-1.6f, -0.5f, 0);
		}

		if (zomID == 111) {
			return new Vector3(-1.7f, -0.4f, 0);
		}

		if (zomID == 112) {
			return new Vector3(-1.7f, -0.7f, 0);
		}

		if (zomID == 113) {
			return new Vector3(-2.8f, 0.1f, 0);
		}

		if (zomID == 114) {
			return new Vector3(-1.7f, -1.5f, 0);
		}

		if (zomID == 115) {
			return new Vector3(-2.1f, -0.2f, 0);
		}

		if (zomID == 116) {
			return new Vector3(-2.0f, 0.2f, 0);
		}

		if (zomID == 117) {
			return new Vector3(-1.1f, -0.5f, 0);
		}

		if (zomID == 118) {
			return new Vector3(-0.7f, 0.9f, 0);
		}

		if (zomID == 119) {
			return new Vector3(-1.7f, -0.2f, 0);
		}

		if (zomID == 120) {
			return new Vector3(-1.5f, -0.2f, 0);
		}

		if (zomID == 121) {
			return new Vector3(-1.2f, -0.1f, 0);
		}

		if (zomID == 122) {
			return new Vector3(-2.3f, 0f, 0);
		}
		if (zomID == 123) {
			return new Vector3(-1.4f, -2.0f, 0);
		}
		if (zomID == 124) {
			return new Vector3(-1.4f, -1.4f, 0);
		}
		if (zomID == 125) {
			return new Vector3(-1.1f, -1.1f, 0);
		}
		if (zomID == 126) {
			return new Vector3(-0.8f, 1.1f, 0);
		}
		if (zomID == 127) {
			return new Vector3(-2f, 0f, 0);
		}
		if (zomID == 128) {
			return new Vector3(-2.3f, -0.3f, 0);
		}
		if (zomID == 129) {
			return new Vector3(-1.4f, -0.6f, 0);
		}
		if (zomID == 130) {
			return new Vector3(-0.6f, 0.3f, 0);
		}
		if (zomID == 131) {
			return new Vector3(-2f, 0.8f, 0);
		}
		if (zomID == 132) {
			return new Vector3(-1.7f, 0f, 0);
		}
		if (zomID == 133) {
			return new Vector3(-1.4f, -0.6f, 0);
		}
		if (zomID == 134) {
			return new Vector3(-1.4f, -1.1f, 0);
		}
		if (zomID == 135) {
			return new Vector3(-0.5f, 0f, 0);
		}
		if (zomID == 136) {
			return new Vector3(0f, 1.1f, 0);
		}
		if (zomID == 138) {
			return new Vector3(0f, 0.6f, 0);
		}
		if (zomID == 139) {
			return new Vector3(0.3f, 0.6f, 0);
		}
		if (zomID == 140) {
			return new Vector3(0f, 0.6f, 0);
		}
		if (zomID == 141) {
			return new Vector3(0f, 1.1f, 0);
		}
		if (zomID == 142) {
			return new Vector3(0f, 0.6f, 0);
		}
		if (zomID == 145) {
			return new Vector3(0f, 0.8f, 0);
		}
		if (zomID == 146) {
			return new Vector3(0f, 0.8f, 0);
		}
		if (zomID == 147) {
			return new Vector3(0f, 0.3f, 0);
		}
		if (zomID == 148) {
			return new Vector3(0f, 0.3f, 0);
		}
		if (zomID == 149) {
			return new Vector3(0f, 0.3f, 0);
		}
		if (zomID == 150) {
			return new Vector3(0f, 0.3f, 0);
		}
		return Vector3.zero;
	}

	private void initializeSelectBattleStage () {
		var baseLine = bind.StageSelectUI.RefLine;
		var RectTr = baseLine.transform.parent.GetComponent<RectTransform>();
		var parent = baseLine.transform.parent;
		var rectlTr = baseLine.GetComponent<RectTransform>();
		var position = rectlTr.anchoredPosition3D;
		var gradient = bind.StageSelectUI.OverlayColor;
		// The gradient is sampled at count / MaxNormalStage. In a float division, stage 1 of 1000
		// samples 0.001.
		var tern = 1f/ App.Instance.GameData.MaxNormalStage;

		int maxStage = this.App.UserProperty.MaxClearedStage;
		// This is integer ceiling division, one title line for each 50 stages or part of one, up to
		// the stage after the last cleared. For example, 120 gives 3 lines and 0 gives one.
		int titleCount = (maxStage + 1 + 50 - 1) / 50;
		int count = 1;

		for (int i = 0; i < titleCount; i++) {
			StageSelectorLine thisLine = null;

			if (i > 0) {
				var newLine = UnityEngine.Object.Instantiate(baseLine.gameObject);
				newLine.name = string.Format("Line ({0})", i + 2);
				newLine.transform.SetParent(parent);
				newLine.transform.localScale = Vector3.one;
				thisLine = newLine.GetComponent<StageSelectorLine>();
			}
			else {
				// The first line reuses the scene's RefLine and adds four clones of its first
				// item. Lines cloned later copy it with these items.
				var baseItem = baseLine.Items[0];
				thisLine = baseLine;
				Transform itemParent = baseItem.transform.parent;

				for (int j = 1; j < 5; j++) {
					var item = UnityEngine.Object.Instantiate(baseItem.gameObject);
					item.name = string.Format("Item ({0})", j + 1);
					item.transform.SetParent(itemParent);
					item.transform.localScale = Vector3.one;
					StageSelectorItem info = item.GetComponent<StageSelectorItem>();
					baseLine.Items.Add(info);
				}
			}

			// For example, i = 2 gives 150 and the word ID 10000150. From the 18th line on, the
			// value stays at 900.
			int titleID = Mathf.Min(900, (i + 1) * 50) + 10000000;
			thisLine.SetTitle.text = App.Lang.Word(titleID);

			Action applyWord = () => {
				thisLine.SetTitle.text = App.Lang.Word(titleID);
			};

			// Re-applies the title when the language changes. OnDisposed ends the subscription
			// with the page.
			var langChangeAct = App.OnChangeLang.Subscribe(lang=> {
				applyWord();
			});

			OnDisposed.SubscribeOnce(langChangeAct);

			for (int j = 0; j < thisLine.Items.Count; j++) {
				var item = thisLine.Items[j];

				var bttn = item.SelectButton;
				
				var stageID = count;
				stageBttnDic.Add(bttn, stageID);
				stageBttnLockIconDic.Add(bttn, item.LockIcon);
				item.StageText.text = count.ToString();
				bttn.image.color = gradient.Evaluate(tern * count);
				// Each button advances count by 10, so one line of five buttons numbers stages 1,
				// 11, 21, 31, 41, and the next line starts at 51.
				count += 10;
			}
		}
		var rectPos = RectTr.localPosition;
		// Once built, the panel is moved up 2000 and hidden.
		rectPos.y = 2000;
		RectTr.localPosition = rectPos;
		bind.StageSelectUI.gameObject.SetActive(false);
	}

	public Scene_Lobby Bind => bind;

	public override void OnApplicationFocusOut () {
	}

	public override void OnApplicationWakeUp () {

		// While the time error code is Unknown, touches and the blocker stay on until it changes
		// to a known value. The early return also skips the newbie-stack update.
		if (App.TimeErrorCode == eErrorTime.Unknown) {
			SetZombieDisableTouch();
			this.App.Blocker.SetActive(true);

			var act = App.Instance.ObserveEveryValueChanged(x=>x.TimeErrorCode)
				.DistinctUntilChanged()
				.Where(e => e != eErrorTime.Unknown)
				.Subscribe(_ => {
					SetZombieEnableTouch();
					this.App.Blocker.SetActive(false);
				});

			OnDisposed.SubscribeOnce(act.Dispose);
			return;
		}

		// Sets the last interstitial time three minutes before now.
		App.Instance.LastSeenInterstitialADTime = App.Instance.CurrentTime - TimeSpan.FromMinutes(3);

		if (!Application.isEditor) {
			// Outside the editor, the time since the last save is added to the newbie stack and
			// shown.
			var subtractTime = App.CurrentTime - App.UserProperty.LastSavedTime;
			App.UserProperty.AddNewbieStack(subtractTime);
			bind.CurrentStackText.text = string.Format("{0}", up.NewbieStackCount);
		}
	}

	private void initializeUIs () {
		Time.timeScale = 1f;
		// bind and up are assigned before anything else because every later step reads them.
		bind = mainAsset.Bind;
		up = this.App.UserProperty;
		bind.UICanvas.worldCamera = App.MainCamera;

		App.SetUIRatio();

		if (PhoneInfo.ScreenType ==  eScreenType.Wide3_4) {
			var blockSc = bind.LobbyFloor.localScale;
			// On Wide3_4 screens the lobby floor is widened by 16 percent.
			blockSc.x *= 1.16f;
			bind.LobbyFloor.localScale = blockSc;
		}

		this.App.Blocker.SetActive(true);

		App.ADs.Initialize();
		bindMainGUI();

		// Once lobbyLoading finishes, the lobby music starts and App.OnLobbyPageStarted runs.
		var lobbyLoadSub = Observable.FromCoroutine(lobbyLoading)
			.Subscribe(_ => {
				App.Sound.Bgm.Change("Lobby", 0);
				App.OnLobbyPageStarted();
			});

		OnDisposed.SubscribeOnce(lobbyLoadSub.Dispose);

		// Each call adds another handler. screenSetup runs only when Tutorial is above zero.
		App.LoadingCurtain.OnLoadFXComplete += () => {
			if (App.UserProperty.Tutorial > 0) {
				var screenInitSub = Observable.FromMicroCoroutine(screenSetup)
					.Subscribe();

				OnDisposed.SubscribeOnce(screenInitSub.Dispose);
			}

			if (UIQuest.HasActiveQuest()) {
				bind.QuestUI.CheckQuestComplete();
			}
		};
	}

	/// <summary>
	/// Waits one frame if the cross-promotion is loaded, and then for as long as it is showing.
	/// Next it starts the banner when it is allowed, not yet initialized and the network is up.
	/// </summary>
	IEnumerator screenSetup () {

		if (App.IsLoadedCrossPromotion_MoreGame) {
			yield return null;
		}

		while (App.IsShowingCrossPromotion) {
			yield return null;
		}

		if (up.AllowADBanner && !this.App.ADs.IsBannerInitialized && PhoneInfo.IsEnableNetwork) {
			var bannerInitSub = Observable.FromMicroCoroutine(App.ADs.InitializeBannerAd)
				.Subscribe(_ => {
					// The banner is shown only if it finished loading.
					bool active = App.ADs.IsBannerLoaded;
					if (active) {
						App.ADs.Banner.Show();
					}
				});

			OnDisposed.SubscribeOnce(bannerInitSub.Dispose);
		}
	}

} //End of class
