/*
 * Builds the lobby page in two parts: a loading coroutine and a method that wires the lobby's
 * buttons. lobbyLoading runs its setup in stages, advancing the loading curtain between them. It
 * fills in the user's counters, restores timed state such as dispatch, overload, buffs and auto
 * production, and subscribes to app-wide events. bindMainGUI attaches click handlers, plus key
 * shortcuts that exist only in the editor. Most long-running coroutines and subscriptions are
 * registered on OnDisposed, so they stop when the page is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public partial class LobbyPage : App.Page
{
    #region FIELD
    /// <summary>
    /// Static, so the value is shared by every LobbyPage instance and survives page reloads. It
    /// starts as true. While it is true, the invention button shows the max notice instead of
    /// opening the invention UI.
    /// </summary>
    static bool isInventionAllMax = true;

    /// <summary>
    /// Static like isInventionAllMax, so queued actions are not tied to a single page instance.
    /// </summary>
    static Queue<Action> accountLevelUpQueue = new Queue<Action>();
    /// <summary>
    /// Assigned in bindMainGUI to a lambda that hides the sub-research buttons and then pops the
    /// back-key stack.
    /// </summary>
    Action backButton;
    /// <summary>
    /// Holds the GPGS content position with its y forced to 100. x and z are kept from the
    /// content's own position.
    /// </summary>
    Vector3 gpgsViewportOffset;
    #endregion

    #region METHOD
    /// <summary>
    /// Staged coroutine. Each yield return null waits one frame so the curtain's new Process value
    /// can be drawn before the next heavy step. Its steps in order: curtain 0.1, banner, scroll
    /// setup, panel init at 0.2/0.3/0.6, zombies, counters at 0.8, timed state and subscriptions,
    /// quests, then 1.
    /// </summary>
    IEnumerator lobbyLoading()
    {
        // Raised for the whole load. The matching decrement is the coroutine's last statement.
        ++App.RequestWaitBackkey;

        App.LoadingCurtain.Process = 0.1f;
        yield return null;

        App.TopBannerControl(bind.UICanvas, bind.TopBannerGuide);
        yield return null;

        // The fence is computed from the same scroll flag that the next branch reads.
        CommonResources.CalcLobbyFence(App.GameData.IsAllowLobbyScroll);

        if (App.GameData.IsAllowLobbyScroll)
        {
            App.VerticalScroller.IsAllowed = true;
            
            bind.VerScrollGuide.gameObject.SetActive(true);
            bind.LobbyFloor.localPosition = App.GameData.ExtendLobbyFloorPosition;
            bind.LobbyFloorRenderer.sprite = App.UIElements.ExtendLobbySprite;
            Transform t = App.MainCamera.transform;
            // Reparenting under the main camera makes the overload effect follow the camera. It is
            // then no longer a child of the page, so destroying the page would not remove it; the
            // disposal hook destroys it explicitly.
            bind.OverloadFXPos.SetParent(t);
            OnDisposed.SubscribeOnce(() 
                => UnityEngine.Object.Destroy(bind.OverloadFXPos.gameObject));
        }

        bind.RewardNoticeIcon.SetActive(false);

        // The panels switched on here are initialized while active and hidden again once the
        // counters are filled in. The two existing remarks record that initializing them inactive
        // raises errors.
        initializeSelectBattleStage();
        bind.SubResearchButtonParent.SetActive(true);    //세팅 강화버튼을 활성화 시켜 초기화해야지만 에러가 안난다.
        bind.DispatchUI.gameObject.SetActive(true);//출격UI도 마찬가지로 활성화시켜 초기화해야지만 에러가 안난다.
        bind.RewardsParent.SetActive(true);
        bind.ReportUI.gameObject.SetActive(true);
        bind.OptionUI.gameObject.SetActive(true);
        bind.ShowdownWindow.gameObject.SetActive(true);
        bind.CandyShopUI.gameObject.SetActive(true);
        bind.CreateSelector.gameObject.SetActive(false);
        bind.CreateSelctorTutorial.gameObject.SetActive(false);

        App.LoadingCurtain.Process = 0.2f;
        yield return null;

        initializeResearchZombieUI();

        App.LoadingCurtain.Process = 0.3f;
        yield return null;

        initializeResearchBattleUI();
        initializeResearchProductUI();
        initializeInventionUI();
        initializeCandyShopGoods(false);

        App.LoadingCurtain.Process = 0.6f;
        yield return null;

        bind.ShowdownButton.ShowdownButtonInitialize();
        bind.ShowdownWindow.InitShowdownItems();

        // Waits for the whole nested coroutine to finish before the counters below are written.
        yield return createUserZombies();

        App.LoadingCurtain.Process = 0.8f;
        yield return null;

        bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();
        bind.MaxZombieCountText.text = $"/{App.GameData.MaxZombieInvenCount}";
        // The stack counter is split across two texts. For example, NewbieStackCount 3 and
        // MaxZombieStackCount 10 render as "(3" and "/10)", which read together as "(3/10)".
        bind.CurrentStackText.text = $"({up.NewbieStackCount}";
        bind.MaxStackText.text = $"/{App.GameData.MaxZombieStackCount})";
        bind.GoldText.text = App.Lang.Gold(up.Gold.Value, false);
        // Formats with group separators. Under a culture that groups with commas, 12345 shows as
        // 12,345.
        bind.GemText.text = $"{up.Gem.Value:#,##0}";
        bind.AwarenessUI.AccountLevel.text = $"{up.AccountLevel}";

        firmingUIClear();
        bind.AutoCompositeMsg.gameObject.SetActive(false);
        bind.AutoProductMsg.gameObject.SetActive(false);
        bind.OptionUI.gameObject.SetActive(false);
        bind.AccountLevelUpUI.gameObject.SetActive(false);
        // Hides the panels that were activated earlier only so their initialization could run.
        bind.SubResearchButtonParent.SetActive(false);
        bind.DispatchCompleteUI.gameObject.SetActive(false);
        bind.DispatchUI.gameObject.SetActive(false);
        bind.RewardsParent.SetActive(false);
        bind.ReportUI.gameObject.SetActive(false);
        bind.ShowdownWindow.gameObject.SetActive(false);
        bind.CandyShopUI.gameObject.SetActive(false);
        bind.CreateSelector.Initialize();
        bind.CreateSelctorTutorial.ShowTutorial();

        CommonResources.Initialize();

        funcByAccountLevel();

        // A dispatch whose scheduled finish time is already past is finished at once. Otherwise
        // the zombies still flagged as dispatched are collected and the countdown coroutine
        // resumes.
        if (up.Dispatch.IsDispatched)
        {
            if (up.Dispatch.ScheduledFinishTime <= App.CurrentTime)
            {
                finishDispatch();
            }
            else
            {
                List<Zombie> currentZombies = App.GetCurrentZombies();
                foreach (Zombie z in currentZombies)
                {
                    if (z.LobbyData.IsDispatched)
                    {
                        dispatchZombies.Add(z);
                    }
                }
                var dispatchTimeCountCancel = Observable.FromCoroutine(dispatchTimeCount).Subscribe();

                OnDisposed.SubscribeOnce(dispatchTimeCountCancel.Dispose);
            }
        }

        // A positive remaining overload time restarts both the frame-based overload coroutine and
        // the micro-coroutine for overload compositing.
        if (up.OverloadRemainTime > TimeSpan.Zero)
        {
            var executeOverloadCancel = Observable.FromCoroutine(executeOverload).Subscribe();
            OnDisposed.SubscribeOnce(executeOverloadCancel.Dispose);

            var overloadCompCancel = Observable.FromMicroCoroutine(overloadComposite).Subscribe();
            OnDisposed.SubscribeOnce(overloadCompCancel.Dispose);
        }


        // Each buff cooldown entry stores the buff's end time. A buff is active while that time is
        // still ahead of App.CurrentTime; when it is, the shared flag is set and the icon is
        // shown.
        if (up.CoolTimeDic[eCoolTime.ADGoldBuff] > App.CurrentTime)
        {
            CommonResources.IsUnderBuffGold = true;
            bind.BuffIconGold.gameObject.SetActive(true);
        }
        else
        {
            bind.BuffIconGold.gameObject.SetActive(false);
        }

        if (up.CoolTimeDic[eCoolTime.ADAttBuff] > App.CurrentTime)
        {
            CommonResources.IsUnderBuffAttack = true;
            bind.BuffIconAttack.gameObject.SetActive(true);
        }
        else
        {
            bind.BuffIconAttack.gameObject.SetActive(false);
        }

        if (up.CoolTimeDic[eCoolTime.ADSpeedBuff] > App.CurrentTime)
        {
            CommonResources.IsUnderBuffSpeed = true;
            bind.BuffIconSpeed.gameObject.SetActive(true);
        }
        else
        {
            bind.BuffIconSpeed.gameObject.SetActive(false);
        }

        // RGB components given on a 0–255 scale and divided by 255, because Unity's Color expects
        // channels between 0 and 1.
        Color goldColor = new Color(246f / 255f, 237f / 255f, 79f / 255f, 1f);
        var zomCompCancel = App.OnZombieComposite.Subscribe(compInfo =>
        {
            // Lifts the popup position 0.65 units above the composite spot before the cost message
            // is shown there.
            compInfo.Pos.y += 0.65f;
            long pay = App.GameData.ZombieDic[compInfo.ZomID].CompositeCost;
            // The discount status is applied as a multiplier, and the cast to long truncates. For
            // example, cost 1000 with factor 0.8 charges 800, while a product of 999.9 charges
            // 999.
            pay = (long)(pay * App.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
            changeGold(-pay, false, true);
            bind.CurrentZomCountText.text = up.ZombieList.Count.ToString();
            
            // The gold popup appears only when the back-key stack is empty.
            if (App.BackKeyExecute.Count == 0)
            {
                App.ShowPopMsg("-" + App.Lang.Gold(pay, true), 8, goldColor, compInfo.Pos, UIPopupMsgElement.eMoveType.Stop, 0.3f, 1f);
            }   
            
            bind.QuestUI.CheckQuestComplete();
        });
        OnDisposed.SubscribeOnce(zomCompCancel);

        var newZomCompCancel = App.OnNewZombieArrived.Subscribe(zomID =>
        {
            // The battle button stays disabled until the delayed handler below re-enables it.
            bind.ToBattleButton.enabled = false;
            GameObject waitObj = new GameObject("Wait For New Zombie Sound End");
            waitObj.transform.SetParent(bind.transform);
            // The handler first runs on the first Update tick after 0.66 seconds. It then destroys
            // the wait object, and the object's update stream ends with it.
            waitObj.UpdateAsObservable().DelaySubscription(TimeSpan.FromSeconds(0.66f)).Subscribe(_ =>
            {
                int reward = App.GameData.ZombieDic[zomID].FirstCompositeReward;
                // The gem reward is wrapped in an action and passed to the arrival UI along with
                // the reward amount, so the arrival UI decides when changeGem runs.
                Action gainReward = () => changeGem(reward, false, false);
                bind.NewZombieArriveUI.NewZombieArrived(reward, gainReward);
                bind.ToBattleButton.enabled = true;

                // Opens the rate popup only when the arrived zombie's ID equals 106.
                if (zomID == 106)
                    App.ShowRatePopup();

                UnityEngine.Object.Destroy(waitObj);
            });
        });
        OnDisposed.SubscribeOnce(newZomCompCancel);
        
        // Basic production always runs. The two automatic timers below start only when their level
        // is above zero; otherwise their objects are hidden.
        var basicProduct = Observable.FromMicroCoroutine(productTimeUpdate).Subscribe();
        OnDisposed.SubscribeOnce(basicProduct.Dispose);
        
        if (up.ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
        {
            bind.AutoProductObj.SetActive(true);
            
            var autoProductCancel = Observable.FromMicroCoroutine(autoProductTimeUpdate).Subscribe();

            OnDisposed.SubscribeOnce(autoProductCancel.Dispose);
        }
        else
        {
            bind.AutoProductObj.gameObject.SetActive(false);
        }

        if (up.ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
        {
            bind.AutoCompositeObj.gameObject.SetActive(true);

            var autoCompositeCancel = Observable.FromMicroCoroutine(autoCompositeTimeUpdate).Subscribe();

            OnDisposed.SubscribeOnce(autoCompositeCancel.Dispose);
        }
        else
        {
            bind.AutoCompositeObj.gameObject.SetActive(false);
        }

        var textRefreshCancel = Observable.FromCoroutine(refreshCoolTimeText).Subscribe();

        OnDisposed.SubscribeOnce(textRefreshCancel.Dispose);

        var showdownRefreshCancel = Observable.FromCoroutine(refreshShowdownCoolTimeText).Subscribe();

        OnDisposed.SubscribeOnce(showdownRefreshCancel.Dispose);

        // duration is added to DateTime end times and to App.PlayDuration. For example, a 30 s ad
        // pushes every active buff's end 30 s later.
        var adTimeCheck = OnFinishAD.Subscribe(duration =>
        {
            // 버프가 종료되는 시각에 오버로드가 발동될 확률이 있어서
            // 무료 부스터에 의한 버프는 광고 끝나고 다시 시간을 넣어줘야 한다.
            if (CommonResources.IsUnderBuffGold)
            {
                up.CoolTimeDic[eCoolTime.ADGoldBuff] += duration;
            }

            if (CommonResources.IsUnderBuffAttack)
            {
                up.CoolTimeDic[eCoolTime.ADAttBuff] += duration;
            }

            if (CommonResources.IsUnderBuffSpeed)
            {
                up.CoolTimeDic[eCoolTime.ADSpeedBuff] += duration;
            }

            App.PlayDuration += duration;
        });
        OnDisposed.SubscribeOnce(adTimeCheck);

        bind.LibraryMonsterUI.RewardNoticeIcon = bind.NoticeRewardLibMon;
        bind.LibraryZombieUI.RewardNoticeIcon = bind.NoticeRewardLibZom;

        checkRewardNotice();

        // Both the normal and the boss tab re-check for remaining monster library rewards after a
        // reward is taken.
        var nc = bind.LibraryMonsterUI.NormalTab.OnGetReward.Subscribe(
            () => bind.LibraryMonsterUI.IsExistLibMonReward());

        var bc = bind.LibraryMonsterUI.BossTab.OnGetReward.Subscribe(
            () => bind.LibraryMonsterUI.IsExistLibMonReward());

        OnDisposed.SubscribeOnce(nc);
        OnDisposed.SubscribeOnce(bc);

        // Called with zero experience, so no experience is gained here. changeAccountLevel is
        // passed as the callback argument.
        App.AddExp(0, changeAccountLevel);

        if (App.UserProperty.Tutorial < 200)
        {
            App.Tutorial.RunTutorial();
        }

        bind.StandLineButton.transform.parent.gameObject.SetActive(App.GameData.MaxZombieInvenCount >= 20);

        bind.QuestUI.Initialize(this, bind.QuestButton.gameObject);
        // When quests apply, the quest UI is activated for one frame and then hidden by the
        // following statement, which runs in both branches. Otherwise the quest button is hidden.
        if (App.UserProperty.Tutorial >= 110 && UIQuest.IsRemainQuest())
        {
            bind.QuestUI.gameObject.SetActive(true);
            yield return null;
        }
        else
        {
            bind.QuestButton.gameObject.SetActive(false);
        }
        bind.QuestUI.gameObject.SetActive(false);

        App.Blocker.SetActive(false);
        yield return null;

        App.LoadingCurtain.Process = 1f;
        yield return null;

        --App.RequestWaitBackkey;
    }

    /// <summary>
    /// Subscribes every lobby button. Each handler uses First().Repeat(), which resubscribes after
    /// each click, so the handler runs on every click. Editor-only key handlers are added first and
    /// are the only subscriptions here registered on OnDisposed.
    /// </summary>
    void bindMainGUI()
    {
        if (Application.isEditor)
        {
            var cheatExpCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.L)).First().Repeat().Subscribe(_ =>
            {
                // Adds exactly the EXP value stored for the current account level, with
                // changeAccountLevel as the callback.
                App.AddExp(App.GameData.AccountDic[up.AccountLevel].EXP, changeAccountLevel);
            });
            OnDisposed.SubscribeOnce(cheatExpCancel.Dispose);

            // GetKey is true every frame while the key is held, so holding 1 adds 50,000,000 gold
            // per frame. The other keys use GetKeyUp and fire once per release.
            var cheatGoldCancel = Observable.EveryUpdate().Where(_ => Input.GetKey(KeyCode.Alpha1)).First().Repeat().Subscribe(_ =>
            {
                changeGold(50000000);
            });
            OnDisposed.SubscribeOnce(cheatGoldCancel.Dispose);

            var cheatGemCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.Alpha2)).First().Repeat().Subscribe(_ =>
            {
                changeGem(10000);
            });
            OnDisposed.SubscribeOnce(cheatGemCancel.Dispose);

            var cheatSplashCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.A)).First().Repeat().Subscribe(_ =>
            {
                App.ShowSplash("Splash 버그 테스트");
            });
            OnDisposed.SubscribeOnce(cheatSplashCancel.Dispose);

            var cheatShowdownResetCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.S)).First().Repeat().Subscribe(_ =>
            {
                App.ShowSplash("쇼다운 기록 리셋\n모든 쇼다운 가능");
                // Moves the showdown close time to now plus the open duration.
                App.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = App.CurrentTime + App.GameData.ShowdownOpenDuration;
                // Visits the ten keys 101, 111, …, 191 and resets each clear date to
                // DateTime.MinValue.
                for (int i = 101; i < 192; i += 10)
                {
                    App.UserProperty.ShowdownClearDateDic[i] = DateTime.MinValue;
                }

                foreach (int key in App.Instance.GameData.MonsterDic.Keys)
                {
                    if (key == 0)
                        continue;                    

                    // Only keys strictly between 2000 and 3000 whose kill count is zero are raised
                    // to one. Key 0 is skipped before the lookup.
                    if (2000 < key && key < 3000 && App.UserProperty.MonsterKillCountDic[key] == 0)
                        App.UserProperty.MonsterKillCountDic[key] = 1;
                }

                // Raises the cleared stage to 51 only when it is 50 or lower. It then starts
                // another showdown cool-time text coroutine, which is also tied to disposal.
                if (App.UserProperty.MaxClearedStage <= 50)
                {
                    App.UserProperty.MaxClearedStage = 51;

                    var refreshCoolTimeTextCancel = Observable.FromCoroutine(refreshShowdownCoolTimeText).Subscribe();
                    OnDisposed.SubscribeOnce(refreshCoolTimeTextCancel.Dispose);
                }
            });
            OnDisposed.SubscribeOnce(cheatShowdownResetCancel.Dispose);

            var cheatPurchaseResetCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.R)).First().Repeat().Subscribe(_ =>
            {
                string removeAd = "UM_InAppPurchaseManagerproductID_RemoveAD";
                // The splash is shown and the key deleted only if the PlayerPrefs key exists.
                // Otherwise the key press does nothing.
                if (PlayerPrefs.HasKey(removeAd))
                {
                    App.ShowSplash("에디터 구매 기록 리셋");
                    PlayerPrefs.DeleteKey(removeAd);
                }
            });
            OnDisposed.SubscribeOnce(cheatPurchaseResetCancel.Dispose);

            var cheatOverloadResetCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.O)).First().Repeat().Subscribe(_ =>
            {
                // Setting the overload cooldown to the current time makes it already expired.
                up.CoolTimeDic[eCoolTime.Overload] = App.CurrentTime;
                App.ShowSplash("오버로드 쿨타임 초기화");
            });
            OnDisposed.SubscribeOnce(cheatOverloadResetCancel.Dispose);

            var cheatRatePopupCancel = Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.P)).First().Repeat().Subscribe(_ =>
            {
                App.ShowRatePopup();
            });
            OnDisposed.SubscribeOnce(cheatRatePopupCancel.Dispose);
        }

        bind.ToBattleButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // The lobby is recorded as closed before going to battle.
            recordClosedLobby();
            isStageSelectUIOpen(_);
        });

        bind.ShowdownButton.Button.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isShowdownWindowOpen(_);
        });

        App.NewbieStartTransform = bind.NewbieStartDummy;

        App.NewbieBlockTransform = bind.NewbieBoundDummy;

        bind.NewbieButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // Before tutorial step 101 the newbie button only shows a notice.
            if(App.UserProperty.Tutorial < 101)
            {
                App.ShowSplash(App.Lang.Indexing(eText.ThisNotInNewbieTime));
                return;
            }

            // A newbie can be added only while the zombie count is below the cap. For example,
            // with cap 20 and 20 zombies, the full-inventory notice is shown instead.
            if (up.ZombieList.Count < App.GameData.MaxZombieInvenCount)
                OnClick_NewbieButton(_);
            else
            {
                App.ShowSplash(App.Lang.Indexing(eText.MaxInventoryZombieNoti));
            }
        });

        bind.RewardsButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // Collects the IDs of the current zombies and monsters, which are checked against the
            // reward tables and the take-date records.
            List<int> currentZomIDs = App.GetCurrentZombies().Select(z => z.ID).ToList();
            List<int> currentMonIDs = App.GetCurrentMonsters().Select(m => m.ID).ToList();
            // The alarm icon is hidden when either reward check returns true. The panel toggle
            // runs either way.
            if (UIRewardUnit.IsExistReward(App.GameData.ZombieRewardDic, up.ZomRewardTakeDateDic, currentZomIDs)
            || UIRewardUnit.IsExistReward(App.GameData.MonsterRewardDic, up.MonRewardTakeDateDic, currentMonIDs))
            {
                bind.RewardsButtonAlarmIcon.gameObject.SetActive(false);
            }

            isRewardsParentOpen(_);
        });

        bind.AchieveButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // Same tutorial gate as the newbie button.
            if (App.UserProperty.Tutorial < 101)
            {
                App.ShowSplash(App.Lang.Indexing(eText.ThisNotInNewbieTime));
                return;
            }

            isAchieveUIOpen(_);
        });

        bind.LibraryZombieButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isLibraryZombieUIOpen(_);
        });

        bind.LibraryMonsterButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isLibraryMonsterUIOpen(_);
        });

        bind.CandyShopButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isCandyShopUIOpen(_);
        });

        // The GPGS group starts hidden. Its content position is then set to y = 100 and also kept
        // in gpgsViewportOffset.
        bind.GPGSGroup.gameObject.SetActive(false);

        gpgsViewportOffset = bind.GPGSGroup.content.localPosition;
        gpgsViewportOffset.y = 100;
        bind.GPGSGroup.content.localPosition = gpgsViewportOffset;

        Button gsBttn = bind.GameServiceButton;
        // Sets the button image to the normal color from the button's own color block.
        gsBttn.image.color = gsBttn.colors.normalColor;
        gsBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_GPGSBttn(_);
        });

        bind.LeaderboardButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_Leaderboard(_);
        });

        bind.AchivementButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_Achievement(_);
        });

        bind.MoreGames.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_MoreGames(_);
        });

        bind.ConfigButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isOptionUIOpen(_);
        });

        // Does nothing once auto production has a level. The click handler below toggles its
        // pause in that case instead.
        Action autoProductBttn = () =>
        {
            if (App.UserProperty.ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
            {
                return;
            }

            // The free path applies only before tutorial step 130, and only while the free-boost
            // cooldown has never been set (DateTime.MinValue). Stamping it with the current time
            // means the condition cannot hold again.
            bool inAdSuccess = App.UserProperty.Tutorial < 130 && App.UserProperty.CoolTimeDic[eCoolTime.AutoProductFreeBoost] == DateTime.MinValue;

            if (inAdSuccess)  //광고 보고 무료 바로 사용
            {
                App.UserProperty.CoolTimeDic[eCoolTime.AutoProductFreeBoost] = App.CurrentTime;
                // Fills the auto production time in place through ref.
                fillProductTime(ref App.UserProperty.AutoProductTime);
            }
            else
            {
                // Otherwise the player goes to the ad page, with the auto production target passed
                // on as the follow-up argument.
                App.GotoPage<WatchADPage>(new WatchADPage.GoArg()
                {
                    RewardType = eProductFirmType.AutoProductTime,
                    AnotherGoArg = new AUTO_PRODUCE_UI.GoArg()
                    {
                        Target = eProductFirmType.AutoProductTime
                    }
                });
            }
        };

        // With a level above zero the click toggles the slider. Otherwise the ad or free-boost
        // action runs.
        bind.AutoProductBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            if (App.UserProperty.ProductLevelDic[eProductFirmType.AutoProductTime] > 0)
            {
                OnClick_AutoProductSlider(_);
            }
            else
            {
                autoProductBttn();
            }
        });

        // Unlike autoProductBttn, this action has no free path: at level zero it always goes to
        // the ad page.
        Action autoCompBttn = () =>
        {
            if (App.UserProperty.ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
            {
                return;
            }

            App.GotoPage<WatchADPage>(new WatchADPage.GoArg()
            {
                RewardType = eProductFirmType.AutoCompositeTime,
                AnotherGoArg = new AUTO_PRODUCE_UI.GoArg()
                {
                    Target = eProductFirmType.AutoCompositeTime
                }
            });
        };

        // Follows the same split as the auto production click, using the composite level.
        bind.AutoCompositeBttn.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            if (App.UserProperty.ProductLevelDic[eProductFirmType.AutoCompositeTime] > 0)
            {
                OnClick_AutoCompositeSlider(_);
            }
            else
            {
                autoCompBttn();
            }
        });

        bind.QuestButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isQuestUIOpen(_);
        });

        bind.ResearchButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isChampResearchMode(_);
        });

        // Hides the sub-research buttons before popping the back-key stack.
        backButton = () =>
        {
            bind.SubResearchButtonParent.SetActive(false);
            popBackKeyForCleanStack();
        };

        bind.FirmingBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_BackButton(_);
        });

        bind.RewardsBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_RewardsBackButton(_);
        });

        bind.CandyBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_PopupBackButton(_);
        });

        bind.FirmingZombieButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isFirmingZombieUIOpen(_);
        });

        bind.FirmingBattleButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isFirmingBattleUIOpen(_);
        });

        bind.FirmingProductButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            isFirmingProductUIOpen(_);
        });

        bind.InventionButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // The sub-research buttons are hidden before the max check, so they close even when
            // only the notice is shown.
            bind.SubResearchButtonParent.SetActive(false);
            if (!isInventionAllMax)
                isInventionUIOpen(_);
            else
            {
                App.ShowSplash(App.Lang.Indexing(eText.InventionMaxNoti));
            }
        });

        bind.DispatchButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // Dispatch is refused before tutorial step 101.
            if (App.UserProperty.Tutorial < 101)
            {
                App.ShowSplash(App.Lang.Indexing(eText.ThisNotInNewbieTime));
                return;
            }

            OnClick_ConfirmDispatch(_);
        });

        bind.DispatchBackButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_DispatchBackButton(_);
        });

        bind.ReportButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // The report UI is activated before the diary popup opens.
            bind.ReportUI.gameObject.SetActive(true);
            OpenDiaryPopup(_);
        });

        bind.VerScrollGuide.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            // Scrolls the lobby back to vertical position 0.
            App.VerticalScroller.ScrollVertical(0);
        });

        bind.NoticeButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            OnClick_NoticeButton(_);
        });

        bind.StandLineButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
        {
            App.VerticalScroller.ScrollVertical(472);
            OnClick_StandInLineButton(_);
        });

        bind.ShowSpecialEvent.gameObject.SetActive(false);
    }

    #endregion
}
