/*
 * Loads and shows three kinds of mobile ads: a top banner, a rewarded video and an interstitial.
 * Initialize attaches handlers to the shared rewarded-video instance and requests the first
 * rewarded and interstitial ads, while InitializeBannerAd is a separate coroutine. Each Show
 * method mutes sound effects, starts a coroutine and then polls boolean flags that the SDK event
 * handlers set when an ad opens and closes. It restores the volume and then reports the outcome
 * through the caller's callback. After a close or a failure a new ad is requested, so the next one
 * is loading before it is needed, and retries are scheduled with Invoke by method name.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System.Collections;
using System.Collections.Generic;
using System;

using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class ADsManager : MonoBehaviour
{
    // 테스트용 ID는 무조건 public이여야 합니다.
    public const string test_banner_id      = "ca-app-pub-3940256099942544/6300978111";
    public const string test_rewardbased_id = "ca-app-pub-3940256099942544/5224354917";
    public const string test_interstitial_id = "ca-app-pub-3940256099942544/1033173712";

    // 플랫폼 별로 다른 광고 아이디를 따로 채번해야합니다.
    public const string android_banner_id       = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public const string android_interstitial_id = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public const string android_rewardbased_id  = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";




    /// <summary>
    /// Set by the banner's load handler and not cleared in this class; once it is true,
    /// InitializeBannerAd returns at once.
    /// </summary>
    public bool IsBannerLoaded;
    /// <summary>
    /// Private side of OnLoadBanner; its Say() fires from the banner's load handler.
    /// </summary>
    Broadcaster.MIC onLoadBanner = new Broadcaster.MIC();
    
    /// <summary>
    /// Set by the banner's failure handler; it ends the wait loop in InitializeBannerAd early.
    /// </summary>
    public bool IsBannerFailedtoLoad = false;
    public bool IsRegistedCallBack = false;
    

    // 테스트 기기 목록
    List<string> TestDeviceList = new List<string>() {
        "TEST_DEVICE_ID_1",
        "TEST_DEVICE_ID_2",
        "TEST_DEVICE_ID_3",
        "TEST_DEVICE_ID_4",
        "TEST_DEVICE_ID_5"
    };


    DateTime lastRequestedTimeRewardAD;
    /// <summary>
    /// Stamped with App.Instance.CurrentTime on each request. The interstitial stamp drives the
    /// 7-second throttle in RequestInterstitialAd and starts at DateTime.MinValue, so the first
    /// request is never held back.
    /// </summary>
    DateTime lastRequestedTimeInterstitialAD;


    public Broadcaster OnLoadBanner
    {
        get { return onLoadBanner.Broadcaster; }
    }

    /// <summary>
    /// Shared rewarded-video instance taken in Initialize; the show coroutine and
    /// RequestRewardBasedAd need Initialize to have run first.
    /// </summary>
    RewardBasedVideoAd rewardBasedAd;
    /// <summary>
    /// Replaced by a new instance on each request; the failure and close handlers destroy the old
    /// one first.
    /// </summary>
    InterstitialAd interstitialAd;

    private BannerView banner;

    public BannerView Banner {    
        get { return banner; }
    }

    // 보상형 광고 로드 실패 횟수
    static int loadFailCount = 0;

    bool bannerADInitialized = false;
    bool ADInitialized = false;

    /// <summary>
    /// When true, every request uses the test ad unit IDs instead of the Android ones.
    /// </summary>
    bool isInTest = false;
    /// <summary>
    /// isReserved is set when Show is called and cleared when the ad opens; isOpenAD is set on open
    /// and cleared on close. ShowRewardBasedAd waits on them in that order.
    /// </summary>
    bool isOpenAD = false;
    bool isReserved = false;

    /// <summary>
    /// Result code passed to the rewarded callback: 0 rewarded, 1 closed without reward, 2 not
    /// ready yet, 4 failed to load two or more times.
    /// </summary>
    int errorCode = 2;
    bool receiveRewardEvent = false;

    /// <summary>
    /// True from ShowInterstitialAd until just before its onClosed callback runs.
    /// </summary>
    public bool IsInInterstitialProcess;

    public bool IsBannerInitialized {
        get { return bannerADInitialized; }
    }

    /// <summary>
    /// Reads the current interstitial instance, which exists only after Initialize has requested
    /// one.
    /// </summary>
    public bool IsInterstitialADLoaded {
        get { return interstitialAd.IsLoaded(); }
    }

    /// <summary>
    /// Interstitial counterparts of isReserved and isOpenAD; HandleInterstitialAdOpen and
    /// HandleInterstitialAdClosed set and clear them.
    /// </summary>
    bool isInterADOpen;
    bool isInterADReserved;

    static float minADPrepareTime = 4f;


    /// <summary>
    /// Guarded by ADInitialized, so a second call does nothing and the handlers are never added
    /// twice to the singleton.
    /// </summary>
    public void Initialize()
    {
        if (ADInitialized)
            return;


        // Get singleton reward based video ad reference.
        this.rewardBasedAd = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        this.rewardBasedAd.OnAdRewarded += this.HandleRewardBasedAdRewarded;            // 팝업 창 닫을 때 Reward Item을 준다.
        this.rewardBasedAd.OnAdClosed += this.HandleRewardBasedAdClosed;     // 팝업 창 닫기.
        this.rewardBasedAd.OnAdLeavingApplication += HandleRewardBasedLeaveApplication; // 앱을 벗어날 때 팝업 창 닫아준다.

        this.rewardBasedAd.OnAdLoaded += OnLoadedRewardAD;
        this.rewardBasedAd.OnAdOpening += OnOpenRewardAD;
        this.rewardBasedAd.OnAdStarted += OnStartRewardAD;
        this.rewardBasedAd.OnAdFailedToLoad += OnLoadFailRewardAD;

        this.RequestRewardBasedAd();
        this.RequestInterstitialAd();
        this.ADInitialized = true;
    }

    /// <summary>
    /// Coroutine that creates and loads the top banner, then polls each frame until the load or
    /// failure handler fires or 10 seconds pass. Only a successful load marks the banner
    /// initialized, so a failed or timed-out attempt can run again and starts with a fresh view.
    /// </summary>
    public IEnumerator InitializeBannerAd()
    {
        if (bannerADInitialized)
            yield break;

        if (IsBannerLoaded)
            yield break;


        string adUnitId = string.Empty;

        adUnitId = android_banner_id;
        
        if(isInTest) {
            adUnitId = test_banner_id;
        }

        // A view left from an earlier try that timed out or failed is destroyed first.
        if (banner != null) {
            banner.Destroy();
        }

        banner = new BannerView(adUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Top);
        // The new view has no handlers yet, and an earlier failure no longer counts.
        IsRegistedCallBack = false;
        IsBannerFailedtoLoad = false;
        
        AdRequest request = new AdRequest.Builder().Build();

        banner.LoadAd(request);



        // Handlers are attached once to each new BannerView.
        if (!IsRegistedCallBack)
        {
            banner.OnAdLoaded +=
           (object sender, EventArgs args) =>
           {
               IsBannerLoaded = true;

               // Tells OnLoadBanner subscribers that the banner is ready.
               onLoadBanner.Say();
           };

            banner.OnAdFailedToLoad +=
                (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) =>
                {
                    IsBannerFailedtoLoad = true;
                };

            IsRegistedCallBack = true;
        }



        // Summing Time.deltaTime counts scaled time, so the 10-second limit only advances while
        // timeScale is above 0.
        float elapsed = 0f;
        while (!IsBannerLoaded && !IsBannerFailedtoLoad)
        {
            yield return null;

            // 타임 오버
            elapsed += Time.deltaTime;
            if (elapsed >= 10f)
                break;
        }


        if (IsBannerLoaded)
        {
            bannerADInitialized = true;
        }
    }

    // Show the ad to the user.
    public void ShowRewardAD(Action<int> onError)
    {      
        // Clears the state left by any earlier show so the flags and the result start fresh. The
        // outcome, including success as code 0, arrives through onError.
        this.isOpenAD = false;
        this.isReserved = false;
        this.errorCode = 2;
        this.receiveRewardEvent = false;

        // Sound effects stay muted until the coroutine reports a result, and each of its exit
        // paths sets the volume back to 1.
        App.Instance.Sound.Fx.Volumn = 0f;

        StartCoroutine(ShowRewardBasedAd(onError));
    }
    
    /// <summary>
    /// Waits half a second; if no ad is loaded, it then waits until one loads or a load failure is
    /// counted. If the ad is still missing, the code is 4 after two or more failures and 2
    /// otherwise. For example, with loadFailCount at 1 the caller gets 2, meaning the ad is still
    /// being prepared.
    /// </summary>
    public IEnumerator ShowRewardBasedAd(Action<int> next)
    {
        yield return new WaitForSeconds(0.5f);
        
        // ad이 로드되지 않아 있는 경우
        if (!this.rewardBasedAd.IsLoaded())
        {
            // 로드 실패 여부가 확인 안된 경우.
            while (loadFailCount == 0 && !this.rewardBasedAd.IsLoaded())
            {
                yield return null;
            }

            if (!this.rewardBasedAd.IsLoaded())
            {
                // 2회 이상 로드 실패한 경우 로드 실패로 간주.
                if (loadFailCount >= 2)
                {
                    this.errorCode = 4;
                    next(this.errorCode);
                }
                // 광고 준비 중으로 간주.
                else
                {
                    this.errorCode = 2;
                    next(this.errorCode);
                }

                App.Instance.Sound.Fx.Volumn = 1f;
                yield break;
            }
        }

        // 광고 표시 준비 완료
        PlayRewardAD();

        // isReserved clears in OnOpenRewardAD; an ad that has not opened in 10 seconds is given up.
        float reservedTime = 0f;
        while (isReserved && reservedTime < 10f) {
            yield return null;
            reservedTime += Time.deltaTime;
        }
        isReserved = false;

        // isOpenAD is cleared by HandleRewardBasedAdClosed, which the iPhone leave-application
        // handler also reaches.
        while (isOpenAD)
        {
            yield return null;
        }

        // receiveRewardEvent is read only after this pause, so a reward event raised close to the
        // close event still counts.
        yield return new WaitForSeconds(0.25f);

        // Code 1 means the ad was shown and closed without a reward event.
        this.errorCode = this.receiveRewardEvent ? 0 : 1;

        if (this.errorCode == 0) {            
        }

        App.Instance.Sound.Fx.Volumn = 1f;        
        next(this.errorCode);
    }

    /// <summary>
    /// Each successful load lowers the failure count by one, never below zero. For example, after
    /// two failures a load leaves it at 1, so a later show that finds no ad reports 2 rather than
    /// 4.
    /// </summary>
    void OnLoadedRewardAD(object sender, EventArgs args)
    {
        loadFailCount--;
        loadFailCount = loadFailCount < 0 ? 0 : loadFailCount;
    }
    
    /// <summary>
    /// Sets isReserved before calling Show, so the coroutine's wait on isReserved sees it even if
    /// the open event comes quickly.
    /// </summary>
    void PlayRewardAD()
    {
        isReserved = true;

        App.Instance.Sound.Bgm.Pause(0f);
        this.rewardBasedAd.Show();
    }

    /// <summary>
    /// Pauses the app and swaps the reserved state for the open state, which ends the first wait in
    /// ShowRewardBasedAd.
    /// </summary>
    void OnOpenRewardAD(object sender, EventArgs args)
    {
        App.Instance.PauseApp();

        isOpenAD = true;
        isReserved = false;
    }

    void OnStartRewardAD(object sender, EventArgs args) { }

    /// <summary>
    /// Counts failures, capped at 3, and schedules the next request: half a second later while the
    /// count is under 3, an hour later once it reaches 3. For example, a third failure in a row
    /// sets the count to 3 and waits 3600 seconds. Invoke finds the method by its name string, so
    /// renaming RequestRewardBasedAd breaks the retry.
    /// </summary>
    void OnLoadFailRewardAD(object sender, AdFailedToLoadEventArgs args)
    {
        loadFailCount++;
        loadFailCount = loadFailCount > 3 ? 3 : loadFailCount;

        // 광고 로드 실패 시 시도 횟수에 따라 다음 타이밍을 체크함.
        if(loadFailCount < 3) {
            Invoke("RequestRewardBasedAd", 0.5f);
        } else {
            Invoke("RequestRewardBasedAd", 3600f);
        }
    }

    /// <summary>
    /// Only records the reward; ShowRewardBasedAd turns it into code 0 after the ad closes.
    /// </summary>
    public void HandleRewardBasedAdRewarded(object sender, EventArgs args)
    {
        receiveRewardEvent = true;
    }

    /// <summary>
    /// Resumes the app, ends the coroutine's wait on isOpenAD and requests the next rewarded ad at
    /// once.
    /// </summary>
    public void HandleRewardBasedAdClosed(object sender, EventArgs args)
    {
        App.Instance.ResumeApp();

        isOpenAD = false;

        RequestRewardBasedAd();
    }

    /// <summary>
    /// Runs only on iPhone, where leaving the app is handled as a close; for the adapter named here
    /// it also counts as a reward.
    /// </summary>
    public void HandleRewardBasedLeaveApplication(object sender, EventArgs args)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if ("GADMAdapterUnity" == rewardBasedAd.MediationAdapterClassName())
            {
                // 마지막으로 본 광고를 보상형으로 체크한다.
                receiveRewardEvent = true;
            }

            HandleRewardBasedAdClosed(sender, args);
        }
    }

    /// <summary>
    /// Loads into the shared singleton with the Android or test unit ID; the result comes back
    /// through OnLoadedRewardAD or OnLoadFailRewardAD.
    /// </summary>
    void RequestRewardBasedAd()
    {
        // 보상형 광고를 생성한다.
        string adUnitId = string.Empty;

        adUnitId = android_rewardbased_id;

        if (isInTest) {
            adUnitId = test_rewardbased_id;
        }

        // 광고 인스턴스 생성
        AdRequest request = new AdRequest.Builder().Build();

        // 광고 로드
        this.rewardBasedAd.LoadAd(request, adUnitId);

        // 광고 요청 시간 저장
        lastRequestedTimeRewardAD = App.Instance.CurrentTime;
    }

    /// <summary>
    /// A request within 7 seconds of the last one is postponed by 7 seconds through Invoke. Each
    /// request builds a new InterstitialAd and attaches all four handlers to it, so the previous
    /// instance must be destroyed first, as the close and failure handlers do.
    /// </summary>
    void RequestInterstitialAd()
    {
        // 광고 요청 간 시간 간격을 7초로 설정한다.
        if ((App.Instance.CurrentTime - lastRequestedTimeInterstitialAD).TotalSeconds < 7d) {
            Invoke("RequestInterstitialAd", 7f);
            return;
        }

        // 인터스티셜 Add를 생성한다.
        string adUnitId = string.Empty;

        adUnitId = android_interstitial_id;
        
        if(isInTest) {
            adUnitId = test_interstitial_id;
        }

        this.interstitialAd = new InterstitialAd(adUnitId);

        this.interstitialAd.OnAdClosed += HandleInterstitialAdClosed;

        this.interstitialAd.OnAdLoaded += HandleInterstitialAdLoaded;
        this.interstitialAd.OnAdFailedToLoad += HandleInterstitialAdFailedToLoad;

        this.interstitialAd.OnAdOpening += HandleInterstitialAdOpen;

        // 인스턴스 생성
        AdRequest request = new AdRequest.Builder().Build();

        // 빌드한 광고를 로드
        this.interstitialAd.LoadAd(request);

        // 광고 요청 시간을 저장
        lastRequestedTimeInterstitialAD = App.Instance.CurrentTime;
    }    

    /// <summary>
    /// Mutes sound effects and starts the show coroutine; onClosed runs after the ad has opened and
    /// closed.
    /// </summary>
    public void ShowInterstitialAd(Action onClosed)
    {
        IsInInterstitialProcess = true;
        
        isInterADOpen = false;
        isInterADReserved = false;

        App.Instance.Sound.Fx.Volumn = 0f;

        StartCoroutine(ShowInterstitialAdEvent(onClosed));
    }
    
    /// <summary>
    /// Shows the ad behind the app's black mask outside the editor. It then waits for
    /// HandleInterstitialAdOpen to clear the reserved flag and for HandleInterstitialAdClosed to
    /// clear the open flag.
    /// </summary>
    public IEnumerator ShowInterstitialAdEvent(Action onClosed)
    {
        isInterADReserved = true;

        if (!Application.isEditor)
        {
            App.Instance.BlackMask.SetActive(true);
        }

        this.interstitialAd.Show();

        while (isInterADReserved){
            yield return null;
        }

        while (isInterADOpen) {
            yield return null;
        }

        if (!Application.isEditor)
        {
            App.Instance.BlackMask.SetActive(false);
        }

        // Records when this ad was seen, then clears the process flag and restores the effect
        // volume before calling back.
        App.Instance.LastSeenInterstitialADTime = App.Instance.CurrentTime;
        IsInInterstitialProcess = false;
        App.Instance.Sound.Fx.Volumn = 1f;

        onClosed();
    }


    public void HandleInterstitialAdLoaded(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Destroys the failed instance and requests a replacement, which RequestInterstitialAd may
    /// delay by 7 seconds.
    /// </summary>
    public void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    public void HandleInterstitialAdOpen(object sender, EventArgs args)
    {
        isInterADReserved = false;
        isInterADOpen = true;

        // 광고 표시가 시작되면 앱 playtime을 정지시킨다.
        App.Instance.PauseApp();
    }
    
    public void HandleInterstitialAdClosed(object sender, EventArgs args)
    {
        isInterADOpen = false;

        // 광고가 닫히면 앱 playtime을 시작시킨다.
        App.Instance.ResumeApp();

        // Destroy
        interstitialAd.Destroy();

        // Requesting right after the close means the next show has an ad already loading.
        RequestInterstitialAd();
    }

    /// <summary>
    /// True when this device's UID is in TestDeviceList; List.Contains compares the strings
    /// exactly.
    /// </summary>
    public bool IsTestDevice()
    {
        return TestDeviceList.Contains(PhoneInfo.UID);
    }
}
