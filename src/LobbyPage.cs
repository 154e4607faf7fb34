/*
 * Runs the lobby page's candy shop, its rewarded-ad buffs and zombie dispatch. The constructor
 * loads the lobby scene asset and builds the UI once loading completes. Shop setup waits for
 * network and store connection. It then builds one item per paid product, reorders them according
 * to whether banner ads are still allowed, and wires purchase buttons into gem, gold and
 * remove-ads rewards. The four ad buttons share one cooldown dictionary on the user property: a
 * watched ad writes a finish time, and checkButton greys each button until that time passes.
 * Dispatch hides the chosen zombies, fixes a gold reward up front and starts a countdown
 * coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public partial class LobbyPage : App.Page
{
    /// <summary>
    /// Set at the end of a full shop build; after that, initializeCandyShopGoods returns at once
    /// and refreshButton starts showing or hiding the paid items.
    /// </summary>
    private bool candyShopInitialized;
    /// <summary>
    /// Kept apart from candyShopInitialized because the shop build can stop early and run again,
    /// while the ad button subscriptions must be made only once.
    /// </summary>
    private bool adBuffsInitialized;
    private GameObject zombieParent;
    private float newbieProductSliderTic;
    private float autoProductSliderTic;
    private float autoCompositeSliderTic;
    private IDisposable dispatchCancel;
    private long startGold;
    private bool inGoldChange;
    private bool isAccountLevelUp;
    private Scene_Lobby bind;
    private UserProperty up;
    private bool isDispatchWindowOpen;
    private Transform LobbyPoolParent;
    /// <summary>
    /// Paid shop items keyed by store product ID; filled only by initializeCandyShopGoods and read
    /// by ordering, pricing and purchase code.
    /// </summary>
    private Dictionary<string, UICandyShopItem> buyCandyItems = new Dictionary<string, UICandyShopItem>();
    private Dictionary<Button, UIInventionItem> inventionLevelUpBttnDic = new Dictionary<Button, UIInventionItem>();
    private SceneAsset<Scene_Lobby> mainAsset = new SceneAsset<Scene_Lobby>("Scene_Lobby");
    private Dictionary<Button, int> stageBttnDic = new Dictionary<Button, int>();
    private Dictionary<Button, GameObject> stageBttnLockIconDic = new Dictionary<Button, GameObject>();
    private Dictionary<Button, UIFirmingZombieItem> zomFirmLvUpBttnDic = new Dictionary<Button, UIFirmingZombieItem>();
    /// <summary>
    /// Zombies sent on the current dispatch; startDispatch clears it before adding the new group.
    /// </summary>
    private List<Zombie> dispatchZombies = new List<Zombie>();
    private List<IDisposable> popupBttnCancelers = new List<IDisposable>();
    private List<IDisposable> scrollviewBttnCancelers = new List<IDisposable>();

    public LobbyPage(App app)   : base(app)
    {
        // initializeUIs runs only when the scene asset observable completes, so code that needs
        // bind must not run before that.
        var assetLoader = mainAsset.GetLoadObservable().DoOnCompleted(initializeUIs);
        assetLoader.Subscribe();

        App.CurrentScene = eScene.Lobby;
        Input.multiTouchEnabled = false;
        App.SetCameraFarClipRestore();
        App.VerticalScroller.IsAllowed = false;
        App.VerticalScroller.SetScrollReset();
    }

    /// <summary>
    /// Subscribers get the wall time between an ad request and its result, once for each result
    /// handled by requestRewardAD.
    /// </summary>
    public Broadcaster<TimeSpan> OnFinishAD => onFinishADMIC.Broadcaster;
    Broadcaster<TimeSpan>.MIC onFinishADMIC = new Broadcaster<TimeSpan>.MIC();

    /// <summary>
    /// Shows a rewarded ad and runs onSuccess for result codes 0 and 4. Every path ends in
    /// onResult, which undoes the blocker and back-key wait count taken below.
    /// </summary>
    void requestRewardAD(eRewardAD _type, Action onSuccess)
    {
        App.Blocker.SetActive(true);
        // Counted, not flagged, so onResult must decrement it exactly once per request, or
        // back-key handling stays blocked.
        App.RequestWaitBackkey++;
        var adStartTime = App.CurrentTime;

        Action<int> onResult = (eCode) =>
        {
            var adEndTime = App.CurrentTime;
            App.LastSeenInterstitialADTime = adEndTime;
            // Measured from before the ad was requested, so on the shortcut paths below it is
            // close to zero.
            var spendTime = adEndTime - adStartTime;
            onFinishADMIC.Say(spendTime);
            if (eCode == 0)
            {
                onSuccess();
            }
            else if (eCode == 1)
            {
                App.ShowSplash(App.Lang.Word(401000));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error", 0f);
            }
            else if (eCode == 3)
            {
                App.ShowSplash(App.Lang.Word(401001));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error", 0f);
            }
            else if (eCode == 4)
            {
                // Code 4 shows a notice and still grants the reward.
                App.ShowSplash(App.Lang.Word(401002));
                onSuccess();
            }
            else
            {
                // Any other code, including the 2 sent when offline below, takes this branch.
                App.ShowSplash(App.Lang.Word(401001));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error", 0f);
            }
            App.Instance.Sound.Bgm.Resume(0.1f);
            App.Blocker.SetActive(false);
            App.RequestWaitBackkey--;
        };

        // When banner ads are no longer allowed, the reward is granted at once with code 0 and no
        // ad is shown.
        if (App.UserProperty.AllowADBanner == false)
        {
            onResult(0);
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            onResult(2);
            return;
        }

        // The editor cannot show real ads, so it also counts as a success.
        if (Application.isEditor)
        {
            onResult(0);
            return;
        }

        App.ADs.ShowRewardAD(onResult);
    }

    private Broadcaster.MIC onAddMoney = new Broadcaster.MIC();

    /// <summary>
    /// byButton marks a call made by the player. Only such a call may start the store connection;
    /// other callers simply return while the store is disconnected.
    /// </summary>
    void initializeCandyShopGoods(bool byButton)
    {
        var objSample = bind.CandyShopUI.BuyBaseItem.gameObject;
        if (candyShopInitialized)
        {
            return;
        }
        
        // The template stays hidden until a connected build below shows it again, so the shop
        // shows no paid items while offline.
        objSample.SetActive(false);

        if (PhoneInfo.IsEnableNetwork == false)
        {
            return;
        }
        // The ad offers are wired once, though this runs again until the store connects.
        if (!adBuffsInitialized)
        {
            adBuffsInitialized = true;
            setADBuffs();
        }
        if (App.InAppMgr.IsConnected == false)
        {

            if (!byButton)
            {
                return;
            }
            App.InAppMgr.Initialize();
            App.Blocker.SetActive(true);
            // A temporary object is used only to get a per-frame observable. It is polled until
            // the store's connection state leaves Unknown, then this method runs again or a
            // network check is shown, and the object is destroyed.
            var initObj = new GameObject("ForCandyshopInit");
            initObj.transform.SetParent(bind.transform);
            initObj.UpdateAsObservable().Where(x => App.InAppMgr.ConnectStatus != InAppPurchaseManager.ConnectState.Unknown).First().Subscribe(_ =>
            {
                App.Blocker.SetActive(false);
                if (App.InAppMgr.IsConnected)
                {
                    initializeCandyShopGoods(true);
                }
                else
                {
                    App.CheckNetwork(() => initializeCandyShopGoods(true));
                }
                UnityEngine.Object.Destroy(initObj);
            });
            // The shop is built later by the callback above, so nothing past this point runs while
            // disconnected.
            return;
        }
        objSample.SetActive(true);
        var goodsDic = App.GameData.CandyShopDic;
        var parent = objSample.transform.parent;
        var UI = App.UIElements;
        var keys = new List<string>(goodsDic.Keys);
        // Sorted by base goods count in ascending order, so the cheapest pack takes index 0 and
        // reuses the template object.
        keys.Sort((g1, g2) => { return goodsDic[g1].GoodsCount.CompareTo(goodsDic[g2].GoodsCount); });  //기본상품이 젤 우선순위

        for (int i = 0; i < keys.Count; i++)
        {

            var id = keys[i];
            var info = goodsDic[id];
            GameObject targetItem = null;
            if (i > 0) //첫번재는 이계 쓰이니
            {
                targetItem = GameObject.Instantiate(objSample);
                targetItem.name = $"Goods Item {i}";
                targetItem.transform.SetParent(parent);
                targetItem.transform.localScale = Vector3.one;
                targetItem.transform.localPosition = Vector3.zero;
            }
            else
            {
                targetItem = objSample;
                targetItem.name = $"Goods Item {i}";
            }
            var itemInfo = targetItem.GetComponent<UICandyShopItem>();
            // Offset by 6 so that controlOrderProduct can put each paid item back at this sibling
            // index after moving it.
            itemInfo.SortOrder = 6 + i;
            var originCount = info.GoodsCount;
            var addCount = info.GoodsBonusCount;
            var sumCount = originCount + addCount;

            // Builds the name and description text for the item's product ID. It runs once now and
            // again on every language change, so the text follows the current language.
            Action applyWord = () =>
            {
                if (id == "com.solvovo.removeads.price10000" || id == "com.solvovo.removeads.price30000")
                {

                    itemInfo.GoodsName.text = string.Format(App.Lang.Word(490020), info.GoodsCount);
                }
                else
                {
                    if (id == "com.solvovo.price2000")
                    {
                        itemInfo.GoodsName.text = string.Format(App.Lang.Word(490010), info.GoodsCount);
                    }
                    else
                    {
                        // Moves the bonus text's placeholder from index 0 to index 1, so the
                        // joined pattern formats GoodsCount first and GoodsBonusCount second.
                        var bonusText = App.Lang.Word(490011).Replace("{0:#,###}", "{1:#,###}");
                        var attpatten = string.Format("{0} + {1}", App.Lang.Word(490010), bonusText);
                        itemInfo.GoodsName.text = string.Format(attpatten, info.GoodsCount, info.GoodsBonusCount);
                    }
                }

                if (id == "com.solvovo.price2000")
                {
                    itemInfo.GoodsDiscript.text = string.Empty;
                }
                else if (id == "com.solvovo.price10000" || id == "com.solvovo.price30000")
                {
                    // Every "0" becomes "1", so the offer text's placeholder takes the second
                    // argument, the gold bonus, instead of the candy total.
                    var offer = App.Lang.Word(490022).Replace("0", "1");
                    // sumCount is base plus bonus; for example 100 base and 20 bonus shows 120.
                    itemInfo.GoodsDiscript.text = string.Format(App.Lang.Word(490012) + offer, sumCount, App.Lang.Gold(info.GoldBonusCount));
                    itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleRight;
                }
                else if (id == "com.solvovo.removeads.price10000" || id == "com.solvovo.removeads.price30000")
                {
                    var offer = App.Lang.Word(490022).Replace("0", "1");
                    itemInfo.GoodsDiscript.text = string.Format(App.Lang.Word(490021) + "\n" + offer + " " + App.Lang.Word(490023), info.GoodsBonusCount, App.Lang.Gold(info.GoldBonusCount));
                    itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleLeft;
                }
                else
                {
                    itemInfo.GoodsDiscript.text = string.Format(App.Lang.Word(490012), sumCount);
                    itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleRight;
                }
            };

            var sub = App.OnChangeLang.Subscribe((lang) => applyWord());
            applyWord();
            // The language subscription lives as long as the page and is disposed with it.
            OnDisposed.SubscribeOnce(sub);
          

            itemInfo.Icon.sprite = UI.GetIconCandyShop(id);
            itemInfo.Icon.SetNativeSize();
            itemInfo.Deco.SetActive(false);

            // Dictionary.Add throws if a product ID repeats; the IDs come from the keys of a
            // dictionary, so here they are unique.
            buyCandyItems.Add(id, itemInfo);
            itemInfo.Price.text = getPriceString(id);
        }

        // Both remove-ads IDs must be in the shop data, or this indexer throws
        // KeyNotFoundException before the shop is marked initialized.
        buyCandyItems["com.solvovo.removeads.price10000"].Deco.SetActive(true);
        buyCandyItems["com.solvovo.removeads.price30000"].Deco.SetActive(true);

        var sub2 = App.OnChangeLang.Subscribe((lang) => controlOrderProduct());
        controlOrderProduct();
        OnDisposed.SubscribeOnce(sub2);

        setCandyShopGoods();
        // Set only after buttons are wired, so an exception above leaves the flag false and a
        // later call tries again.
        candyShopInitialized = true;
    }

    /// <summary>
    /// While banner ads are allowed, the two remove-ads items go first. Otherwise they are hidden
    /// and the two larger candy packs go first with their decoration on.
    /// </summary>
    void controlOrderProduct()
    {
        var controlNormal = false;
        if (App.UserProperty.AllowADBanner == true)
        {
            // SetAsFirstSibling is called for the later item first, so the price10000 remove-ads
            // item ends up above the price30000 one. The same order holds for the candy packs
            // below.
            buyCandyItems["com.solvovo.removeads.price30000"].transform.SetAsFirstSibling();
            buyCandyItems["com.solvovo.removeads.price10000"].transform.SetAsFirstSibling();
            buyCandyItems["com.solvovo.removeads.price10000"].gameObject.SetActive(true);
            buyCandyItems["com.solvovo.removeads.price30000"].gameObject.SetActive(true);
            controlNormal = false;
        }
        else
        {
            controlNormal = true;
        }
        if (controlNormal)
        {
            buyCandyItems["com.solvovo.price30000"].transform.SetAsFirstSibling();
            buyCandyItems["com.solvovo.price10000"].transform.SetAsFirstSibling();
            buyCandyItems["com.solvovo.price30000"].Deco.SetActive(true);
            buyCandyItems["com.solvovo.price10000"].Deco.SetActive(true);
            buyCandyItems["com.solvovo.removeads.price10000"].gameObject.SetActive(false);
            buyCandyItems["com.solvovo.removeads.price30000"].gameObject.SetActive(false);
        }
        else
        {
            // Returns the two packs to their sorted positions from SortOrder, undoing the move
            // made in the other branch.
            buyCandyItems["com.solvovo.price10000"].transform.SetSiblingIndex(buyCandyItems["com.solvovo.price10000"].SortOrder);
            buyCandyItems["com.solvovo.price30000"].transform.SetSiblingIndex(buyCandyItems["com.solvovo.price30000"].SortOrder);
            buyCandyItems["com.solvovo.price30000"].Deco.SetActive(false);
            buyCandyItems["com.solvovo.price10000"].Deco.SetActive(false);
        }
        setADButtonTitle();
    }

    /// <summary>
    /// Returns an empty string when offline or when the store is disconnected. It returns "Error"
    /// when the store has no product for this ID, and otherwise the store's localized price.
    /// </summary>
    string getPriceString(string id)
    {
        var result = "";        
        if (PhoneInfo.IsEnableNetwork && App.InAppMgr.IsConnected)
        {
            string price = string.Empty;
            if (App.InAppMgr.InAppProductList.ContainsKey(id))
            {
                price = App.InAppMgr.InAppProductList[id].LocalizedPrice;
            }else
            {
                price = "Error";
            }
            result = price;
        }
        else
        {
            result = string.Empty;
        }        
        return result;
    }

    void setCandyShopGoods()
    {
        
        foreach (var item in buyCandyItems)
        {                      
           // First().Repeat() takes one click and then subscribes again, so each click starts one
           // purchase. The button is also disabled while a purchase is open.
           var sub= item.Value.BuyButton.OnClickAsObservable().First().Repeat().Subscribe(_ => {
                item.Value.BuyButton.enabled = false;
                item.Value.BuyButton.image.color = Color.gray;
                App.Blocker.SetActive(true);
                Action<bool> onSuccess = (isBuySuccess) =>
                {
                    // Rewards are granted only when the store reports success. Both outcomes
                    // re-enable the button and drop the blocker.
                    if (isBuySuccess)
                    {
                        buyCandyProcess(item.Key);
                    }
                    item.Value.BuyButton.enabled = true;
                    item.Value.BuyButton.image.color = enableColor;
                    App.Blocker.SetActive(false);
                };
                Action onFail = () =>
                {
                    item.Value.BuyButton.enabled = true;
                    item.Value.BuyButton.image.color = enableColor;
                    App.Blocker.SetActive(false);
                };
                App.InAppMgr.BuyInAppProduct(item.Key, onSuccess, onFail);
            });
            // Each button subscription is disposed when the page is disposed.
            OnDisposed.SubscribeOnce(sub.Dispose);
        } 
    }

    void setCandyShopButtonState()
    {
        foreach (var item in buyCandyItems)
        {
            item.Value.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restored purchases grant candy again, but remove-ads IDs are skipped here because
    /// RestoreRemoveAD handles them without granting candy.
    /// </summary>
    public void RecoveryPurchase(string key)
    {
        if(key == "com.solvovo.removeads.price10000" || key == "com.solvovo.removeads.price30000")
        {
            return;
        }
        buyCandyProcess(key);
    }

    public void RestoreRemoveAD(string key)
    {
        if(key == "com.solvovo.removeads.price10000" || key == "com.solvovo.removeads.price30000")
        {
            App.SetRemoveBannerAD();
            controlOrderProduct();
            App.ShowSplash(App.Lang.Word(490024));
        }
    }

    /// <summary>
    /// Grants base plus bonus candy, then bonus gold only when it is positive, shows the result
    /// popup and saves. An ID missing from the shop data does nothing.
    /// </summary>
    void buyCandyProcess(string key)
    {
        var candyDic = App.GameData.CandyShopDic;

        if (candyDic.ContainsKey(key))
        {
            int totalCandies = (candyDic[key].GoodsCount + candyDic[key].GoodsBonusCount);
            changeGem(totalCandies, true, false);

            //보너스 골드
            var bonusGold = candyDic[key].GoldBonusCount;
            if(bonusGold > 0)
            {
                changeGold(bonusGold, true, false);
            }

            // Remove-ads products also switch banner ads off and reorder the shop, so the
            // remove-ads items hide and the candy packs move up.
            if (key == "com.solvovo.removeads.price10000" || key == "com.solvovo.removeads.price30000")
            {
                showBuyCandyResultPopup(totalCandies, bonusGold, true);
                App.SetRemoveBannerAD();
                controlOrderProduct();
                zombieStandInLine();
            }
            else
            {
                
                showBuyCandyResultPopup(totalCandies, bonusGold, false);
            }   
            // Saved once, after every change above has been made.
            App.UserProperty.SaveAllData(false);
        }
}


/// <summary>
/// A candy count of 0 formats to an empty string, because the custom "#,###" pattern prints no
/// digits for zero.
/// </summary>
void showBuyCandyResultPopup(int candyCount, long goldCount, bool removeAD)       
    {
      
        var popup = bind.CandyReceivePopup;           
        popup.Gem.text = string.Format("{0:#,###}", candyCount);
        if (goldCount > 0)
        {
            popup.Gold.text = App.Lang.Gold(goldCount);
            popup.GoldObj.SetActive(true);
        }
        else
        {
            popup.GoldObj.SetActive(false);
        }


        popup.RemoveADText.gameObject.SetActive(removeAD);

        App.FadeInWindow(popup.gameObject, 16f, true).Subscribe(_ => {
            List<IDisposable> disposer = new List<IDisposable>();
            
            Action closeAction = () =>
            {
                popup.gameObject.SetActive(false);
                for (int i = 0; i < disposer.Count; i++)
                {
                    disposer[i].Dispose();
                }
            };
            // The close action is pushed for the back key. The Okay button pops it before closing,
            // so the stack does not keep a stale entry.
            App.BackKeyExecute.Push(closeAction);
            var btnSub = popup.Okay.OnClickAsObservable().First().Subscribe(back => {             
                    App.BackKeyExecute.Pop();
                    closeAction();                
            });
            // The only entry in disposer is the Okay subscription, which closeAction disposes.
            disposer.Add(btnSub);          
        });

    }

    //광고관련

    const int candyADReward = 100;

    /// <summary>
    /// Wires the four ad items, indices 0 to 3, for gold buff, attack buff, speed buff and free
    /// candy. Each one greys its button on click and, when the ad succeeds, records a cooldown end
    /// time, so checkButton keeps the button disabled until then.
    /// </summary>
    void setADBuffs()
    {
        
        //골드
        var subA = bind.CandyShopUI.Item[0].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can => {
            bind.CandyShopUI.Item[0].BuyButton.enabled = false;
            bind.CandyShopUI.Item[0].BuyButton.image.color = Color.gray;

            Action onSuccess = () =>
            {
                CommonResources.IsUnderBuffGold = true;
                bind.BuffIconGold.gameObject.SetActive(true);
                App.ShowSplash(App.Lang.Word(400011));
                App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff", 0f);
                
                // Finish time is now plus the configured cooldown; for example a 30 minute
                // cooldown started at 12:00 keeps the button grey until 12:30.
                up.CoolTimeDic[eCoolTime.ADGoldBuff] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.ADGoldBuff];
                checkButton(eCoolTime.ADGoldBuff, 0);
            };
            requestRewardAD(eRewardAD.BuffGold,onSuccess);

        });
        OnDisposed.SubscribeOnce(subA.Dispose);

        //공격력

        var subB = bind.CandyShopUI.Item[1].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can => {
            bind.CandyShopUI.Item[1].BuyButton.enabled = false;
            bind.CandyShopUI.Item[1].BuyButton.image.color = Color.gray;
            Action onSuccess = () =>
            {
                CommonResources.IsUnderBuffAttack = true;
                bind.BuffIconAttack.gameObject.SetActive(true);
                App.ShowSplash(App.Lang.Word(400021));
                App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff", 0f);
                up.CoolTimeDic[eCoolTime.ADAttBuff] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.ADAttBuff];
                checkButton(eCoolTime.ADAttBuff, 1);

            };

            requestRewardAD(eRewardAD.BuffAtt, onSuccess);
        });
        OnDisposed.SubscribeOnce(subB.Dispose);

        //스피드

        var subC = bind.CandyShopUI.Item[2].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can => {
            bind.CandyShopUI.Item[2].BuyButton.enabled = false;
            bind.CandyShopUI.Item[2].BuyButton.image.color = Color.gray;
            Action onSuccess = () =>
            {
                CommonResources.IsUnderBuffSpeed = true;
                bind.BuffIconSpeed.gameObject.SetActive(true);
                App.ShowSplash(App.Lang.Word(400031));
                App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff", 0f);
                up.CoolTimeDic[eCoolTime.ADSpeedBuff] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.ADSpeedBuff];
                checkButton(eCoolTime.ADSpeedBuff, 2);
            };
            requestRewardAD(eRewardAD.BuffSpeed, onSuccess);
        });
        OnDisposed.SubscribeOnce(subC.Dispose);

        // Swaps one token in the localized text for another before the candy amount is formatted
        // into it.
        var candyForUse = App.Lang.Word(1000001).Replace("FABCBCFF", "C73F75FF");
        
        bind.CandyShopUI.Item[3].GoodsName.text = string.Format(candyForUse, candyADReward);
        var subD = bind.CandyShopUI.Item[3].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can => {
            bind.CandyShopUI.Item[3].BuyButton.enabled = false;
            bind.CandyShopUI.Item[3].BuyButton.image.color = Color.gray;

            Action onSuccess = () =>
            {
                changeGem(candyADReward, true, true);
                up.CoolTimeDic[eCoolTime.ADCandy] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.ADCandy];
                checkButton(eCoolTime.ADCandy, 3);
            };
            requestRewardAD(eRewardAD.GetCandy, onSuccess);
        });
        OnDisposed.SubscribeOnce(subD.Dispose);

        refreshButton();
    }



    /// <summary>
    /// Re-evaluates all four ad buttons and the free-candy title. Once the shop is built, it shows
    /// the paid items and reorders them when online, and hides them when offline. Before the shop
    /// is built, it leaves them alone.
    /// </summary>
    void refreshButton()
    {
        checkButton(eCoolTime.ADGoldBuff, 0);
        checkButton(eCoolTime.ADAttBuff, 1);
        checkButton(eCoolTime.ADSpeedBuff, 2);
        checkButton(eCoolTime.ADCandy, 3);
        var candyForUse = App.Lang.Word(1000001).Replace("FABCBCFF", "C73F75FF");
        bind.CandyShopUI.Item[3].GoodsName.text = string.Format(candyForUse, candyADReward);
      
        if (candyShopInitialized && PhoneInfo.IsEnableNetwork)
        {
            foreach (var item in buyCandyItems)
            {
                item.Value.gameObject.SetActive(true);
            }
            controlOrderProduct();
        }
        else if (candyShopInitialized && !PhoneInfo.IsEnableNetwork)
        {
            foreach (var item in buyCandyItems)
            {
                item.Value.gameObject.SetActive(false);
            }
        }
    }

    void candyShopInfoRefresh()
    {
        setCandyShopButtonState();
        refreshButton();
        setADButtonTitle();
    }

    /// <summary>
    /// A clock error or no network disables the button before the cooldown is checked. An enabled
    /// button is only given when the cooldown time has passed.
    /// </summary>
    void checkButton(eCoolTime coolTime, int i)
    {
        if ((App.TimeErrorCode != eErrorTime.None) || (PhoneInfo.IsEnableNetwork == false))
        {
            bind.CandyShopUI.Item[i].BuyButton.enabled = false;
            bind.CandyShopUI.Item[i].BuyButton.image.color = Color.gray;
        }
        else if (up.CoolTimeDic[coolTime] > App.CurrentTime)
        {
            bind.CandyShopUI.Item[i].BuyButton.enabled = false;
            bind.CandyShopUI.Item[i].BuyButton.image.color = Color.gray;
        }
        else
        {
            bind.CandyShopUI.Item[i].BuyButton.enabled = true;
            bind.CandyShopUI.Item[i].BuyButton.image.color = enableColorG;
        }
    }

    void setADButtonTitle()
    {
        // Covers the four ad items. The title depends only on whether banner ads are still
        // allowed.
        for (int i = 0; i < 4; i++)
        {
            if (App.UserProperty.AllowADBanner)
            {
                bind.CandyShopUI.Item[i].ButtonTitle.text = App.Lang.Word(400000);
            }
            else
            {
                bind.CandyShopUI.Item[i].ButtonTitle.text = App.Lang.Word(400002);
            }
        }
    }

   

    /// <summary>
    /// Does nothing while a previous dispatch is active or its LastFinishTime is still ahead.
    /// Otherwise it records the dispatch, removes the zombies from the lobby and fixes the whole
    /// gold reward at the start.
    /// </summary>
    void startDispatch(int minutes, List<Zombie> zomList)
    {
        if (up.Dispatch.LastFinishTime > App.CurrentTime)
        {
            return;
        }

        if (up.Dispatch.IsDispatched)
        {
            return;
        }

        up.Dispatch.IsDispatched = true;
        up.Dispatch.Duration = minutes;
        up.Dispatch.ScheduledFinishTime = App.CurrentTime + TimeSpan.FromMinutes(minutes);
        dispatchZombies.Clear();

      
        long totalDispatchGoldReward = 0;

        for (int i = 0; i < zomList.Count; i++)
        {
            zomList[i].LobbyData.IsDispatched = true;
            zomList[i].gameObject.SetActive(false);
            zomList[i].Rb.velocity = Vector2.zero;
            zomList[i].transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            // Zombies are hidden, stopped and parked at a fixed spot, so no motion carries over
            // while they are away.
            zomList[i].transform.position = new Vector3(10f, 0f, 0f);
            
            dispatchZombies.Add(zomList[i]);


            int lobbyID = zomList[i].ZombieID;
            long rewardGold = App.GameData.ZombieDic[lobbyID].Dispatch1mReward;
            // Each zombie's level scales its per-minute reward, with a minimum of 1, and the int
            // cast drops any fraction. Level 20 gives 2.5, which becomes 2, and levels below 16
            // give 1.
            int levelScale = (int)Mathf.Max(1f, up.ZombieLevelDic[lobbyID] * 0.125f);
            long resultGold = rewardGold * levelScale;
            totalDispatchGoldReward += resultGold;
        }

        // The summed per-minute reward times the duration; for example 40 gold per minute over 30
        // minutes gives 1200.
        up.Dispatch.GoldReward = totalDispatchGoldReward * minutes;

        App.ShowSplash(App.Lang.Word(9000023));
        // The countdown coroutine is disposed with the page, so it stops when the lobby page goes
        // away.
        dispatchCancel = Observable.FromCoroutine(dispatchTimeCount).Subscribe();
        OnDisposed.SubscribeOnce(dispatchCancel.Dispose);

        
    }
}
