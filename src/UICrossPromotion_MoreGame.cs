/*
 * Runs a cross-promotion window that lists other games from patch data. Start hides the object
 * when there is no network, otherwise it hides the window and wires the Close, Start and More
 * buttons. When the patcher calls OnPatchCompleted, the patch entries are mapped onto the button
 * sets and the window is shown. Showing hides the banner ad and disables touch. SelfHide reverses
 * both, clears the showing flag and runs the optional Reaction callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class UICrossPromotion_MoreGame : MonoBehaviour, IMgPatchListner
{
    private class GameInfo
    {
        public Sprite Icon;
        public string MarketURL;
        public bool IsInstalled;

        public string IconDownloadURL;

        public string[] AllowCountryList;
        public string[] DenyCountryList;

        /// <summary>
        /// A list counts as empty only when it holds exactly one null or empty string, which is
        /// what splitting an empty string gives; a zero-length array returns false.
        /// </summary>
        public bool IsAllowListEmpty
        {
            get
            {
                if (this.AllowCountryList.Length == 1 && string.IsNullOrEmpty(this.AllowCountryList[0]))
                    return true;

                return false;
            }
        }

        public bool IsDenyListEmpty
        {
            get
            {
                if (this.DenyCountryList.Length == 1 && String.IsNullOrEmpty(this.DenyCountryList[0]))
                    return true;

                return false;
            }
        }
    }

    [Serializable]
    public class ButtonSet
    {
        public GameObject ParentObj;
        
        public Button GoMarketButton;
        public GameObject GotItObj;
    }

    public CanvasScaler SelfCanvasScaler;
    public GameObject MoreGameWindow;
    public Image Background;
    public Button StartButton;
    public Button MoreButton;
    public Button Close;

    [SerializeField]
    public ButtonSet[] GameButtons;

    private string countryISO;
    private List<string> candidList = new List<string>();

    public Dictionary<string, MgPatchData> PatchList { get; set; }
    public Action Reaction { get; set; }
    
    IEnumerator Start()
    {
        if (!PhoneInfo.IsEnableNetwork)
        {
            SelfHide();
            yield break;
        }

        var app = App.Instance;
        
        app.IsLoadedCrossPromotion_MoreGame = false;
        MoreGameWindow.SetActive(false);
        
        countryISO = app.GetNativeInfo.CountryISOCode.ToUpper();

        // First().Repeat() handles one click and then resubscribes, so each later click is handled
        // as well.
        Close.OnClickAsObservable().First()
            .Repeat()
            .Subscribe(_ =>
            {
                SelfHide();
            });

        StartButton.OnClickAsObservable().First()
            .Repeat()
            .Subscribe(_ =>
            {
                SelfHide();
            });

        MoreButton.OnClickAsObservable().First()
            .Repeat()
            .Subscribe(_ =>
            {
                app.OpenVelrovoMoreGames();
            });
    }

    public void ShowMoreGame()
    {
        if (App.Instance.ADs.IsBannerLoaded)
            App.Instance.ADs.Banner.Hide();

        // An 18:9 screen matches the canvas to width (0), while every other screen type matches to
        // height (1).
        if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
            SelfCanvasScaler.matchWidthOrHeight = 0f;
        else
            SelfCanvasScaler.matchWidthOrHeight = 1f;

        App.Instance.IsShowingCrossPromotion = true;
        App.Instance.IsLoadedCrossPromotion_MoreGame = true;

        gameObject.SetActive(true);
        MoreGameWindow.SetActive(true);

        App.Instance.SetZombieDisableTouch();
    }

    private void LoadMoreGame()
    {
        var _patch_enum = PatchList.GetEnumerator();

        // Dictionary enumeration order decides which patch goes on which button, and filling stops
        // when either side runs out. Buttons without a patch keep their earlier state, and extra
        // patches are ignored.
        for (int i = 0; i < GameButtons.Length; ++i)
        {
            //! DLC쪽에서 갯수가 부족하거나 등록된 갯수보다 많을 수 있기 때문에 검사한다.
            if (!_patch_enum.MoveNext())
            {
                return;
            }

            SetButtonSet(GameButtons[i], _patch_enum.Current);
        }
    }

    private void SetButtonSet(ButtonSet kButtonSet, KeyValuePair<string, MgPatchData> pair)
    {
        var _goMarketButton = kButtonSet.GoMarketButton;
        var _myImage = _goMarketButton.image;
        var _colors = _goMarketButton.colors;

        MgPatchData p = pair.Value;
        var _bIsInstalled = p.IsInstalled;
        
        _myImage.sprite = p.Icon;

        // Old listeners are removed first so a repeated load does not stack several store-open
        // handlers on one button.
        _goMarketButton.onClick.RemoveAllListeners();
        _goMarketButton.onClick.AddListener(() =>
        {
            Application.OpenURL(p.StoreUrl);
        });


        // Installed games show the got-it marker and the button's disabled tint, but their button
        // still opens the store URL.
        kButtonSet.GotItObj.SetActive(_bIsInstalled);
        _myImage.color = _bIsInstalled ? _colors.disabledColor : _colors.normalColor;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Hides the promotion when the app is paused while this object is active.
        if (gameObject.activeSelf && pauseStatus)
            SelfHide();
    }

    public void SelfHide()
    {
        App.Instance.SetZombieEnableTouch();

        // The showing flag is cleared only if the window was actually open, so hiding an already
        // hidden window leaves the flag alone.
        if (MoreGameWindow.activeSelf)
        {
            App.Instance.IsShowingCrossPromotion = false;
        }

        MoreGameWindow.SetActive(false);
        gameObject.SetActive(false);

        if (App.Instance.ADs.IsBannerLoaded)
            App.Instance.ADs.Banner.Show();

        if(Reaction != null)
        {
            Reaction();
        }
    }

    /// <summary>
    /// The patch result is not checked, so the window is loaded and shown even after a failed
    /// patch, using whatever PatchList holds.
    /// </summary>
    public void OnPatchCompleted(EMgPatcherResult eResult)
    {
        LoadMoreGame();
        ShowMoreGame();
    }
}
