using System;
using UnityEngine;
using UniRx;

/// <summary>
/// The battle of the stage the lobby asked for. The battle itself is not part of these files: the
/// page loads the battle scene, shows the requested stage, and its exit button takes the player
/// back to the lobby.
/// </summary>
public class BattlePage : App.Page
{
    protected Scene_Battle bind;

    SceneAsset<Scene_Battle> mainAsset = new SceneAsset<Scene_Battle>("Scene_Battle");

    public BattlePage(App app) : base(app)
    {
        mainAsset.GetLoadObservable().DoOnCompleted(initializeUIs).Subscribe();

        App.CurrentScene = eScene.Battle;
    }

    /// <summary>
    /// The stage the lobby asked for.
    /// </summary>
    protected virtual int RequestedStage
    {
        get { return App.GameData.RequestStartStage; }
    }

    void initializeUIs()
    {
        bind = mainAsset.Bind;
        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();

        bind.StageCount.text = RequestedStage.ToString();

        IDisposable exitClick = bind.ExitGameBttn.OnClickAsObservable().First().Subscribe(_ =>
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
            mainAsset.GetUnloadObservable().DoOnCompleted(() =>
            {
                new LobbyPage(App);
            }).Subscribe();
        });
        OnDisposed.SubscribeOnce(exitClick.Dispose);
    }
}
