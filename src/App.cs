using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Root of the boot scene ("App"): holds the managers and the shared UI (popups, splash, blocker,
/// loading curtain), the page switch, the back key and the game clock. At start it asks for
/// consent where the device's country needs it, then creates the title page.
/// The player data members are in App.PlayerData.cs, the creature roster in App.Zombies.cs.
/// </summary>
public partial class App : MonoBehaviour
{
    // The maker's developer pages in the stores.
    const string androidMoreGamesURL = "market://search?q=pub:YOUR_PUBLISHER_NAME";
    const string iosMoreGamesURL = "http://itunes.apple.com/developer/idYOUR_DEVELOPER_ID?mt=8";

    const int exitQuestionText = 90000013;
    const int exitButtonText = 90000003;
    const int cancelButtonText = 90002;
    const int networkTitleText = 90000001;
    const int networkContentText = 90000012;
    const int retryButtonText = 90000005;
    const int moreGamesRewardText = 90000030;

    const float farClipCrop = 1f;
    static readonly TimeSpan interstitialADInterval = TimeSpan.FromMinutes(3);

    // EU member states, with the rest of the EEA and the UK, where the EU consent is asked.
    static readonly HashSet<string> euCountries = new HashSet<string>
    {
        "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
        "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE",
        "IS", "LI", "NO", "GB"
    };

    public static App Instance { get; private set; }

    // ----------------------------------------------- scene objects (filled in the boot scene)
    public Camera MainCamera;
    public CanvasScaler UIScaler;
    public GameObject BlackMask;
    /// <summary>
    /// Blocks input while something is under way; carries the BlockerIndicator spinner.
    /// </summary>
    public GameObject Blocker;
    public UIBlockerIndicator BlockerIndicator;
    public LoadingCurtain LoadingCurtain;
    public UIPopupWindow PopupWindow;
    public UIPopupWindow GameExitWindow;
    public UISplash Splash;
    public UIAgreementEU AgreementEU;
    public UIAgreementKR AgreementKR;
    public UICrossPromotion_MoreGame CrossPromotionMoreWindow;
    public UIVerticalScroller VerticalScroller;
    public UIElements UIElements;
    public ZombieElements ZomElements;
    public FXElements FXElements;

    // ----------------------------------------------- managers
    public ADsManager ADs { get; private set; }
    public SoundManager Sound { get; private set; }
    public LanguageManager Lang { get; private set; }
    public InAppPurchaseManager InAppMgr { get; private set; }
    public GameServiceManager GameServiceMgr { get; private set; }
    public LocalPushManager LocalPushMgr { get; private set; }
    public FBAppEventManager FBAppEventMgr { get; private set; }
    public TutorialManager Tutorial { get; private set; }
    public NativeInfo GetNativeInfo { get; private set; }
    public GameData GameData { get; private set; }
    public UserProperty UserProperty { get; private set; }

    // ----------------------------------------------- state
    public Page CurrentPage { get; private set; }
    /// <summary>
    /// The argument of the last GotoPage, read by the page it creates.
    /// </summary>
    public object PageArg { get; private set; }
    public eScene CurrentScene { get; set; }
    /// <summary>
    /// While above 0, the back key waits.
    /// </summary>
    public int RequestWaitBackkey { get; set; }
    /// <summary>
    /// The back key pops and runs the top action; with none, it asks to quit.
    /// </summary>
    public Stack<Action> BackKeyExecute { get; } = new Stack<Action>();
    public bool IsShowingCrossPromotion { get; set; }
    public bool IsLoadedCrossPromotion_MoreGame { get; set; }
    public bool IsAgreedEU { get; set; }
    public bool IsAgreedKR { get; set; }
    public eErrorTime TimeErrorCode { get; private set; } = eErrorTime.Unknown;
    public DateTime LastSeenInterstitialADTime { get; set; }

    DateTime checkedTime;
    float timeAtCheck;
    DateTime playRecordStart;
    DateTime lobbyClosedTime;
    TimeSpan lastBattlePlayTime;
    float defaultFarClip;

    /// <summary>
    /// The checked time plus the real time since the check (it runs on while the app is paused);
    /// the device clock until the time is checked.
    /// </summary>
    public DateTime CurrentTime
    {
        get
        {
            if (TimeErrorCode == eErrorTime.Unknown)
                return DateTime.Now;

            return checkedTime + TimeSpan.FromSeconds(Time.realtimeSinceStartup - timeAtCheck);
        }
    }

    /// <summary>
    /// Time played since InitializeRecordTime; adding to it counts time the clock missed (ads).
    /// </summary>
    public TimeSpan PlayDuration
    {
        get { return CurrentTime - playRecordStart; }
        set { playRecordStart = CurrentTime - value; }
    }

    /// <summary>
    /// Time spent away from the lobby before the lobby page now loading.
    /// </summary>
    public TimeSpan LastBattlePlayTime
    {
        get { return lastBattlePlayTime; }
    }

    // ================================================ start
    void Awake()
    {
        Instance = this;
        // The boot scene's camera stands at the top of the lobby; the lobby scrolls down from there.
        MainCamera.transform.position = new Vector3(0f, 6.7f, -10f);

        GameData = new GameData();
        Lang = new LanguageManager();
        Sound = new SoundManager();
        InAppMgr = new InAppPurchaseManager();
        GameServiceMgr = new GameServiceManager();
        LocalPushMgr = new LocalPushManager();
        FBAppEventMgr = new FBAppEventManager();
        Tutorial = new TutorialManager();
        GetNativeInfo = new NativeInfo();

        // The lobby initializes the ads; the cross promotion window reads the banner state from
        // its start on.
        ADs = new GameObject("ADs").AddComponent<ADsManager>();
        ADs.transform.SetParent(transform);

        // The boot scene's more-games window holds twelve game buttons, copies of its first.
        var sets = new List<UICrossPromotion_MoreGame.ButtonSet>(CrossPromotionMoreWindow.GameButtons);
        for (int i = sets.Count; i < 12; ++i)
        {
            var first = sets[0];
            var set = new UICrossPromotion_MoreGame.ButtonSet();
            set.ParentObj = Instantiate(first.ParentObj, first.ParentObj.transform.parent);
            set.GoMarketButton = Instantiate(first.GoMarketButton.gameObject, first.GoMarketButton.transform.parent).GetComponent<Button>();
            set.GotItObj = Instantiate(first.GotItObj, first.GotItObj.transform.parent);
            set.ParentObj.name = "GameButtons" + i + ".ParentObj";
            set.GoMarketButton.name = "GameButtons" + i + ".GoMarketButton";
            set.GotItObj.name = "GameButtons" + i + ".GotItObj";
            sets.Add(set);
        }
        CrossPromotionMoreWindow.GameButtons = sets.ToArray();

        BlockerIndicator.transform.SetParent(Blocker.transform);
        defaultFarClip = MainCamera.farClipPlane;

        // The consent windows carry their own canvas, and wait hidden until asked for.
        foreach (MonoBehaviour window in new MonoBehaviour[] { AgreementEU, AgreementKR })
        {
            if (window.GetComponent<Canvas>() == null)
                window.gameObject.AddComponent<Canvas>();
            window.gameObject.SetActive(false);
        }
        // Their buttons sit in the windows they belong to; the KR boxes start unticked.
        foreach (Button button in new[] { AgreementEU.Agree, AgreementEU.Disagree, AgreementEU.Close, AgreementEU.LearnMore })
            button.transform.SetParent(AgreementEU.AgreeWindowObj.transform);
        foreach (Button button in new[] { AgreementEU.QuitLearnMore, AgreementEU.QuitYes, AgreementEU.QuitNo })
            button.transform.SetParent(AgreementEU.QuitAlertWindowObj.transform);
        foreach (Selectable item in new Selectable[] { AgreementKR.AgreeFinal, AgreementKR.CheckToggleA, AgreementKR.CheckToggleB })
            item.transform.SetParent(AgreementKR.WindowObj.transform);
        AgreementKR.CheckToggleA.isOn = false;
        AgreementKR.CheckToggleB.isOn = false;
    }

    void Start()
    {
        StartCoroutine(boot());
    }

    IEnumerator boot()
    {
        // One frame first, so every object of the boot scene has run its Start; the cross
        // promotion window sets up its buttons there, and then waits hidden for the title's patch.
        yield return null;
        CrossPromotionMoreWindow.gameObject.SetActive(false);

        string country = GetNativeInfo.CountryISOCode.ToUpper();
        IsAgreedEU = PhoneInfo.IsEUAgreementAccepted;
        IsAgreedKR = PhoneInfo.IsKRAgreementAccepted;

        if (euCountries.Contains(country) && !IsAgreedEU)
        {
            yield return showAgreement(AgreementEU.gameObject);
        }
        else if (country == "KR" && !IsAgreedKR)
        {
            // The KR window answers the back key itself.
            RequestWaitBackkey++;
            yield return showAgreement(AgreementKR.gameObject);
            RequestWaitBackkey--;
        }

        if (Application.isEditor)
            new TitlePage_Unity(this);
        else
            new TitlePage_Mobile(this);
    }

    // Waits until the window closes itself.
    IEnumerator showAgreement(GameObject window)
    {
        window.SetActive(true);
        while (window != null && window.activeSelf)
            yield return null;
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || RequestWaitBackkey > 0)
            return;

        if (BackKeyExecute.Count > 0)
            BackKeyExecute.Pop()();
        else
            ShowGameExitWindow(delegate { }, false);
    }

    // Leaving the app, to the background or for good, saves the player's data once it is loaded.
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            OnApplicationQuit();

        if (CurrentPage == null)
            return;

        if (pauseStatus)
            CurrentPage.OnApplicationFocusOut();
        else
            CurrentPage.OnApplicationWakeUp();
    }

    void OnApplicationQuit()
    {
        if (UserProperty != null)
            UserProperty.SaveAllData();
    }

    // ================================================ pages
    /// <summary>
    /// Creates the page T with goArg as PageArg.
    /// </summary>
    public void GotoPage<T>(object goArg = null) where T : Page
    {
        PageArg = goArg;
        Activator.CreateInstance(typeof(T), this);
    }

    // The time away from the lobby is measured from leaving a lobby page to creating the next.
    void changePage(Page page)
    {
        if (CurrentPage is LobbyPage)
            lobbyClosedTime = CurrentTime;

        if (page is LobbyPage && lobbyClosedTime != DateTime.MinValue)
            lastBattlePlayTime = CurrentTime - lobbyClosedTime;

        CurrentPage = page;
    }

    /// <summary>
    /// The lobby has loaded: the time away from it has been credited.
    /// </summary>
    public void OnLobbyPageStarted()
    {
        lastBattlePlayTime = TimeSpan.Zero;
    }

    // ================================================ time
    /// <summary>
    /// Takes the device clock as the game clock from now on; true when the time is known.
    /// </summary>
    public bool CheckTime()
    {
        checkedTime = DateTime.Now;
        timeAtCheck = Time.realtimeSinceStartup;
        TimeErrorCode = eErrorTime.None;
        return true;
    }

    /// <summary>
    /// Starts the play time record (PlayDuration) from now.
    /// </summary>
    public void InitializeRecordTime()
    {
        playRecordStart = CurrentTime;
    }

    public void PauseApp()
    {
        Time.timeScale = 0f;
        Sound.Bgm.Pause(0f);
    }

    public void ResumeApp()
    {
        Time.timeScale = 1f;
        Sound.Bgm.Resume(0f);
    }

    // ================================================ screen
    public void SetUIRatio()
    {
        UIScaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;
    }

    /// <summary>
    /// Under a full screen panel the camera stops drawing the lobby world.
    /// </summary>
    public void SetCameraFarClipCrop()
    {
        MainCamera.farClipPlane = farClipCrop;
    }

    public void SetCameraFarClipRestore()
    {
        MainCamera.farClipPlane = defaultFarClip;
    }

    /// <summary>
    /// The guide keeps the top of the page clear for the banner while banners are allowed.
    /// </summary>
    public void TopBannerControl(Canvas canvas, RectTransform topBannerGuide)
    {
        topBannerGuide.gameObject.SetActive(UserProperty.AllowADBanner);
    }

    // ================================================ network, ads, more games
    /// <summary>
    /// Runs onConnected when the network is on, else offers to retry.
    /// </summary>
    public void CheckNetwork(Action onConnected)
    {
        if (PhoneInfo.IsEnableNetwork)
        {
            onConnected();
            return;
        }

        UIWindowInfo info = new UIWindowInfo();
        info.Title = Lang.Word(networkTitleText);
        info.Content = Lang.Word(networkContentText);
        info.MBActive = true;
        info.MBttnText = Lang.Word(retryButtonText);
        info.MBttnAction = () => CheckNetwork(onConnected);
        info.RBActive = true;
        info.RBttnText = Lang.Word(cancelButtonText);
        info.RBttnAction = delegate { };
        info.BackAction = info.RBttnAction;
        info.WidthSize = 155;
        info.HeightSize = 100;
        ShowPopupWindow(info);
    }

    /// <summary>
    /// Shows an interstitial ad when one is loaded and the interval since the last one has
    /// passed; onClosed runs after it, or at once without one.
    /// </summary>
    public void RequestInterstitialAD(int type, Intermezzo timing, Action onClosed)
    {
        bool isIntervalPassed = CurrentTime - LastSeenInterstitialADTime >= interstitialADInterval;

        if (isIntervalPassed && UserProperty.AllowADBanner && ADs.IsInterstitialADLoaded)
            ADs.ShowInterstitialAd(onClosed);
        else
            onClosed();
    }

    /// <summary>
    /// Opens the maker's page in the store, then asks the partner reward server (with the blocker
    /// up) whether installing a game there earned candies.
    /// </summary>
    public void OpenVelrovoMoreGames()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Application.OpenURL(iosMoreGamesURL);
        else
            Application.OpenURL(androidMoreGamesURL);

        Blocker.SetActive(true);

        // The response lowers the blocker and destroys itself whatever the answer.
        var door = new GameObject("VelrovoDoorResponse").AddComponent<VelrovoDoorResponse>();
        door.OnResponseReward = (reward) =>
        {
            // The lobby shows its candies as they change; at the title the data may not be loaded yet.
            var lobby = CurrentPage as LobbyPage;
            if (lobby != null)
                lobby.AddCandy(reward, true);
            else
            {
                if (UserProperty == null)
                    InitializeUserProperty();
                ChangeGem(reward, true, true);
            }
            ShowSplash(string.Format(Lang.Word(moreGamesRewardText), reward));
        };
    }

    // ================================================ popups
    public void ShowSplash(string text)
    {
        Splash.Show(text);
    }

    public void ShowPopupWindow(UIWindowInfo info)
    {
        PopupWindow.Show(info);
    }

    /// <summary>
    /// Asks whether to quit: yes quits, no (or the back key) closes and runs onCancel.
    /// </summary>
    public void ShowGameExitWindow(Action onCancel, bool useMargin)
    {
        UIWindowInfo info = new UIWindowInfo();
        info.Title = Lang.Word(exitButtonText);
        info.Content = Lang.Word(exitQuestionText);
        info.UseMargin = useMargin;
        info.MarginPos = 1;
        info.LBActive = true;
        info.LBttnText = Lang.Word(exitButtonText);
        info.LBttnAction = Application.Quit;
        info.RBActive = true;
        info.RBttnText = Lang.Word(cancelButtonText);
        info.RBttnAction = onCancel;
        info.BackAction = onCancel;
        info.WidthSize = 155;
        info.HeightSize = 100;
        GameExitWindow.Show(info);
    }

    /// <summary>
    /// A notice with one button; the back key acts as the button.
    /// </summary>
    public void ShowOneButtonPopup(string title, string content, string buttonText, Action onClick, bool useMargin, int heightSize)
    {
        UIWindowInfo info = new UIWindowInfo();
        info.Title = title;
        info.Content = content;
        info.UseMargin = useMargin;
        info.MBActive = true;
        info.MBttnText = buttonText;
        info.MBttnAction = onClick;
        info.BackAction = onClick;
        info.WidthSize = 150;
        info.HeightSize = heightSize;
        ShowPopupWindow(info);
    }

    /// <summary>
    /// Shows the window over a few frames, then says Unit and completes. speed is the share of
    /// the fade per second (0: the default); with ignoreTimeScale it runs on while the app is
    /// paused.
    /// </summary>
    public IObservable<Unit> FadeInWindow(GameObject window, float speed = 0, bool ignoreTimeScale = false)
    {
        return Observable.FromMicroCoroutine(() => fadeWindow(window, speed, ignoreTimeScale, true));
    }

    /// <summary>
    /// Like FadeInWindow; the window is hidden at the end.
    /// </summary>
    public IObservable<Unit> FadeOutWindow(GameObject window, float speed = 0, bool ignoreTimeScale = false)
    {
        return Observable.FromMicroCoroutine(() => fadeWindow(window, speed, ignoreTimeScale, false));
    }

    IEnumerator fadeWindow(GameObject window, float speed, bool ignoreTimeScale, bool isFadeIn)
    {
        const float defaultFadeSpeed = 8f;
        float rate = speed > 0f ? speed : defaultFadeSpeed;

        if (isFadeIn)
            window.SetActive(true);

        float faded = 0f;
        while (faded < 1f)
        {
            yield return null;
            faded += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * rate;
        }

        // A window destroyed meanwhile (its scene unloaded) is left alone.
        if (!isFadeIn && window != null)
            window.SetActive(false);
    }

    // ================================================ page base
    /// <summary>
    /// A screen of the game. Creating a page disposes the current one (its OnDisposed fires) and
    /// makes the new one App.CurrentPage.
    /// </summary>
    public abstract class Page
    {
        Broadcaster.MIC onDisposedMIC = new Broadcaster.MIC();
        bool isDisposed;

        public App App { get; private set; }

        /// <summary>
        /// Fires once, when the next page replaces this one.
        /// </summary>
        public Broadcaster OnDisposed
        {
            get { return onDisposedMIC.Broadcaster; }
        }

        public Page(App app)
        {
            App = app;

            if (app.CurrentPage != null)
                app.CurrentPage.dispose();

            app.changePage(this);
        }

        void dispose()
        {
            if (isDisposed)
                return;

            isDisposed = true;
            onDisposedMIC.Say();
        }

        public virtual void OnApplicationWakeUp()
        {
        }

        public virtual void OnApplicationFocusOut()
        {
        }
    }
}
