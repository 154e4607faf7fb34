/*
 * Runs the lobby's timed loops and the money changes they cause. One coroutine counts down a
 * dispatch and hands off to a completion step that pays gold and sometimes candy. Others stack and
 * auto-create new zombies, auto-composite, run an overload burst, and tick cooldown labels. The
 * coroutines share the user property object `up` and re-read `App.GameData` as they run, so config
 * changes apply while they loop. Button subscriptions made here are kept in
 * `scrollviewBttnCancelers`, and `firmingUIClear` disposes them. Gold changes go through
 * `changeGold`, which starts at most one animation of the gold text toward the stored value.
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
    /// <summary>
    /// Fired by `changeGold` and `changeGem` only when the amount is positive; spending does not
    /// fire it.
    /// </summary>
    public Broadcaster OnAddMoney { get { return this.onAddMoney.Broadcaster; } }

    /// <summary>
    /// Ends a dispatch and pays it out. The `IsDispatched` guard makes a second call a no-op, so
    /// this is safe to reach from both the countdown and anywhere else. Control then flows: hide
    /// timers and any cancel window, return dispatched zombies to the lobby, compute and show
    /// rewards, credit them, and fade in the result window.
    /// </summary>
    private void finishDispatch()
    {
        if (this.up.Dispatch.IsDispatched == false)
            return;

        this.up.Dispatch.IsDispatched = false;
        this.up.Dispatch.LastFinishTime = this.App.CurrentTime;

        this.App.Sound.Fx.Play(eSFXType.UI, "UI_DispatchComplete");

        this.bind.DispatchRemainTime.gameObject.SetActive(false);

        // An open cancel window is closed here because the dispatch it would cancel is already
        // over.
        if (this.bind.DispatchCancelUI.gameObject.activeSelf == true)
        {
            var go = this.bind.DispatchCancelUI.gameObject;
            go.SetActive(false);
            // The cancel window's back-key entry goes with it.
            this.App.BackKeyExecute.Pop();
            // Also disposes every stored button subscription and hides all panels.
            this.firmingUIClear();
        }


        // Read before the reward steps because the candy chance and cap both scale with it.
        int duration = this.up.Dispatch.Duration;

        var currentZoms = this.App.GetCurrentZombies();
        long reward = this.up.Dispatch.GoldReward;

        for (int i = 0; i < currentZoms.Count; i++)
        {
            if (currentZoms[i].LobbyData.IsDispatched == false)
                continue;

            currentZoms[i].LobbyData.IsDispatched = false;
            // Returning zombies appear at a random point with x in [6, 7] and y in [0, 10], then
            // stroll, rather than being placed in the grid.
            currentZoms[i].transform.position = new Vector3(6 + UnityEngine.Random.value, UnityEngine.Random.value * 10, 0);
            currentZoms[i].gameObject.SetActive(true);

            currentZoms[i].SetCurrentState(ePawnState.Lobby_Stroll);
        }

        // Touch stays off until the result window is closed; `closeWindow` turns it back on.
        this.SetZombieDisableTouch();


        float gain = this.App.GameData.LobbyStatusDic[eLobbyStatus.AddDispatchReward];
        // Bonus is the base reward times the lobby status multiplier, rounded. Example: reward
        // 1000 and gain 0.2 give a bonus of 200, so 1200 gold is credited below.
        long bonus = Mathf.RoundToInt(reward * gain);

        UIDispatchComplete completeWindow = this.bind.DispatchCompleteUI;

        if (bonus > 0)
        {
            completeWindow.BonusObj.SetActive(true);
            completeWindow.BonusGold.text = this.App.Lang.Gold(bonus);
        }
        else
        {
            completeWindow.BonusObj.SetActive(false);
        }


        Text goldText = completeWindow.Gold;
        goldText.text = this.App.Lang.Gold(reward, true);
        // Turning the parent off and on again re-runs its enable-time behaviour, such as an appear
        // animation, each time a result is shown.
        goldText.transform.parent.gameObject.SetActive(false);
        goldText.transform.parent.gameObject.SetActive(true);


        int getCandy = 0;
        // Chance grows by 0.0005 per unit of duration. Example: duration 100 adds 0.05 to the
        // default chance.
        float getCandyRate = this.App.GameData.DispatchGetCandyDefaultChance + duration * 0.0005f;
        if (UnityEngine.Random.value <= getCandyRate)
        {
            int getCandyMax = Mathf.RoundToInt(duration * 0.45f); //의뢰 시간 * 0.45f

            // The int overload of `Random.Range` excludes its upper bound. With duration 100, the
            // cap is `RoundToInt(45)` = 45, so candy falls from 1 to 44.
            getCandy = UnityEngine.Random.Range(1, getCandyMax);
            completeWindow.GemTextObj.SetActive(false);
            completeWindow.GemTextObj.SetActive(true);
            completeWindow.Gem.text = string.Format("{0:#,##0}", getCandy);
        }
        else
        {
            completeWindow.GemTextObj.SetActive(false);
            getCandy = 0;
        }

        // Base and bonus are credited together in one call, so the gold text animates once.
        this.changeGold(reward + bonus);
        if (getCandy > 0)
            this.changeGem(getCandy);



        // Cleared after the loop above, which relies on the `IsDispatched` flag rather than this
        // list.
        this.dispatchZombies.Clear();

        this.App
            .FadeInWindow(completeWindow.gameObject, 16, true)
            .Subscribe((finish) =>
            {
                // Shared by the back key and the background click, so both close the window the
                // same way.
                Action closeWindow = () =>
                {
                    this.SetZombieEnableTouch();
                    this.zombieStandInLine();

                    if (this.dispatchCancel != null)
                        this.dispatchCancel.Dispose();

                    this.App.FadeOutWindow(completeWindow.gameObject, 24, true).Subscribe();
                };

                this.App.BackKeyExecute.Push(closeWindow);

                // `First()` ends the stream after one click. The click handler pops the back-key
                // entry itself, because it is closing the window by a route other than the back
                // key.
                var cancel = completeWindow.BackgroundBttn
                .OnClickAsObservable()
                .First()
                .Subscribe(
                (back) =>
                {
                    this.App.BackKeyExecute.Pop();
                    closeWindow();
                });

                // Stored so `firmingUIClear` can dispose it if the panels are cleared first.
                this.scrollviewBttnCancelers.Add(cancel);
            });
    }

    /// <summary>
    /// Aborts a running dispatch with no reward. Setting the scheduled finish to now makes a
    /// still-running `dispatchTimeCount` see no time left. Its following `finishDispatch` call then
    /// returns at the `IsDispatched` guard, because the flag is cleared first here.
    /// </summary>
    private void cancelDispatch()
    {
        if (this.up.Dispatch.IsDispatched == false)
            return;

        this.up.Dispatch.IsDispatched = false;
        this.up.Dispatch.LastFinishTime = this.App.CurrentTime;
        this.up.Dispatch.ScheduledFinishTime = this.App.CurrentTime;

        var currentZoms = this.App.GetCurrentZombies();
        for (int i = 0; i < currentZoms.Count; i++)
        {
            // Every zombie is shown and un-flagged, not only dispatched ones. `zombieStandInLine`
            // then places them all back in the grid.
            currentZoms[i].gameObject.SetActive(true);
            currentZoms[i].LobbyData.IsDispatched = false;
        }
        this.dispatchZombies.Clear();
        zombieStandInLine();



        this.bind.DispatchRemainTime.gameObject.SetActive(false);
        this.App.ShowSplash(this.App.Lang.Word(9000026));
        if (this.dispatchCancel != null)
            this.dispatchCancel.Dispose();
    }

    /// <summary>
    /// Updates the remaining-time label about once per second until the scheduled finish, then
    /// completes the dispatch. Each pass recomputes the gap from `CurrentTime` instead of
    /// subtracting one second, so a late frame does not make the label drift.
    /// </summary>
    private IEnumerator dispatchTimeCount()
    {
        this.bind.DispatchRemainTime.gameObject.SetActive(true);

        var remainTime = this.up.Dispatch.ScheduledFinishTime - this.App.CurrentTime;
        int remainTimeSec = (int)remainTime.TotalSeconds;
        this.bind.DispatchRemainTime.text = this.App.Lang.TimeSecToHHMMSS(remainTimeSec);

        // If the finish time has already passed on entry, the loop is skipped and the dispatch
        // completes at once.
        while (remainTime > TimeSpan.Zero)
        {
            yield return new WaitForSeconds(1f);
            remainTime = this.up.Dispatch.ScheduledFinishTime - this.App.CurrentTime;
            remainTimeSec = (int)remainTime.TotalSeconds;
            this.bind.DispatchRemainTime.text = this.App.Lang.TimeSecToHHMMSS(remainTimeSec);
        }

        this.finishDispatch();
    }

    private void dispatchUIRefresh()
    {
        // The blocker is raised around `RefreshInfo` and lowered right after it returns.
        this.App.Blocker.SetActive(true);
        this.bind.DispatchUI.RefreshInfo();
        this.App.Blocker.SetActive(false);
    }
    /// <summary>
    /// Rebuilds every achievement row and wires a claim button on rows whose goal is met. The red
    /// notice starts hidden and is turned on by any claimable row.
    /// </summary>
    private void achievementInfoRefresh()
    {
        this.bind.NoticeRewardAchieve.SetActive(false);

        UIAchievementItem[] ui = this.bind.AchieveUI.Item;
        GameData gd = this.App.GameData;

        for (int i = 0; i < ui.Length; i++)
        {
            UIAchievementItem refAchiu = ui[i];
            eAchieveItem itemType = refAchiu.Type;
            refAchiu.Name.text = this.App.Lang.Word((int)itemType);
            long goal = gd.AchieveDic[itemType].Count;
            int discriptStringID = gd.AchieveDic[itemType].DiscriptStringID;
            refAchiu.Discript.text = string.Format(this.App.Lang.Word(discriptStringID), goal);

            long userStat = up.AchievementStatusDic[itemType];
            // Counts above 99999 are shown as "99999+", while the gauge below still uses the true
            // value.
            string userStatStr = userStat > 99999 ? "99999+" : userStat.ToString("###0");
            refAchiu.ProcessCount.text = string.Format("{0} / {1}", userStatStr, goal);
            // Fraction of the goal reached. Example: 30 of 120 sets the gauge to 0.25.
            refAchiu.ProcessGauge.value = (float)userStat / goal;
            int reward = gd.AchieveDic[itemType].GemReward;
            refAchiu.Reward.text = reward.ToString();
            Button getButton = refAchiu.GetButton;

            if (this.App.IsOverAchieveGoal(itemType) == true)
            {
                this.bind.NoticeRewardAchieve.SetActive(true);

                // Enabling the button here, and disabling it in the else branch, keeps each row's
                // state right on every rebuild.
                getButton.enabled = true;
                getButton.image.color = this.enableColor;

                var cancel = getButton
                    .OnClickAsObservable()
                    .Subscribe(
                        (_) =>
                        {
                            // Claiming subtracts one goal's worth from the counter, so any surplus
                            // carries over toward the next claim.
                            this.App.SubtractAchieveValueByGoal(itemType);
                            this.changeGem(reward);

                            // Every stored subscription is disposed before the rebuild, including
                            // this button's and the other rows'. This stops a claim button from
                            // gaining a second listener each time the list is redrawn.
                            foreach (var item in this.scrollviewBttnCancelers)
                                item.Dispose();

                            this.achievementInfoRefresh();
                        });
                this.scrollviewBttnCancelers.Add(cancel);
            }
            else
            {
                getButton.image.color = Color.gray;
                getButton.enabled = false;
            }
        }
    }
    /// <summary>
    /// Returns true as soon as one achievement can be claimed, and sets the achievement notice to
    /// match. It does not touch any buttons.
    /// </summary>
    private bool isExistAchievementReward()
    {
        this.bind.NoticeRewardAchieve.SetActive(false);

        UIAchievementItem[] ui = this.bind.AchieveUI.Item;

        for (int i = 0; i < ui.Length; i++)
        {
            UIAchievementItem refAchiu = ui[i];
            eAchieveItem itemType = refAchiu.Type;

            if (this.App.IsOverAchieveGoal(itemType) == true)
            {
                this.bind.NoticeRewardAchieve.SetActive(true);
                return true;
            }
        }

        return false;
    }

    private Color enableColor { get { return this.bind.BaseEnableColorB; } }
    private Color enableColorG { get { return this.bind.BaseEnableColorG; } }

    /// <summary>
    /// Spawns one lobby zombie per owned zombie, one per frame so a large roster does not stall a
    /// single frame. The list is handed to `App` only after all are built, and then the grid layout
    /// runs.
    /// </summary>
    private IEnumerator createUserZombies()
    {
        var userZombies = this.App.GetUserZombies();

        this.zombieParent = this.App.SetZombieParent(new GameObject("Zombie Parent"));
        this.zombieParent.transform.parent = this.bind.transform;

        List<Zombie> currentZombies = new List<Zombie>();
        for (int i = 0; i < userZombies.Count; i++)
        {
            ZombieStatus refZombie = userZombies[i];

            GameObject newZombieObj = GameObject.Instantiate(refZombie.Prefab);
            newZombieObj.transform.parent = this.zombieParent.transform;

            Zombie newZombie = newZombieObj.GetComponent<Zombie>();
            newZombie.SetZombieStatus(refZombie, eScene.Lobby);
            // Zombies still out on a dispatch are created but kept hidden until the dispatch ends.
            if (newZombie.LobbyData.IsDispatched == true)
                newZombie.gameObject.SetActive(false);

            currentZombies.Add(newZombie);
            yield return null;
        }
        this.App.SetCurrentZombies(currentZombies);

        this.zombieStandInLine();
    }
    /// <summary>
    /// Lays out the zombies that are not dispatched in a five-column grid, ordered by descending
    /// `ZombieID`. Dispatched zombies take no slot. Columns are 1.1625 apart, from x = -2.325 to
    /// 2.325. Rows step down from the fence by 1.25, or by 1.1475 when inventory capacity is over
    /// 35, so more rows fit.
    /// </summary>
    private void zombieStandInLine()
    {
        var currentZoms = this.App.GetCurrentZombies();

        float unitSpace = CommonResources.LobbyFence.w - 0.075f;
        Vector2 baseVec = new Vector2(-2.325f, unitSpace);
        int maxCount = this.App.GameData.MaxZombieInvenCount;
        float rate = (maxCount > 35 ? 0.1025f : 0);
        float xAdd = Mathf.Abs(baseVec.x * 2) / 4f;
        float yAdd = 1.25f - rate;

        int xx = -1;
        int yy = 0;
        int lineCounter = 4;

        // Sorts the shared list held by `App` in place, so later readers of `GetCurrentZombies`
        // see this order.
        currentZoms.Sort(
            (zom1, zom2) =>
            {
                return zom2.ZombieID.CompareTo(zom1.ZombieID);
            }
        );

        for (int i = 0; i < currentZoms.Count; i++)
        {
            if (currentZoms[i].LobbyData.IsDispatched == true)
                continue;

            // `xx` starts at -1 so the first placed zombie lands in column 0. Example: the seventh
            // placed zombie gets `xx` = 1 and `yy` = 1.
            xx++;
            if (xx > lineCounter)
            {
                xx = 0;
                yy++;
            }

            currentZoms[i].transform.position = new Vector3(baseVec.x + xAdd * xx, baseVec.y - yAdd * yy, 0);
            currentZoms[i].gameObject.SetActive(true);
            currentZoms[i].InitializeState(ePawnState.Lobby_Stroll);
        }
    }

    /// <summary>
    /// Turns one stacked newbie into a real zombie. The caller must check that the stack is above
    /// zero and the inventory has room, because this decrements without checking.
    /// </summary>
    private void createNewbie()
    {
        ZombieStatus stat = this.App.GetNewbie();

        GameObject newZombieObj = GameObject.Instantiate(stat.Prefab);
        newZombieObj.transform.parent = this.App.ZombieParent.transform;

        Zombie newZombie = newZombieObj.GetComponent<Zombie>();
        this.App.AddUserZombies(newZombie, stat);
        newZombie.gameObject.SetActive(true);
        newZombie.InitializeState(ePawnState.Lobby_Create);

        this.up.NewbieStackCount--;
        this.bind.CurrentStackText.text = string.Format("{0}", this.up.NewbieStackCount);

        // Reads the count after `AddUserZombies`, so it includes the zombie just made.
        int size = this.up.ZombieList.Count;
        this.bind.CurrentZomCountText.text = size.ToString();

        // The made type's ID must already be a key in ZombieMakeCountDic.
        this.up.ZombieMakeCountDic[stat.ZombieID]++;
    }


    /// <summary>
    /// Fills the newbie stack one unit per production period while it is below the cap. It uses the
    /// overload period while an overload is running and the normal one otherwise, and the choice is
    /// re-checked every frame. `NewbieTimer` lives in `up`, so progress survives leaving this
    /// coroutine.
    /// </summary>
    private IEnumerator productTimeUpdate()
    {
        float productTime = this.App.GameData.NewbieProductTime;
        int maxStackCount = this.App.GameData.MaxZombieStackCount;
        // Example: a 10 second period gives 0.1 per second, so 5 seconds in, the slider shows 0.5.
        this.newbieProductSliderTic = 1f / productTime;
        float overloadOverride = this.App.GameData.OverloadProductTime;
        float overloadSliderTic = 1f / overloadOverride;

        App.UserProperty.AddNewbieStack(this.App.LastBattlePlayTime);
        this.bind.CurrentStackText.text = string.Format("{0}", this.up.NewbieStackCount);

        while (true)
        {
            // Re-read every pass so a raised cap takes effect without a restart.
            maxStackCount = this.App.GameData.MaxZombieStackCount;

            if (this.up.NewbieStackCount < maxStackCount)
            {
                float waitTime = CommonResources.IsInOverloadProcess? overloadOverride : productTime;
                bool isFull = false;

                while (this.up.NewbieTimer < waitTime)
                {
                    this.up.NewbieTimer += Time.deltaTime;
                    productTime = this.App.GameData.NewbieProductTime;

                    float sliderTic = CommonResources.IsInOverloadProcess ? overloadSliderTic : this.newbieProductSliderTic;

                    this.bind.BasicProductSlider.value = this.up.NewbieTimer * sliderTic;
                    // If the stack reaches the cap during the wait, the bar is shown full and no
                    // unit is added. The timer is still reset.
                    if (this.up.NewbieStackCount == maxStackCount)
                    {
                        this.bind.BasicProductSlider.value = 1f;
                        isFull = true;
                        break;
                    }

                    waitTime = CommonResources.IsInOverloadProcess ? overloadOverride : productTime;
                    yield return null;
                }

                if (isFull == false)
                {
                    this.up.NewbieStackCount++;
                    this.bind.NewbieButtonAni.SetBool("Empty", false);
                }

                this.up.NewbieTimer = 0;
                this.bind.CurrentStackText.text = string.Format("{0}", this.up.NewbieStackCount);
            }

            yield return null;
        }
    }
    /// <summary>
    /// Every `AutoProductTime` seconds, tries to spend one stacked newbie on a new zombie, and
    /// flashes a one-second message saying whether it worked, the stack was empty, or the inventory
    /// was full. The three branches cover every case, so exactly one message is set each period.
    /// Progress lives in `up.AutoProductNewbieTimer`.
    /// </summary>
    private IEnumerator autoProductTimeUpdate()
    {
        this.bind.AutoProductMsg.gameObject.SetActive(false);

        float autoProductTime = this.App.GameData.AutoProductTime;
        int maxInvenCount = this.App.GameData.MaxZombieInvenCount;
        this.autoProductSliderTic = 1f / autoProductTime;

        this.bind.AutoProductSlider.value = this.up.AutoProductNewbieTimer * this.autoProductSliderTic;
        while (true)
        {
            this.up.AutoProductNewbieTimer += Time.deltaTime;
            // While paused, the coroutine just yields, so the timer stops growing.
            while (this.up.PauseAutoProduct == true)
                yield return null;

            autoProductTime = this.App.GameData.AutoProductTime;
            if (this.up.AutoProductNewbieTimer >= autoProductTime)
            {
                // Checked again after the timer is full so that nothing is produced during a
                // pause.
                while (this.up.PauseAutoProduct == true)
                    yield return null;

                this.up.AutoProductNewbieTimer = 0;
                maxInvenCount = this.App.GameData.MaxZombieInvenCount;
                
                if (this.up.NewbieStackCount > 0 &&
                    this.up.ZombieList.Count < maxInvenCount)
                {
                    this.createNewbie();
                    this.bind.AutoProductMsg.enabled = true;
                    this.bind.AutoProductMsg.text = this.App.Lang.Word(10010);
                }
                else if (this.up.NewbieStackCount <= 0)
                {
                    this.bind.AutoProductMsg.enabled = true;
                    this.bind.AutoProductMsg.text = this.App.Lang.Word(10011);
                }
                else if (this.up.ZombieList.Count >= maxInvenCount)
                {
                    this.bind.AutoProductMsg.enabled = true;
                    this.bind.AutoProductMsg.text = this.App.Lang.Word(10012);
                }

                this.bind.AutoProductMsg.gameObject.SetActive(true);

                // A throwaway object's update stream, started one second late, hides the message
                // and then destroys its own object, which ends the stream.
                GameObject waitObj = new GameObject("Auto Product Msg Hide Wait");
                waitObj.transform.SetParent(this.bind.transform);
                waitObj
                    .UpdateAsObservable()
                    .DelaySubscription(TimeSpan.FromSeconds(1.0f))
                    .Subscribe(_ =>
                    {
                        this.bind.AutoProductMsg.gameObject.SetActive(false);

                        GameObject.Destroy(waitObj);
                    });
            }

            this.bind.AutoProductSlider.value = this.up.AutoProductNewbieTimer * this.autoProductSliderTic;
            yield return null;
        }
    }
    /// <summary>
    /// Every `AutoCompositeTime` seconds, asks `App` to auto-composite and flashes a one-second
    /// result message chosen by the returned state. States other than 0, 1 or 2 leave the previous
    /// text. A full timer waits while the dispatch window is open or compositing is paused.
    /// </summary>
    private IEnumerator autoCompositeTimeUpdate()
    {
        this.bind.AutoCompositeMsg.gameObject.SetActive(false);

        float autoCompTime = this.App.GameData.AutoCompositeTime;

        // Example: a 20 second period gives 0.05 per second for the slider.
        this.autoCompositeSliderTic = 1 / autoCompTime;

        this.bind.AutoCompositeSlider.value = this.up.AutoCompositeTimer * this.autoCompositeSliderTic;
        while (true)
        {
            this.up.AutoCompositeTimer += Time.deltaTime;
            while (this.up.PauseAutoComposite == true)
                yield return null;

            autoCompTime = this.App.GameData.AutoCompositeTime;
            if (this.up.AutoCompositeTimer >= autoCompTime)
            {
                while (this.isDispatchWindowOpen == true)
                    yield return null;
                while (this.up.PauseAutoComposite == true)
                    yield return null;

                int state = -1;
                this.App.AutoCompositeZombie(out state);

                // Reset only after the composite, so a period spent waiting on the dispatch window
                // or a pause ends up in a single composite.
                this.up.AutoCompositeTimer = 0;

                if (state == 0)
                    this.bind.AutoCompositeMsg.text = this.App.Lang.Word(10000);
                else if (state == 1)
                    this.bind.AutoCompositeMsg.text = this.App.Lang.Word(10001);
                else if (state == 2)
                    this.bind.AutoCompositeMsg.text = this.App.Lang.Word(10002);

                this.bind.AutoCompositeMsg.gameObject.SetActive(true);

                GameObject waitObj = new GameObject("Auto Composite Msg Hide Wait");
                waitObj.transform.SetParent(this.bind.transform);
                waitObj
                    .UpdateAsObservable()
                    .DelaySubscription(TimeSpan.FromSeconds(1.0f))
                    .Subscribe(_ =>
                    {
                        this.bind.AutoCompositeMsg.gameObject.SetActive(false);

                        GameObject.Destroy(waitObj);
                    });
            }

            this.bind.AutoCompositeSlider.value = this.up.AutoCompositeTimer * this.autoCompositeSliderTic;
            yield return null;
        }
    }

    /// <summary>
    /// Runs for as long as `up.OverloadRemainTime` is positive. It composites once per
    /// `OverloadComposite` seconds and creates a newbie once per 1.5 times `OverloadProductTime`
    /// when the stack and inventory allow. Leftover time past each threshold is dropped by
    /// resetting to zero.
    /// </summary>
    private IEnumerator overloadComposite()
    {
        float overloadCompTime = this.App.GameData.OverloadComposite;
        float overloadOutTime = this.App.GameData.OverloadProductTime * 1.5f;
        int soundBuffer = 0;
        int fxBuffer = 0;

        float elapsedTimeComp = 0;
        float elapsedTimeOut = 0;

        while (this.up.OverloadRemainTime > TimeSpan.Zero)
        {
            yield return null;

            elapsedTimeComp += Time.deltaTime;
            if (elapsedTimeComp >= overloadCompTime)
            {
                // The effect plays on every fourth composite: the buffer counts 1, 2, 3, 4, plays,
                // and resets.
                fxBuffer++;
                if (fxBuffer > 3)
                {
                    GameObject go = GameObject.Instantiate(this.App.FXElements.OverloadCompositeFX.gameObject);
                    go.transform.position = this.bind.OverloadFXPos.position;

                    FXDestroySelf fx = go.GetComponent<FXDestroySelf>();
                    fx.Play();

                    fxBuffer = 0;
                }

                //동시에 진행되면 Lag
                if (soundBuffer == 0)
                    this.App.Sound.Fx.Play(eSFXType.UI, "UI_OverClock");

                // The sound plays when the buffer is 0, and the buffer wraps after 13, so the
                // sound plays on the 1st, 15th and 29th composites, which is every 14th.
                soundBuffer++;
                if (soundBuffer > 13)
                    soundBuffer = 0;

                int state = -1;
                this.App.AutoCompositeZombie(out state);


                elapsedTimeComp = 0;
            }

            elapsedTimeOut += Time.deltaTime;
            if (elapsedTimeOut >= overloadOutTime)
            {
                int maxInvenCount = this.App.GameData.MaxZombieInvenCount;

                if (this.up.NewbieStackCount > 0 &&
                    this.up.ZombieList.Count < maxInvenCount)
                {
                    this.createNewbie();
                }

                elapsedTimeOut = 0;
            }
        }
    }

    /// <summary>
    /// Finds the overload item and the four ad items once, then loops forever refreshing cooldown
    /// labels and buttons. It ticks every 0.1 seconds while the candy shop is open and every second
    /// otherwise. Buff icons are refreshed on every pass, whatever panel is open.
    /// </summary>
    private IEnumerator refreshCoolTimeText()
    {
        UIFirmingProductItem[] productBttns = this.bind.FirmingProductUI.Item;
        UIFirmingProductItem overloadCoolItem = null;
        for (int i = 0; i < productBttns.Length; i++)
        {
            var refItem = productBttns[i];
            if (refItem.Itemtype == eProductFirmType.Overload)
            {
                overloadCoolItem = refItem;
                break;
            }
        }

        UICandyShopItem[] candyShopBttns = this.bind.CandyShopUI.Item;
        UICandyShopItem adGoldCoolItem = null;
        UICandyShopItem adAttCoolItem = null;
        UICandyShopItem adSpeedCoolItem = null;
        UICandyShopItem adCandyCoolItem = null;
        for (int i = 0; i < candyShopBttns.Length; i++)
        {
            var refItem = candyShopBttns[i];
            if (refItem.CandyShopADItem == eCandyShopItem.ADGoldBuff)
                adGoldCoolItem = refItem;
            else if (refItem.CandyShopADItem == eCandyShopItem.ADAttackBuff)
                adAttCoolItem = refItem;
            else if (refItem.CandyShopADItem == eCandyShopItem.ADSpeedBuff)
                adSpeedCoolItem = refItem;
            else if (refItem.CandyShopADItem == eCandyShopItem.ADGetCandy)
                adCandyCoolItem = refItem;
        }


        // Sets one ad item. A time error or no network greys it out with a placeholder. An ended
        // cooldown enables it. Otherwise it shows minutes and seconds left.
        System.Action<eCoolTime, UICandyShopItem> refresh = (eCoolTime coolType, UICandyShopItem item) =>
        {
            if (this.App.TimeErrorCode != eErrorTime.None)
            {
                item.BuyButton.enabled = false;
                item.BuyButton.image.color = Color.gray;
                item.GoodsDiscript.text = "- : -";
                return;
            }

            if (PhoneInfo.IsEnableNetwork == false)
            {
                item.BuyButton.enabled = false;
                item.BuyButton.image.color = Color.gray;
                item.GoodsDiscript.text = "- : -";
                return;
            }

            TimeSpan gap = this.up.CoolTimeDic[coolType] - this.App.CurrentTime;
            if (gap <= TimeSpan.Zero)
            {
                gap = TimeSpan.Zero;
                item.BuyButton.enabled = true;
                item.BuyButton.image.color = this.enableColorG;
                item.GoodsDiscript.text = this.App.Lang.Word(300074);
                return;
            }
            else if (gap > this.App.GameData.CoolTimeADBuff[coolType])
            {
                this.up.CoolTimeDic[coolType] = this.App.CurrentTime + this.App.GameData.CoolTimeADBuff[coolType];
            }

            int min = gap.Minutes;
            // `Minutes` is the minutes part only, with hours dropped. Example: 4 minutes 7 seconds
            // left shows "04:07".
            int sec = (gap - TimeSpan.FromMinutes(min)).Seconds;

            item.GoodsDiscript.text = string.Format("{0}:{1}", min.ToString("00"), sec.ToString("00"));
        };

        // Counts down a visible buff icon. On expiry it hides the icon, clears the matching buff
        // flag and shows a splash once, since a hidden icon is skipped on later passes.
        System.Action<eCoolTime, UIBuffIconWithTime> refreshIcon = (eCoolTime coolType, UIBuffIconWithTime item) =>
        {
            if (item.gameObject.activeSelf == false)
                return;

            TimeSpan gap = this.up.CoolTimeDic[coolType] - this.App.CurrentTime;
            if (gap <= TimeSpan.Zero)
            {
                gap = TimeSpan.Zero;
                item.gameObject.SetActive(false);
                if(coolType == eCoolTime.ADGoldBuff)
                {
                    CommonResources.IsUnderBuffGold = false;
                    this.App.ShowSplash(this.App.Lang.Word(400012));
                }
                else if(coolType == eCoolTime.ADAttBuff)
                {
                    CommonResources.IsUnderBuffAttack = false;
                    this.App.ShowSplash(this.App.Lang.Word(400022));
                }
                else if (coolType == eCoolTime.ADSpeedBuff)
                {
                    CommonResources.IsUnderBuffSpeed = false;
                    this.App.ShowSplash(this.App.Lang.Word(400032));
                }

                return;
            }

            int min = gap.Minutes;
            int sec = (gap - TimeSpan.FromMinutes(min)).Seconds;

            item.Time.text = string.Format("{0}:{1}", min.ToString("00"), sec.ToString("00"));
        };


        while (true)
        {
            // Assumes the firming product panel holds an item of type `Overload` whenever the
            // panel is active, since `overloadCoolItem` is used without a null check.
            if (this.bind.FirmingProductUI.gameObject.activeSelf == true)
            {
                TimeSpan timeGapForOverClock = this.up.CoolTimeDic[eCoolTime.Overload] - this.App.CurrentTime;

                if (timeGapForOverClock > TimeSpan.Zero)
                {
                    int secTemp = (int)timeGapForOverClock.TotalSeconds;
                    overloadCoolItem.ItemValue.text = string.Format(this.App.Lang.TimeSecToHHMMSS(secTemp));

                    overloadCoolItem.LevelUpBttn.enabled = false;
                    overloadCoolItem.LevelUpBttn.image.color = Color.gray;
                }
                else
                {
                    overloadCoolItem.ItemValue.text = this.App.Lang.Word(300074);

                    // Once the cooldown is over, the button is still enabled only if the gem
                    // balance covers the overload cost.
                    if (this.up.Gem.Value >= this.App.GameData.OverloadGemCost)
                    {
                        overloadCoolItem.LevelUpBttn.enabled = true;
                        overloadCoolItem.LevelUpBttn.image.color = this.enableColor;
                    }
                    else
                    {
                        overloadCoolItem.LevelUpBttn.enabled = false;
                        overloadCoolItem.LevelUpBttn.image.color = Color.gray;
                    }
                }
            }

            float defaultWaitTime = 1;
            if (this.bind.CandyShopUI.gameObject.activeSelf == true)
            {
                refresh.Invoke(eCoolTime.ADGoldBuff, adGoldCoolItem);
                refresh.Invoke(eCoolTime.ADAttBuff, adAttCoolItem);
                refresh.Invoke(eCoolTime.ADSpeedBuff, adSpeedCoolItem);
                refresh.Invoke(eCoolTime.ADCandy, adCandyCoolItem);

                defaultWaitTime = 0.1f;
            }

            refreshIcon.Invoke(eCoolTime.ADGoldBuff, this.bind.BuffIconGold);
            refreshIcon.Invoke(eCoolTime.ADAttBuff, this.bind.BuffIconAttack);
            refreshIcon.Invoke(eCoolTime.ADSpeedBuff, this.bind.BuffIconSpeed);

            yield return new WaitForSeconds(defaultWaitTime);
        }
    }

    /// <summary>
    /// Hides the showdown button for good on this run if the best cleared stage is 50 or lower.
    /// Otherwise it refreshes the button's time every second.
    /// </summary>
    private IEnumerator refreshShowdownCoolTimeText()
    {
        if(this.up.MaxClearedStage <=50)
        {
            bind.ShowdownButton.gameObject.SetActive(false);
            yield break;
        }

        var bttn = bind.ShowdownButton;
        bttn.SetTime();

        while(true)
        {
            yield return new WaitForSeconds(1f);
            bttn.SetTime();
        }
    }

    /// <summary>
    /// Disposes and forgets every stored button subscription, then hides every panel. Run it before
    /// opening another panel so that stale buttons stop acting.
    /// </summary>
    public void firmingUIClear()
    {
        foreach (var item in this.scrollviewBttnCancelers)
            item.Dispose();
        this.scrollviewBttnCancelers.Clear();


        this.bind.FirmingZombieUI.gameObject.SetActive(false);
        this.bind.FirmingBattleUI.gameObject.SetActive(false);
        this.bind.FirmingProductUI.gameObject.SetActive(false);
        this.bind.InventionUI.ScrollView.SetActive(false);
        this.bind.SubResearchButtonParent.SetActive(false);
        this.bind.AchieveUI.gameObject.SetActive(false);
        this.bind.LibraryZombieUI.gameObject.SetActive(false);
        this.bind.LibraryMonsterUI.gameObject.SetActive(false);
        this.bind.CandyShopUI.gameObject.SetActive(false);
        this.bind.DispatchUI.gameObject.SetActive(false);
    }
    public void SetZombieDisableTouch()
    {
        this.App.SetZombieDisableTouch();
    }
    public void SetZombieEnableTouch()
    {
        this.App.SetZombieEnableTouch();
    }
    /// <summary>
    /// Shows the reward icon if achievements or either library has something to claim. The
    /// achievement check also sets its own notice.
    /// </summary>
    private void checkRewardNotice()
    {
        this.bind.RewardNoticeIcon.SetActive(false);

        if (this.isExistAchievementReward() == true)
            this.bind.RewardNoticeIcon.SetActive(true);
        if (this.bind.LibraryZombieUI.IsExistLibZomReward() == true)
            this.bind.RewardNoticeIcon.SetActive(true);
        if (this.bind.LibraryMonsterUI.IsExistLibMonReward() == true)
            this.bind.RewardNoticeIcon.SetActive(true);
    }

    /// <summary>
    /// Records the shown starting gold, applies the change through `App`, and starts the text
    /// animation if none is running. A running animation reads the stored gold each frame, so it
    /// heads for the new total by itself. Spending grants experience at 1 per 100 gold, so spending
    /// 500 gives 5. A positive amount fires `OnAddMoney`.
    /// </summary>
    private bool changeGold(long _gold, bool _playSound = true, bool _splash = true, bool save = true)
    {
        this.startGold = this.up.Gold.Value;
        if (this.App.ChangeGold(_gold, _playSound, _splash, save) == false)
            return false;

        if (this.inGoldChange == false)
            Observable.FromMicroCoroutine(this.changeGoldEvent)
                .Subscribe();

        if (_gold < 0)
            this.App.AddExp(-(_gold * 0.01), this.changeAccountLevel);
        else
            this.onAddMoney.Say();

        return true;
    }
    /// <summary>
    /// Steps the shown gold toward the stored gold once per frame by a power of ten below the gap.
    /// Example: a gap of 1234 has log10 3.09. The fraction is under 0.3, so it steps 100. A gap of
    /// 2500 has log10 3.40 and steps 1000. The step never exceeds the gap, and gaps under 20 step
    /// by 1, so the loop ends exactly on the target.
    /// </summary>
    private IEnumerator changeGoldEvent()
    {
        this.inGoldChange = true;

        long textGold = this.startGold;
        while (textGold != this.up.Gold.Value)
        {
            long diff = (this.up.Gold.Value - textGold);
            int pm = diff > 0 ? 1 : -1;
            float log10 = Mathf.Log10(Mathf.Abs(diff));

            int dCount = (int)log10;
            dCount = (log10 - dCount < 0.3) ? (dCount - 1) : dCount;

            long tic = (dCount > 0) ? (long)Math.Pow(10, dCount) : 1;
            textGold += tic * pm;

            this.bind.GoldText.text = this.App.Lang.Gold(textGold);
            yield return null;
        }
        this.inGoldChange = false;
    }
    /// <summary>
    /// Adds candy without sound or splash by default, through the same path as other gem changes.
    /// </summary>
    public void AddCandy(int count, bool _playSound = false, bool _splash = false)
    {
        this.changeGem(count, _playSound, _splash);
    }
    /// <summary>
    /// Applies a gem change through `App` and, on success, redraws the balance with thousands
    /// separators (12345 becomes "12,345"). A positive amount fires `OnAddMoney`.
    /// </summary>
    private bool changeGem(long _gem, bool _playSound = true, bool _splash = true, bool save = true)
    {
        if (this.App.ChangeGem(_gem, _playSound, _splash, save) == false)
            return false;

        this.bind.GemText.text = string.Format("{0:#,##0}", this.up.Gem.Value);

        if (_gem > 0)
            this.onAddMoney.Say();

        return true;
    }

    #region Scrollview Bttn 능력치 rank up
    /// <summary>
    /// Disposes and clears the popup's stored subscriptions, kept apart from the scroll-view list.
    /// </summary>
    private void disposeStageBttns()
    {
        foreach (var item in this.popupBttnCancelers)
            item.Dispose();
        this.popupBttnCancelers.Clear();
    }
    /// <summary>
    /// Raises one zombie's level by one if it is below the max and the gold cost can be paid. The
    /// payment goes through `changeGold`, which also grants experience. Returns false at the max
    /// level or when the gold change fails.
    /// </summary>
    private bool levelUpZombieLevel(int zomID, long cost)
    {
        if (this.up.ZombieLevelDic[zomID] < this.App.GameData.ZombieMaxLevel)
        {
            if (this.changeGold(-cost, true, true))
            {
                this.up.ZombieLevelDic[zomID]++;

                // Reaching exactly level 101 rolls a random trait, starting from no trait, and
                // unlocks it.
                if (this.up.ZombieLevelDic[zomID] == 101)
                {
                    this.up.ZombieTraitDic[zomID] = this.selectRandomZombieTrait(eTraitType.NoTrait, zomID);
                    this.up.ZombieTraitLockDic[zomID] = false;
                }

                this.zombieLevelUpButtonRefresh();
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }

    #endregion
}
