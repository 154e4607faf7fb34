using System;
using UnityEngine;
using UniRx;

/// <summary>
/// Plays a rewarded ad for a locked auto production or auto composite, grants what the lobby's
/// free boost grants when the ad rewards, then goes back to the lobby.
/// </summary>
public class WatchADPage : App.Page
{
    public class GoArg
    {
        public eProductFirmType RewardType;
        /// <summary>
        /// The argument of the page the offer came from (the auto produce offer's target).
        /// </summary>
        public object AnotherGoArg;
    }

    GoArg arg;

    public WatchADPage(App app) : base(app)
    {
        arg = (GoArg)App.PageArg;

        requestRewardAD();
    }

    // As the lobby's rewarded ads: without banners (ads removed) and in the editor the reward comes
    // without an ad.
    void requestRewardAD()
    {
        App.Blocker.SetActive(true);
        App.RequestWaitBackkey++;

        if (App.UserProperty.AllowADBanner == false || Application.isEditor)
        {
            onADFinished(0);
            return;
        }

        if (!PhoneInfo.IsEnableNetwork)
        {
            onADFinished(2);
            return;
        }

        App.ADs.ShowRewardAD(onADFinished);
    }

    // The codes of ADsManager: 0 rewarded, 1 closed early, 2 not ready, 4 failed to load (granted
    // with a notice, as the lobby does).
    void onADFinished(int eCode)
    {
        App.LastSeenInterstitialADTime = App.CurrentTime;

        if (eCode == 0)
        {
            grantReward();
        }
        else if (eCode == 4)
        {
            App.ShowSplash(App.Lang.Word(401002));
            grantReward();
        }
        else
        {
            App.ShowSplash(App.Lang.Word(eCode == 1 ? 401000 : 401001));
            App.Sound.Fx.Play(eSFXType.UI, "UI_Error", 0f);
        }

        App.Sound.Bgm.Resume(0.1f);
        App.Blocker.SetActive(false);
        App.RequestWaitBackkey--;

        backToLobby();
    }

    /// <summary>
    /// The free boost: its use is stamped and the production time filled.
    /// </summary>
    void grantReward()
    {
        UserProperty up = App.UserProperty;

        if (arg.RewardType == eProductFirmType.AutoProductTime)
        {
            up.CoolTimeDic[eCoolTime.AutoProductFreeBoost] = App.CurrentTime;
            up.AutoProductTime = App.GameData.AutoProductTime;
        }
        else if (arg.RewardType == eProductFirmType.AutoCompositeTime)
        {
            up.AutoCompositeTimer = App.GameData.AutoCompositeTime;
        }

        up.SaveAllData();
    }

    // The lobby's scene is still loaded under this page: it is unloaded before a new lobby loads.
    void backToLobby()
    {
        new SceneAsset<Scene_Lobby>("Scene_Lobby").GetUnloadObservable().DoOnCompleted(() =>
        {
            App.BackKeyExecute.Clear();
            App.RequestWaitBackkey = 0;
            new LobbyPage(App);
        }).Subscribe();
    }
}
