using UnityEngine;
using System;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public partial class LobbyPage : App.Page {
    void bindMainGUI()
    {
        // The Where filter drops clicks while the button is disabled, so a second config popup
        // cannot open from this button.
        bind.ConfigButton.OnClickAsObservable().Where(x => bind.ConfigButton.enabled).Subscribe(_ =>
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_OptionPopUp", 0, false);

            ConfigWindow window = App.OpenChildPopup<ConfigWindow>("0101_Config", false);
            // When the popup closes, the next click only re-enables the button and opens nothing;
            // a later click opens the window again.
            window.OnClose += () =>
            {
                // 어차피 설정창을 띄우지 못하게 처리했으니까
                // 콜백함수는 전달할 필요 없음
                bind.ConfigButton.OnClickAsObservable().First().Subscribe(x =>
                {
                    bind.ConfigButton.enabled = true;
                });
            };
        });

        // Captured by the pause lambda, so the paused state persists across calls for the life of
        // this page.
        bool pause = false;
        HUDView view = App.GetUIView<HUDView>(eUIViews.HUD);
        view.SetPauseAction(()=>{
            pause = !pause;
            if (pause)
                Time.timeScale = 0f;
            else
                Time.timeScale = App.TimeScaleProperty;
        });


        updateAgo();
        bind.BottomBarView.Initialize();
        // Resets the time scale when the page is disposed, so a page closed while paused does not
        // leave the game frozen.
        OnDisposed.Subscribe(_ => {
            Time.timeScale = 1f;
        });
    }
}
