/*
 * Runs the title screen. After the title scene loads, it sets up the UI and runs the
 * cross-promotion patch, and only then wires the start button and begins the startup checks. The
 * checks are split into two virtual steps, InitializeByPlatform and CheckNetworkDependedService,
 * which subclasses override to set the protected flags. A per-frame poller waits until
 * allProcessPassed holds, then waits for user data and a known time check before LetsGameBegin
 * plays the intro. Each subscription is tied to OnDisposed so it ends with the page, and pressing
 * start unloads the scene and opens the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class TitlePage : App.Page , IMgPatchListner
{
    /// <summary>
    /// Scene bindings, assigned in Initialize after the scene loads; null before that.
    /// </summary>
    protected Scene_Title bind;

    // -------------------------------------------------
    // IAP, GameService 초기화 관련 필드
    // -------------------------------------------------
    protected bool isIAPInitializePassed = false;
    /// <summary>
    /// The two passed flags and ignoreIAPInit together decide allProcessPassed; the platform's
    /// sign-in step sets isGSProcessComplete.
    /// </summary>
    protected bool isGSInitializePassed = false;

    protected bool isGSProcessComplete = false;

    /// <summary>
    /// Set by the retry popup's skip button or by a subclass timeout; it lets startup continue
    /// without the store, game service and network checks.
    /// </summary>
    protected bool ignoreIAPInit = false;
    // -------------------------------------------------

    SceneAsset<Scene_Title> mainAsset = new SceneAsset<Scene_Title>("Scene_Title");

    /// <summary>
    /// The patcher's PatchList is shared with the cross-promotion window, whose Reaction is set to
    /// OnMoreGameClose, so the title continues to bindMainGUI from either side.
    /// </summary>
    public TitlePage(App app) : base(app){
        // 패치 클래스 생성
        m_kPatcher = new MgPatcher();            // 패치 클래스 생성
        PatchList  = m_kPatcher.PatchList;        // 패치 목록 공유

        m_iMoreGamePatchListner = app.CrossPromotionMoreWindow;
        m_iMoreGamePatchListner.PatchList = PatchList;
        m_iMoreGamePatchListner.Reaction = OnMoreGameClose;
        
        // 타이틀 씬 로드를 마치면 "크로스 프로모션" 이벤트를 받겠다.
        mainAsset.GetLoadObservable().DoOnCompleted(this.OnPageLoaded).Subscribe();
    }


    /// <summary>
    /// Initialize must come first because MoreGamePatch can reach bindMainGUI, which uses bind.
    /// </summary>
    void OnPageLoaded() {
        // 사전 초기화
        Initialize();

        // More Game 패치 시작
        MoreGamePatch();
    }

    /// <summary>
    /// 여기서 *게임 전체와 상관 관계를 가지는 부분* 을 초기화한다
    /// 1. UI 캔버스 카메라 넣어주기
    /// 2. 블랙마스크 정리
    /// </summary>
    void Initialize()
    {
        bind = mainAsset.Bind;
        
        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();

        // The start button stays hidden until StartIntroAnimation shows it.
        bind.StartButton.gameObject.SetActive(false);
        bind.InitGO.SetActive(true);

        // The scene's own mask covers the title in black until StartIntroAnimation hides it, while
        // the app-wide BlackMask is turned off.
        bind.BlackMask.color = Color.black;
        bind.BlackMask.gameObject.SetActive(true);
        App.BlackMask.SetActive(false);
    }

    #region MoreGamePatch 관련 기능 모음
    //------------------------------------------------------------------ 패치 변수 -------------------------------------------------
    private MgPatcher           m_kPatcher;                    // 패치 클래스
    private IMgPatchListner     m_iMoreGamePatchListner;    // 배너 이미지 패치시 실행될 인터페이스
    public Dictionary<string, MgPatchData>  PatchList {get; set;}
    public System.Action Reaction                     {get; set;}
    void MoreGamePatch()
    {    
        // More Game 패치 시작
        m_kPatcher.Initialize(this);

        // More Game 패치 처리
        EMgPatcherResult ret = m_kPatcher.RequestMoreGame();
        // DISABLE means no patch will run, so the title moves on immediately.
        if(ret == EMgPatcherResult.DISABLE)
        {
            OnMoreGameClose();
        }
    }

    /// <summary>
    /// 크로스 프로모션이 오면, '패치' 정보가 넘어오게 될 것이다.
    /// 패치가 실패하면 바로 OnMoreGameClose를 호출한다.
    /// 처리가 완료되면 OnMoreGameClose를 받아서 계속 이벤트를 처리해나가면 된다.
    /// </summary>
    public void OnPatchCompleted(EMgPatcherResult eResult)
    {
        if (eResult != EMgPatcherResult.SUCCESS)
        {
            OnMoreGameClose();
            return;
        }

        // On success the result goes to the cross-promotion window, which holds OnMoreGameClose as
        // its Reaction.
        m_iMoreGamePatchListner.OnPatchCompleted(eResult);
    }

    #endregion

    // More Game 패치가 완료되면 이벤트가 Event가 넘어오게 되는구만.
    public void OnMoreGameClose()
    {
        bindMainGUI();
    }

    /// <summary>
    /// Reacts only to the first start-button click. That click unloads the title scene and, once
    /// unloading completes, creates the lobby page, adding 1 to the camera's orthographic size on
    /// 18:9 screens. The method also starts gameInfoInit, and both subscriptions are disposed with
    /// the page.
    /// </summary>
    void bindMainGUI(){
        // Start 버튼 누르면 로비로 넘어감.
        IDisposable startClick = bind.StartButton.OnClickAsObservable().First().Subscribe(_ => {
            App.Sound.Bgm.Pause(0.0f);
            App.Sound.Fx.Play(eSFXType.UI, "UI_TitleTouched", 0f, false);
            mainAsset.GetUnloadObservable().DoOnCompleted(() => {

                if (PhoneInfo.ScreenType == eScreenType.Wide18_9) {
                    App.Instance.MainCamera.orthographicSize += 1;    
                }

                App.InitializeRecordTime();

                new LobbyPage(App);

            }).Subscribe();
        });
        OnDisposed.SubscribeOnce(startClick.Dispose);

        IDisposable initializer = Observable.FromCoroutine(gameInfoInit).Subscribe();
        OnDisposed.SubscribeOnce(initializer.Dispose);
    }
    
    /// <summary>
    /// Waits one frame, runs the platform step, starts the network step alongside it, and polls
    /// each frame on a throwaway GameObject until allProcessPassed. It then applies the remove-ads
    /// purchase to the banner setting only if the store is connected. A second poller waits for
    /// user data to finish loading and for a time result other than Unknown, then calls
    /// LetsGameBegin. Each poller destroys its own GameObject, which ends its per-frame
    /// subscription.
    /// </summary>
    IEnumerator gameInfoInit()
    {
        yield return null;

        // 플랫폼에 속한 초기화 작업 진행.
        InitializeByPlatform();

        // 네트워크에 의존해야 하는 작업 진행
        // IAP 초기화, 접근 관련 처리 루틴
        IDisposable initProcess = Observable.FromCoroutine(CheckNetworkDependedService).Subscribe();
        OnDisposed.SubscribeOnce(initProcess.Dispose);


        // Parenting under the scene object means the poller is also destroyed if the title scene
        // unloads first.
        GameObject waitForGSObj = new GameObject("Wait For Game Service");
        waitForGSObj.transform.SetParent(this.bind.transform);

        // 게임 서비스, IAP Module 초기화 완료되면 실행..
        waitForGSObj.UpdateAsObservable()
            .Where(x => { return allProcessPassed(); } )
            .First()
            .Subscribe(_ => {

                bind.InitGO.SetActive(false);
                App.InitializeUserProperty();

                if (App.InAppMgr.IsConnected)
                {
                    if(App.InAppMgr.IsRemoveAdsUser)
                    {
                        App.UserProperty.SetRemoveBanner();
                    }
                    else
                    {
                        App.UserProperty.SetRestoreBanner();
                    }
                }

                if(!App.CheckTime())
                {
                }

                GameObject waitForTimeObj = new GameObject("Wait For TimeCheck");
                waitForTimeObj.transform.SetParent(this.bind.transform);
                waitForTimeObj.UpdateAsObservable()
                    .Where(z => App.UserProperty.IsLoadProcessFinished)
                    .Where(y => App.TimeErrorCode != eErrorTime.Unknown)
                    .First()
                    .Subscribe(t => {
                        LetsGameBegin();
                        GameObject.Destroy(waitForTimeObj);
                    });
     
                GameObject.Destroy(waitForGSObj);
        });
    }

    /// <summary>
    /// 타이틀 -> 로비로 넘어가면서 실행 될 초기화 프로세스
    /// 1. 경과 시간에 따른 뉴비 스택 처리
    /// 2. App.CurrentScene을 타이틀로 이동
    /// 3. Blocker 처리
    /// </summary>
    protected virtual void LetsGameBegin()
    {        
        // Time since the last save feeds the newbie stack; for example, a save 2 hours ago passes
        // a 2-hour TimeSpan.
        System.TimeSpan elapsedTime = App.CurrentTime - App.UserProperty.LastSavedTime;
        App.UserProperty.AddNewbieStack(elapsedTime);

        App.CurrentScene = eScene.Title;
        App.Blocker.SetActive(false);

        App.RequestWaitBackkey = 0;
        App.LoadingCurtain.Process = 1f;

        App.GameServiceMgr.LoadAcheivementList();

        IDisposable starter = Observable.FromCoroutine(StartIntroAnimation).Subscribe();
        OnDisposed.SubscribeOnce(starter.Dispose);
    }

    /// <summary>
    /// 플랫폼에 의존하는 초기화 작업 수행.
    /// 즉, 오버라이딩 되어야 함.
    /// </summary>
    protected virtual void InitializeByPlatform() { }

    /// <summary>
    /// The base version ends at once and sets no flags, so without an override startup waits until
    /// ignoreIAPInit is set.
    /// </summary>
    protected virtual IEnumerator CheckNetworkDependedService()
    {
        yield return null;
    }

    /// <summary>
    /// ignoreIAPInit alone is enough; otherwise network, store and game service must all have
    /// passed. For example, network on and store passed but game service pending gives false.
    /// </summary>
    bool allProcessPassed() {
        if ((PhoneInfo.IsEnableNetwork && isIAPInitializePassed && isGSInitializePassed) || ignoreIAPInit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Connection-failure popup with three buttons: exit (hidden on iPhone), retry and skip. Retry
    /// and skip turn the blocker back on, and skip sets ignoreIAPInit so allProcessPassed succeeds.
    /// The exit window and the back key are given a callback that reopens this popup with the same
    /// retry action.
    /// </summary>
    protected void showRetryConnectPopup(Action onRetry)
    {
        App.Blocker.SetActive(false);

        UIWindowInfo info = new UIWindowInfo();

        info.Title = App.Lang.Word(0090000001);
        info.Content = App.Lang.Word(0090000012);

        if (Application.platform != RuntimePlatform.IPhonePlayer) {
            info.LBttnText = App.Lang.Word(90000003);
            info.LBActive = true;
            info.LBttnAction = () => {
                App.ShowGameExitWindow(()=>{ showRetryConnectPopup(onRetry); }, false);
            };
            info.UseMargin = true;
            info.MarginPos = 1;
        } else {
            info.LBActive = false;
        }

        info.MBActive = true;
        info.MBttnText = App.Lang.Word(90000005);
        info.MBttnAction = () => {
            App.Blocker.SetActive(true);
            // IAP 다시 초기화
            onRetry();
        };

        info.RBActive = true;
        info.RBttnText = App.Lang.Word(0090000004);
        info.RBttnAction = () => {
            App.Blocker.SetActive(true);
            ignoreIAPInit = true;
        };

        info.BackAction = () => {
            App.ShowGameExitWindow(()=>{ showRetryConnectPopup(onRetry); }, false);    
        };

        info.WidthSize = 155;
        info.HeightSize = 100;

        App.RequestWaitBackkey = 0;
        
        App.ShowPopupWindow(info);
    }

    public override void OnApplicationWakeUp()
    {
    }

    public override void OnApplicationFocusOut()
    {
    }

    /// <summary>
    /// Waits out any cross-promotion display and a short pause, then plays the intro. Users with
    /// Tutorial above 0 get the start button at once; others get it only after the 3.8-second intro
    /// wait and the 0.75-second logo delay.
    /// </summary>
    IEnumerator StartIntroAnimation()
    {
        while (App.IsShowingCrossPromotion)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.33f);

        if(App.UserProperty.Tutorial > 0)
        {
            bind.StartButton.gameObject.SetActive(true);
        }

        bind.BlackMask.gameObject.SetActive(false);

        bind.IntroAni.SetBool("StartIntro", true);
        App.Sound.Bgm.Change("Title", 0f, true);

        float elapsed = 0f;
        while(elapsed < 3.8f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        bind.LogoAni.SetBool("StartLogoIntro", true);
        yield return new WaitForSeconds(0.75f);

        bind.StartButton.gameObject.SetActive(true);
    }
}
