/*
 * Holds the Inspector references that the battle scene's code reads: canvas, banner, curtain
 * effects, launcher, game-over and exit panels, stage and currency texts, attack controls, boss
 * alerts and buff sliders. The only logic is in Awake, which reshapes the banner background's look
 * list before other scripts use it. The fields default to null, so each one must be assigned in
 * the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Scene_Battle : MonoBehaviour
{
    public Canvas UICanvas = null;
    public SetUIBoundsForiPhoneX UIBounds = null;

    public Button ExitGameBttn = null;
    public RectTransform TopBannerGuide = null;

    public CurtainFX CurtainFX = null;
    public CurtainFX BattleCloseFX = null;
    // ------------------------------------------------------------------
    // ------------------------------------------------------------------
    public Text StageCount = null;
    public ZombieLauncher Launcher = null;
    public UIGameOver GameOverUI = null;
    public UIExitGame ExitGameUI = null;
    public UIExitGame ShowdownExitGameUI = null;
    // ------------------------------------------------------------------
    // ------------------------------------------------------------------
    public Text GoldText = null;
    public Text GemText = null;
    public UIAutoAttack AutoAttackUI = null;
    public UIAllAttack AllAttackUI = null;
    public StageMover StageMove = null;
    public UIZombieStandChange StandChanger = null;
    public UIBossAlert BossAlert = null;
    public UIBossClear BossClear = null;
    // ------------------------------------------------------------------
    // ------------------------------------------------------------------
    [Space(10)]
    public Slider BuffGoldSlider = null;
    public Slider BuffAtkSlider = null;
    public Slider BuffSpdSlider = null;
    public Slider BonusAtkSlider = null;
    public Slider BonusSpdSlider = null;
    [Space(10)]
    public UIShowdownComplete ShowdownCompleteUI = null;
    [Space(10)]
    public UIBannerBackImage BannerBack = null;
    [Space(10)]
    public RectTransform[] ScreenOverlay = null;

    // The blank scene gives BackSet one look; the banner placeholder picks one of two.
    void Awake()
    {
        // BackSet must hold at least one entry when Awake runs. Its first look is kept, any later
        // entries are dropped, and a default-constructed SpriteColorSet becomes the second look.
        BannerBack.BackSet = new[] { BannerBack.BackSet[0], new UIBannerBackImage.SpriteColorSet() };
    }
}
