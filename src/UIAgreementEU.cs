/*
 * Shows a consent window and records acceptance in both App and PhoneInfo when Agree is pressed.
 * Enabling the object fades the window in, blocks back-key handling until the fade ends, then
 * pushes a back-key action that closes it. If no quit-alert window is assigned, it runs in a
 * single-shot mode where Escape or Close quits the application. Otherwise Disagree leads to a
 * quit-alert window, and QuitYes clears acceptance and fades to a final window. Every close path
 * fades the window out and then deactivates the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class UIAgreementEU : MonoBehaviour {

    public Button Agree;
    public Button Disagree;
    public Button Close;
    public Button LearnMore;

    public CanvasScaler Scaler;

    public GameObject AgreeWindowObj;

    public GameObject QuitAlertWindowObj;
    public GameObject QuitFinalWindowObj;
    public Button QuitLearnMore;
    
    public Button QuitYes;
    public Button QuitNo;

    IDisposable checkBackKey;

    private void Awake()
    {
        // The canvas camera is assigned only when a scaler is set, so a prefab without a scaler
        // keeps its own canvas camera.
        if (null != Scaler)
        {
            Scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;

            var canvas = GetComponent<Canvas>();
            canvas.worldCamera = App.Instance.MainCamera;
        }
    }

    // Use this for initialization
    void Start () {
		
        // Agreeing sets both flags before closing, and CloseAgreeWindow pops the back-key action
        // pushed in OnEnable.
        Agree.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            App.Instance.IsAgreedEU = true;
            PhoneInfo.IsEUAgreementAccepted = true;

            CloseAgreeWindow();
            
        });

        LearnMore.onClick.AddListener(() =>
        {
            SendToLearnMore();
        });

        // With no quit-alert window, only Agree, LearnMore and this quit path are wired; Disagree
        // and the Quit buttons get no listeners.
        if(null == QuitAlertWindowObj)
        {
            //! SingleShotMode
            checkBackKey = this.UpdateAsObservable()
                    .Where(x => Input.GetKeyDown(KeyCode.Escape))
                    .Subscribe(_ =>
                    {
                        Close.onClick.Invoke();
                    });

            // The early return skips the Close listener below, so in this mode Close quits the
            // application instead of fading the window out.
            Close.onClick.AddListener(() =>
            {
                Application.Quit();
            });
            return;
        }

        Disagree.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");

            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

            App.Instance.FadeOutWindow(AgreeWindowObj).Subscribe(_ =>
            {
                App.Instance.FadeInWindow(QuitAlertWindowObj).Subscribe(q =>
                {
                    // While the quit alert is showing, back fades it out, deactivates the object
                    // and pops this entry.
                    App.Instance.BackKeyExecute.Push(() =>
                    {
                        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

                        App.Instance.FadeOutWindow(QuitAlertWindowObj).Subscribe(x =>
                        {
                            gameObject.SetActive(false);
                        });
                        App.Instance.BackKeyExecute.Pop();
                    });
                });
            });
        });

        Close.onClick.AddListener(() =>
        {
            CloseAgreeWindow();
        });

        QuitLearnMore.onClick.AddListener(() =>
        {
            SendToLearnMore();
        });

        // No runs the top back-key action, the same as pressing back while the quit alert is up.
        QuitNo.onClick.AddListener(() =>
        {
            var escAction = App.Instance.BackKeyExecute.Pop();
            escAction();            
        });

        QuitYes.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            // This increment has no matching decrement in this class, so back-key handling stays
            // blocked while the final window is shown.
            App.Instance.RequestWaitBackkey++;

            PhoneInfo.IsEUAgreementAccepted = false;
            App.Instance.FadeOutWindow(QuitAlertWindowObj).Subscribe(_ =>
            {
                App.Instance.FadeInWindow(QuitFinalWindowObj).Subscribe();
            });
        });
    }

    private void SendToLearnMore()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/iosdesc.html");
        }
        else
        {
            Application.OpenURL("http://gdprinfo.example:33364/GdprServer/aosdesc.html");
        }
    }

    /// <summary>
    /// When useBackKey is true the call comes from the back-key action pushed in OnEnable, so the
    /// pop is skipped here; a button-driven close passes false and pops that entry itself.
    /// </summary>
    private void CloseAgreeWindow(bool useBackKey = false)
    {
        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

        App.Instance.FadeOutWindow(AgreeWindowObj).Subscribe(_ =>
        {
            gameObject.SetActive(false);
        });

        if (!useBackKey)
            App.Instance.BackKeyExecute.Pop();
    }

    private void OnEnable()
    {
        // Raises the back-key wait count for the length of the fade-in; the callback lowers it
        // again and only then registers the close action.
        App.Instance.RequestWaitBackkey++;

        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        App.Instance.FadeInWindow(AgreeWindowObj).Subscribe(_ =>
        {
            App.Instance.RequestWaitBackkey--;

            App.Instance.BackKeyExecute.Push(() =>
            {
                CloseAgreeWindow(true);
            });
        });

        // Both quit windows start hidden so every activation opens on the agreement window.
        if(null != QuitAlertWindowObj)
        {
            QuitAlertWindowObj.SetActive(false);
            QuitFinalWindowObj.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // The Escape subscription exists only in single-shot mode, hence the null check.
        if (checkBackKey != null)
            checkBackKey.Dispose();

        AgreeWindowObj.SetActive(false);

        if(null != QuitAlertWindowObj)
        {
            QuitAlertWindowObj.SetActive(false);
            QuitFinalWindowObj.SetActive(false);
        }
    }
}
