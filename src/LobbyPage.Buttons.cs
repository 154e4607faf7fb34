/*
 * Handles the lobby's button and window events. Most handlers open a panel or popup: they disable
 * zombie touch, play a sound and push a close action onto App.BackKeyExecute so the device back
 * key can undo the open. Background-button clicks pop that entry before running the same close
 * action, which keeps the stack in step with what is on screen. Click subscriptions made for
 * popups go into the popupBttnCancelers or scrollviewBttnCancelers lists. Stage and showdown picks
 * save user data, wait for mainAsset to finish unloading, clear the back-key stack and then
 * construct the battle or showdown page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

public partial class LobbyPage : App.Page
{
    // StageSelect UI Open Event
    protected void isStageSelectUIOpen(Unit _)
    {
        // The stage list is refused while a dispatch is active and the count from
        // App.GetCurrentZombies equals dispatchZombies.Count. In that case a splash message is
        // shown and no state changes.
        if (up.Dispatch.IsDispatched && App.GetCurrentZombies().Count == dispatchZombies.Count)
        {
            App.ShowSplash(App.Lang.Word(1000901));
            return;
        }

        SetZombieDisableTouch();
        // ToBattleButton stays disabled until the close action's fade-out emits, so the list can't
        // be opened a second time while it is showing.
        bind.ToBattleButton.enabled = false;
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        // The keys are copied into a list for indexed iteration. stageBttnLockIconDic needs an
        // entry for every key of stageBttnDic, or its indexer throws KeyNotFoundException.
        var stageBttns = new List<Button>(stageBttnDic.Keys);
        for (int i = 0; i < stageBttns.Count; i++)
        {
            var stageBttn = stageBttns[i];
            var stageNumber = stageBttnDic[stageBttn];

            // Stages above the one after MaxClearedStage show the lock icon and get no click
            // subscription. For example, with MaxClearedStage 5, stages 1 to 6 are playable and
            // stage 7 is locked.
            if (stageNumber > App.UserProperty.MaxClearedStage + 1)
            {
                stageBttnLockIconDic[stageBttn].SetActive(true);
            }
            else
            {
                stageBttnLockIconDic[stageBttn].SetActive(false);

                // First() limits each button to a single handled click. stageNumber is declared
                // inside the loop, so each lambda captures its own stage value.
                var canceler = stageBttn.OnClickAsObservable()
                    .First()
                    .Subscribe(beforeFadeIn => {
                        App.GameData.RequestStartStage = stageNumber;
                        App.Sound.Fx.Play(eSFXType.UI, "UI_SelectBattleStage");
                        App.UserProperty.SaveAllData(false);

                        // RequestStartStage has already been set for the new page to read. The
                        // switch waits for the unload observable to complete; only then are
                        // buttons disposed, the back-key stack emptied and RequestWaitBackkey
                        // reset to 0 before BattlePage is built.
                        mainAsset.GetUnloadObservable()
                            .DoOnCompleted(() => {
                                disposeStageBttns();
                                App.BackKeyExecute.Clear();
                                App.RequestWaitBackkey = 0;
                                new BattlePage(App);
                            })
                            .Subscribe();
                    });
                popupBttnCancelers.Add(canceler);
            }
        }

        // The close handling is wired only once fade-in emits, so neither the back key nor the
        // background can close a window that is still fading in.
        App.FadeInWindow(bind.StageSelectUI.gameObject, 24f, true).Subscribe(next => {

            // The window is deactivated before FadeOutWindow is called, and the battle button is
            // re-enabled only when that fade-out emits.
            var closeAction = new Action(delegate {
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                bind.StageSelectUI.gameObject.SetActive(false);
                App.FadeOutWindow(bind.StageSelectUI.gameObject, 24f, true)
                    .Subscribe(close => bind.ToBattleButton.enabled = true);
                disposeStageBttns();
                SetZombieEnableTouch();
            });

            App.BackKeyExecute.Push(closeAction);

            // The background click pops the entry pushed just above before closing, so no stale
            // close action stays on the stack.
            var backCanceler = bind.StageSelectUI.BackgroundBttn.OnClickAsObservable()
                .First()
                .Subscribe(back => {
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
            popupBttnCancelers.Add(backCanceler);
        });
    }

    // Showdown Window Open Event
    protected void isShowdownWindowOpen(Unit _)
    {
        SetZombieDisableTouch();
        bind.ShowdownButton.Button.enabled = false;
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        var bttns = bind.ShowdownWindow.Items;
        for (int i = 0; i < bttns.Count; i++)
        {
            var item = bttns[i];
            // An item is masked as cleared when its recorded clear date is at or after
            // ShowdownButton.OpenTime, and unmasked otherwise.
            var clearDate = up.ShowdownClearDateDic[item.StartStageID];

            if (clearDate >= bind.ShowdownButton.OpenTime)
                item.ClearMask.SetActive(true);
            else
                item.ClearMask.SetActive(false);
        }

        App.FadeInWindow(bind.ShowdownWindow.gameObject, 16f, true).Subscribe(next => {

            // Click handlers are attached after fade-in and skip masked items, so a cleared
            // showdown stage can't be started from this window.
            for (int k = 0; k < bttns.Count; k++)
            {
                var showdownItem = bttns[k];
                if (showdownItem.ClearMask.activeSelf)
                    continue;

                var canceler = showdownItem.Button.OnClickAsObservable()
                    .First()
                    .Subscribe(click => {
                        // showdownItem is a per-iteration local, so each handler requests its own
                        // item's StartStageID.
                        App.GameData.RequestStartShowdownStage = showdownItem.StartStageID;
                        App.Sound.Fx.Play(eSFXType.UI, "UI_SelectBattleStage");
                        App.UserProperty.SaveAllData(false);

                        mainAsset.GetUnloadObservable()
                            .DoOnCompleted(() => {
                                disposeStageBttns();
                                App.BackKeyExecute.Clear();
                                App.RequestWaitBackkey = 0;
                                new ShowdownPage(App);
                            })
                            .Subscribe();
                    });
                popupBttnCancelers.Add(canceler);
            }

            var closeAction = new Action(delegate {
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                bind.ShowdownWindow.gameObject.SetActive(false);
                App.FadeOutWindow(bind.ShowdownWindow.gameObject, 24f, true)
                    .Subscribe(close => bind.ShowdownButton.Button.enabled = true);
                disposeStageBttns();
                SetZombieEnableTouch();
            });

            App.BackKeyExecute.Push(closeAction);

            var backCanceler = bind.ShowdownWindow.BackgroundBttn.OnClickAsObservable()
                .First()
                .Subscribe(back => {
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
            popupBttnCancelers.Add(backCanceler);
        });
    }

    // Newbie Button Click
    protected void OnClick_NewbieButton(Unit _)
    {
        var maxInvenCount = App.GameData.MaxZombieInvenCount;

        // The first branch needs a positive stack and an inventory below the cap. For example,
        // with a cap of 20 and 20 zombies, the second branch shows the full-inventory splash. A
        // negative stack count matches no branch and nothing happens.
        if (up.NewbieStackCount > 0 && up.ZombieList.Count < maxInvenCount)
        {
            createNewbie();
        }
        else if (up.NewbieStackCount > 0 && up.ZombieList.Count >= maxInvenCount)
        {
            App.ShowSplash(App.Lang.Word(1000101));
            App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
        }
        else if (up.NewbieStackCount == 0)
        {
            bind.NewbieButtonAni.SetBool("Empty", true);
            App.Sound.Fx.Play(eSFXType.UI, "UI_ZombieEmpty");
        }
    }

    // Reward pop up Pages
    protected void isRewardsParentOpen(Unit val)
    {
        // The back key is bound to RewardsBackButton's onClick.Invoke, so pressing it runs the
        // same listeners as tapping that button.
        var backButton = new Action(bind.RewardsBackButton.onClick.Invoke);
        var gameObject = bind.RewardsParent;
        gameObject.SetActive(true);
        App.SetCameraFarClipCrop();
        firmingUIClear();
        // This simulates a tap on AchieveButton, so the rewards panel opens on whatever that
        // button's listeners show.
        bind.AchieveButton.onClick.Invoke();
        App.BackKeyExecute.Push(backButton);
    }

    // Achievement Reward UI Open
    protected void isAchieveUIOpen(Unit val)
    {
        // The guard makes a click ignored while the UI is already active, so play time is not
        // added again and the UI is not refreshed again.
        if (!bind.AchieveUI.gameObject.activeSelf)
        {
            firmingUIClear();
            SetZombieDisableTouch();

            App.AddAchieveValuePlayTime();
            achievementInfoRefresh();
            bind.AchieveUI.gameObject.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        }
    }

    protected void isLibraryZombieUIOpen(Unit _) {
        if (!bind.LibraryZombieUI.gameObject.activeSelf){

            // showLib is shared by the immediate path and the deferred path, so both clear,
            // refresh and show the library the same way.
            Action showLib = delegate {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.LibraryZombieUI.RefreshUI();
                bind.LibraryZombieUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            };

            if (bind.LibraryZombieUI.Initialized)
            {
                showLib();
                return;
            }

            // RequestWaitBackkey is raised and Blocker shown while Initialize runs on the UniRx
            // micro-coroutine runner. The completion callback undoes both of them. ChangeGem is
            // assigned before initialization starts.
            App.RequestWaitBackkey++;
            App.Blocker.SetActive(true);
            bind.LibraryZombieUI.ChangeGem = changeGem;
            var canceler = Observable.FromMicroCoroutine(bind.LibraryZombieUI.Initialize)
                .Subscribe(end =>
            {
                App.Blocker.SetActive(false);
                showLib();
                App.RequestWaitBackkey--;
            });
            // The subscription is disposed with the page, so initialization is cancelled if the
            // page goes away first.
            OnDisposed.SubscribeOnce(canceler.Dispose);
        }
    }

    protected void isLibraryMonsterUIOpen(Unit _) {
        if (!bind.LibraryMonsterUI.gameObject.activeSelf)
        {
            Action showLib = delegate {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.LibraryMonsterUI.RefreshUI();
                bind.LibraryMonsterUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            };

            if (bind.LibraryMonsterUI.Initialized)
            {
                showLib();
                return;
            }

            App.RequestWaitBackkey++;
            App.Blocker.SetActive(true);
            bind.LibraryMonsterUI.ChangeGold = changeGold;
            // This path uses FromCoroutine, a regular Unity coroutine, where the zombie library
            // uses FromMicroCoroutine. Otherwise the blocker, back-key counter and disposal follow
            // the same pattern.
            var canceler = Observable.FromCoroutine(bind.LibraryMonsterUI.Initialize).Subscribe(end =>
            {
                App.Blocker.SetActive(false);
                showLib();
                App.RequestWaitBackkey--;
            });
            OnDisposed.SubscribeOnce(canceler.Dispose);
        }
    }

    /// <summary>
    /// 인게임 상점(캔디샵) UI.
    /// </summary>
    protected void isCandyShopUIOpen(Unit _)
    {
        // Each open re-runs initializeCandyShopGoods(true) and the info refresh. The back key is
        // bound to CandyBackButton's click.
        if (!bind.CandyShopUI.gameObject.activeSelf)
        {
            firmingUIClear();
            SetZombieDisableTouch();

            App.SetCameraFarClipCrop();  
            bind.CandyShopUI.gameObject.SetActive(true);
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

            initializeCandyShopGoods(true);
            candyShopInfoRefresh();
            App.BackKeyExecute.Push(bind.CandyBackButton.onClick.Invoke);
        }
    }

    /// <summary>
    /// GPGS 전용 UI.
    /// </summary>
    protected bool gpgsBttnOpen = false;
    protected void OnClick_GPGSBttn(Unit _)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            App.ShowSplash(App.Lang.Word(90000031));
            App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            return;
        }

        IDisposable checkMove = null;
        // The flag flips on every online click. An offline click returns before the flip, so the
        // open state is unchanged.
        gpgsBttnOpen = !gpgsBttnOpen;
        if (gpgsBttnOpen)
        {
            bind.GameServiceButton.image.color = bind.GameServiceButton.colors.disabledColor;
            bind.GPGSGroup.enabled = true;
            bind.GPGSGroup.gameObject.SetActive(true);

            var content = bind.GPGSGroup.content;
            // While the group is open, scrolling stays enabled only until a value change finds the
            // content's local y below 0.1. Scrolling is then turned off and the subscription
            // disposes itself.
            checkMove = bind.GPGSGroup.OnValueChangedAsObservable()
                .Where(vec => content.localPosition.y < 0.1f)
                .First()
                .Subscribe(x =>
                {
                    bind.GPGSGroup.enabled = false;
                    checkMove.Dispose();
                });

            App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
        }
        else
        {
            bind.GameServiceButton.image.color = bind.GameServiceButton.colors.normalColor;
            bind.GPGSGroup.gameObject.SetActive(false);
            // Closing puts the content back at gpgsViewportOffset, so the next open starts from
            // the same position.
            bind.GPGSGroup.content.localPosition = gpgsViewportOffset;

            App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
        }
    }

    protected void OnClick_Leaderboard(Unit _)
    {
        // An offline tap shows a splash and the error sound and never reaches the game-service
        // manager. The achievement handler below does the same check.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            App.ShowSplash(App.Lang.Word(90000031));
            App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            return;
        }

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        // The leaderboard and achievement buttons differ only in the ServiceType passed here.
        App.GameServiceMgr.OpenGameServiceUI(GameServiceManager.ServiceType.Leaderboard);
    }

    protected void OnClick_Achievement(Unit _)
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            App.ShowSplash(App.Lang.Word(90000031));
            App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            return;
        }

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        // 같은 GooglePlayGameService 코드 사용
        App.GameServiceMgr.OpenGameServiceUI(GameServiceManager.ServiceType.Acheivement);
    }

    /// <summary>
    /// More Games를 Open하는 함수.
    /// </summary>
    protected void OnClick_MoreGames(Unit _)
    {
        App.OpenVelrovoMoreGames();
    }

    // Option UI Open
    protected void isOptionUIOpen(Unit _)
    {
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        bind.ConfigButton.enabled = false;
        SetZombieDisableTouch();

        bind.OptionUI.SpriteColorInitialize();

        // OptionUI.OpenWindow runs only after the back-key and background handling is in place.
        // The close action saves all user data before fading out.
        App.FadeInWindow(bind.OptionUI.gameObject, 16f, true).Subscribe(next => {

            var closeAction = new Action(delegate {
                App.UserProperty.SaveAllData(false);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                SetZombieEnableTouch();
                App.FadeOutWindow(bind.OptionUI.gameObject, 24f, true)
                    .Subscribe(xx => bind.ConfigButton.enabled = true);
                disposeStageBttns();
            });

            App.BackKeyExecute.Push(closeAction);

            var canceler = bind.OptionUI.BackgroundBttn.OnClickAsObservable()
                .First().Subscribe(back => {
                            
                App.BackKeyExecute.Pop();
                closeAction();
            });
            popupBttnCancelers.Add(canceler);

            bind.OptionUI.OpenWindow();
        });
    }

    // 자동 생산 슬라이더 색 갱신
    protected void autoProductSliderColorRefresh()
    {
        if (up.PauseAutoProduct == false)
        {
            // Color takes components from 0 to 1, so the byte values are divided by 255f; for
            // example, 229/255f is about 0.898. An unpaused state gets this colour and a paused
            // state gets gray.
            bind.AutoProductSlider.fillRect.GetComponent<Image>().color = new Color(229/ 255f, 81 / 255f, 81 / 255f);
        }
        else
        {
            bind.AutoProductSlider.fillRect.GetComponent<Image>().color = Color.gray;
        }
    }

    protected void OnClick_AutoProductSlider(Unit _)
    {
        // The flag is flipped before the colour refresh runs, so that method sees the new state.
        up.PauseAutoProduct = !up.PauseAutoProduct;
        autoProductSliderColorRefresh();
    }

    // 자동 합성 슬라이더 색 갱신
    protected void autoCompositeSliderColorRefresh()
    {
        // Unlike the product slider refresh, this one also plays the on or off sound, so every
        // call to it is audible.
        if (up.PauseAutoComposite == false)
        {
            bind.AutoCompositeSlider.fillRect.GetComponent<Image>().color = new Color(44 / 255f, 234 / 255f, 33 / 255f);
            App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
        }
        else
        {
            bind.AutoCompositeSlider.fillRect.GetComponent<Image>().color = Color.gray;
            App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
        }
    }

    protected void OnClick_AutoCompositeSlider(Unit _)
    {
        // The flag is flipped before the refresh, so the colour and sound reflect the new state.
        up.PauseAutoComposite = !up.PauseAutoComposite;
        autoCompositeSliderColorRefresh();
    }

    protected void isQuestUIOpen(Unit _)
    {
        // Completion is checked before the window opens, so it shows current quest state.
        bind.QuestUI.CheckQuestComplete();
        bind.QuestUI.OpenWindow();
    }

    protected void isChampResearchMode(Unit val)
    {
        // Research mode turns automatic animation playback on; opening the zombie firming UI turns
        // it back off.
        bind.ResearchAnimation.playAutomatically = true;
        var subParent = bind.SubResearchButtonParent;
        App.SetCameraFarClipCrop();
        firmingUIClear();
        subParent.SetActive(true);
        // A simulated tap on FirmingZombieButton picks the first research tab. The back key is
        // then bound to FirmingBackButton's click.
        bind.FirmingZombieButton.onClick.Invoke();
        App.BackKeyExecute.Push(bind.FirmingBackButton.onClick.Invoke);

        // The interstitial request is given an empty callback, so nothing in the lobby waits on
        // its result.
        App.RequestInterstitialAD(0, Intermezzo.EnterResearch, delegate { });
    }    

    // Pop 쌓인 BackKeyExecute
    protected void popBackKeyForCleanStack()
    {
        // The quest check runs only when there is an active quest. After it, the camera clip is
        // restored, panels are cleared and touch is re-enabled, and the whole back-key stack is
        // emptied rather than popped once.
        if (UIQuest.HasActiveQuest())
            bind.QuestUI.CheckQuestComplete();

        App.AddAchieveValuePlayTime();

        App.SetCameraFarClipRestore();

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

        firmingUIClear();

        SetZombieEnableTouch();

        App.BackKeyExecute.Clear();

        App.UserProperty.SaveAllData(false);
    }

    protected void OnClick_BackButton(Unit _)
    {
        backButton();
    }

    protected void OnClick_RewardsBackButton(Unit _)
    {
        // backButton runs first, then the reward notice is checked, and only then is the rewards
        // parent hidden.
        backButton();
        checkRewardNotice();
        bind.RewardsParent.SetActive(false);
    }

    protected void OnClick_PopupBackButton(Unit _)
    {
        backButton();
    }

    protected void isFirmingZombieUIOpen(Unit val)
    {
        // Every firming tab follows the same order: clear other panels, disable touch, show the
        // shared sub-research parent, refresh the tab's buttons, then activate the tab.
        if (!bind.FirmingZombieUI.gameObject.activeSelf)
        {
            firmingUIClear();
            SetZombieDisableTouch();

            var subParent = bind.SubResearchButtonParent;
            subParent.SetActive(true);

            zombieLevelUpButtonRefresh();
            bind.FirmingZombieUI.gameObject.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            bind.ResearchAnimation.playAutomatically = false;
        }
    }

    protected void isFirmingBattleUIOpen(Unit val)
    {
        if (!bind.FirmingBattleUI.gameObject.activeSelf)
        {
            firmingUIClear();
            SetZombieDisableTouch();

            var subParent = bind.SubResearchButtonParent;
            subParent.SetActive(true);

            battleLevelUpButtonRefresh();
            bind.FirmingBattleUI.gameObject.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        }
    }

    protected void isFirmingProductUIOpen(Unit val)
    {

        if (!bind.FirmingProductUI.gameObject.activeSelf)
        {

            firmingUIClear();
            SetZombieDisableTouch();

            var subParent = bind.SubResearchButtonParent;

            subParent.SetActive(true);

            productLevelUpButtonRefresh();
            bind.FirmingProductUI.gameObject.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        }
    }

    protected void isInventionUIOpen(Unit val)
    {
        // The invention tab treats its ScrollView's active state as the open flag, not the
        // InventionUI object.
        if (!bind.InventionUI.ScrollView.activeSelf)
        {
            firmingUIClear();

            SetZombieDisableTouch();

            var commonPanelWithCoin = bind.SubResearchButtonParent;
            commonPanelWithCoin.SetActive(true);

            inventionListRefresh();
            bind.InventionUI.ScrollView.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        }
    }

    protected void OnClick_ConfirmDispatch(Unit _)
    {
        // With a dispatch running, a confirmation window is shown instead. Its Yes, No and
        // background subscriptions are not limited by First(), so each fires on every click until
        // disposed.
        if (up.Dispatch.IsDispatched)
        {
            firmingUIClear();
            SetZombieDisableTouch();

            var window = bind.DispatchCancelUI.gameObject;
            window.SetActive(true);

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

            Action closeWindow = () => {
                window.SetActive(false);
                backButton();
            };

            App.BackKeyExecute.Push(closeWindow);

            // Yes pops the back entry, cancels the dispatch and then closes. No and background
            // only pop and close.
            var cancel = bind.DispatchCancelUI.Yes.OnClickAsObservable()
                .Subscribe(y => {
                    App.BackKeyExecute.Pop();
                    cancelDispatch();
                    closeWindow();
                });
            var cancel2 = bind.DispatchCancelUI.No.OnClickAsObservable()
                .Subscribe(n => {
                    App.BackKeyExecute.Pop();
                    closeWindow();
                });
            var cancel3 = bind.DispatchCancelUI.BackgroundBttn.OnClickAsObservable()
                .Subscribe(b => {
                    App.BackKeyExecute.Pop();
                    closeWindow();
                });

            scrollviewBttnCancelers.Add(cancel);
            scrollviewBttnCancelers.Add(cancel2);
            scrollviewBttnCancelers.Add(cancel3);

            return;
        }

        firmingUIClear();

        SetZombieDisableTouch();

        var dispatch = bind.DispatchUI.gameObject;
        dispatch.SetActive(true);

        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        dispatchUIRefresh();

        App.SetCameraFarClipCrop();

        var dispatchUiGoButton = bind.DispatchUI.GoButton;
        // First().Repeat() re-arms after each click. A tap with no candidates or with minutes at 0
        // or below returns early, the window stays open and the button keeps listening.
        var sub = dispatchUiGoButton
            .OnClickAsObservable()
            .First()
            .Repeat()
            .Subscribe(go => {
                
                var candidates = bind.DispatchUI.CandidZombie;

                var minutes = bind.DispatchUI.CurrentSetMinute;

                if (candidates.Count == 0 || minutes <= 0)
                    return;

                // The window closes, so its back-key entry goes too.
                App.BackKeyExecute.Pop();
                App.SetCameraFarClipRestore();

                startDispatch(minutes, candidates);

                firmingUIClear();
                SetZombieEnableTouch();
                App.Sound.Fx.Play(eSFXType.UI, "UI_StartDispatch");
                isDispatchWindowOpen = false;
            });

        scrollviewBttnCancelers.Add(sub);

        // The back key is bound to DispatchBackButton's click. isDispatchWindowOpen is set last
        // and cleared by either a successful start or the dispatch back button.
        App.BackKeyExecute.Push(bind.DispatchBackButton.onClick.Invoke);

        isDispatchWindowOpen = true;
    }

    protected void OnClick_DispatchBackButton(Unit _)
    {
        backButton();
        isDispatchWindowOpen = false;
    }

    protected void OpenDiaryPopup(Unit x)
    {
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        bind.ReportUI.Refresh();
    }

    protected void OnClick_NoticeButton(Unit _)
    {
        App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
        // The popup's callback is empty, so dismissing it has no side effect here.
        App.ShowOneButtonPopup(App.Lang.Word(310001), App.Lang.Word(310002), App.Lang.Word(90004), () => { }, false, 120);
    }

    protected void OnClick_StandInLineButton(Unit _)
    {
        App.Sound.Fx.Play(eSFXType.UI, "UI_StandInLine");
        // The sound plays before the line-up runs.
        zombieStandInLine();
    }
}
