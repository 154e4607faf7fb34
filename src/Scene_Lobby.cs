/*
 * Holds the lobby scene's inspector references and, on Awake, rearranges the scene's objects once
 * before use. Awake moves popup pieces under their group objects through the helper under, then
 * replaces the selector's trash object and the tutorial's selector with the lobby's own instances,
 * destroying the replaced objects. It finishes by hooking the selector button to StartSwitch and
 * hiding two popups.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the lobby scene: the references LobbyPage binds to.
/// </summary>
public class Scene_Lobby : MonoBehaviour {
	public Canvas UICanvas;
	public RectTransform TopBannerGuide;
	public Transform LobbyFloor;
	public SpriteRenderer LobbyFloorRenderer;
	public Transform OverloadFXPos;
	public Transform NewbieStartDummy;
	public Transform NewbieBoundDummy;
	/// <summary>
	/// These initializers only take effect when the scene has no serialized value for the field:
	/// 0.25, 0.55, 1 gives a blue tone and 0.3, 0.8, 0.3 a green one, both with alpha 1.
	/// </summary>
	public Color BaseEnableColorB = new Color(0.25f, 0.55f, 1f);
	public Color BaseEnableColorG = new Color(0.3f, 0.8f, 0.3f);
	public Animation ResearchAnimation;
	public Animator NewbieButtonAni;
	public ScrollRect GPGSGroup;
	public Text GoldText;
	public Text GemText;
	public Text CurrentStackText;
	public Text MaxStackText;
	public Text CurrentZomCountText;
	public Text MaxZombieCountText;
	public Text DispatchRemainTime;
	public Text AutoProductMsg;
	public Text AutoCompositeMsg;
	public Slider BasicProductSlider;
	public Slider AutoProductSlider;
	public Slider AutoCompositeSlider;
	public GameObject AutoProductObj;
	public GameObject AutoCompositeObj;
	public GameObject SubResearchButtonParent;
	public GameObject RewardsParent;
	public GameObject RewardNoticeIcon;
	public GameObject NoticeRewardAchieve;
	public GameObject NoticeRewardLibZom;
	public GameObject NoticeRewardLibMon;
	public GameObject RewardsButtonAlarmIcon;
	public GameObject FirmingProductLock;
	public GameObject FirmingBattleLock;
	public GameObject InventionLock;
	public GameObject ShowSpecialEvent;
	public UICandyShop CandyShopUI;
	public UIBuyCandyCompletePopup CandyReceivePopup;
	public UIBuffIconWithTime BuffIconGold;
	public UIBuffIconWithTime BuffIconAttack;
	public UIBuffIconWithTime BuffIconSpeed;
	public UIAchievement AchieveUI;
	public UIAccountLevelUp AccountLevelUpUI;
	public UIAwareness AwarenessUI;
	public UIFirmingZombie FirmingZombieUI;
	public UIFirmingBattle FirmingBattleUI;
	public UIFirmingProduct FirmingProductUI;
	public UIInvention InventionUI;
	public UIDispatch DispatchUI;
	public UIDispatchCancel DispatchCancelUI;
	public UIDispatchComplete DispatchCompleteUI;
	public UILibraryZombie LibraryZombieUI;
	public UILibraryMonster LibraryMonsterUI;
	public UIQuest QuestUI;
	public UIShowdownButton ShowdownButton;
	public UIShowdownWindow ShowdownWindow;
	public UIOption OptionUI;
	public UIReport ReportUI;
	public UINewZombieArrive NewZombieArriveUI;
	public StageSelector StageSelectUI;
	public UIZombieSelector CreateSelector;
	public UIZombieSelectorTutorial CreateSelctorTutorial;
	public Button ToBattleButton;
	public Button NewbieButton;
	public Button RewardsButton;
	public Button AchieveButton;
	public Button LibraryZombieButton;
	public Button LibraryMonsterButton;
	public Button CandyShopButton;
	public Button GameServiceButton;
	public Button LeaderboardButton;
	public Button AchivementButton;
	public Button MoreGames;
	public Button ConfigButton;
	public Button AutoProductBttn;
	public Button AutoCompositeBttn;
	public Button QuestButton;
	public Button ResearchButton;
	public Button FirmingBackButton;
	public Button RewardsBackButton;
	public Button CandyBackButton;
	public Button FirmingZombieButton;
	public Button FirmingBattleButton;
	public Button FirmingProductButton;
	public Button InventionButton;
	public Button DispatchButton;
	public Button DispatchBackButton;
	public Button ReportButton;
	public Button VerScrollGuide;
	public Button StandLineButton;
	public Button NoticeButton;
	public GameObject StandLineGroup;
	public UIZombieTrash ZombieTrash;
	public UIChangeInfoByCountry CandyShopInfo;

	// 빈 씬이 모르는 배치: 줄서기 버튼은 자기 그룹 아래, 생성기의 휴지통은 휴지통 컴포넌트를 가진다.
	// 생성기 튜토리얼은 자기 오브젝트를 켜고 끄며 생성기를 지켜보고, 생성기 버튼은 전환을 부른다.
	// 로비가 스스로 여는 팝업은 씬에 꺼진 채 저장된다. 국가별 안내는 캔디 상점 안에 있다.
	// 팝업이 켜고 끄는 그룹은 자기 부품을 품는다. 좀비 강화 줄과 특성 패널은 높이를 가진다.
	void Awake() {
		CandyShopInfo.transform.SetParent(CandyShopUI.transform);
		StandLineButton.transform.SetParent(StandLineGroup.transform);
		UIAccountLevelUp levelUp = AccountLevelUpUI;
		// The ad button, title and description become children of PlayADObj, so turning that one
		// object on or off shows or hides all of them together.
		under(levelUp.PlayADObj, levelUp.PlayADBttn, levelUp.PlayADTitle, levelUp.PlayADDescript);
		under(levelUp.BonusObject, levelUp.BonusGold, levelUp.BonusGem);
		under(levelUp.AddInfoObject, levelUp.AddInfoText);
		UIFirmingZombieItem row = FirmingZombieUI.Item;
		under(row.TraitObj, row.TraitName, row.TraitDiscript, row.TraitLevelUpGem, row.TraitChangeButton);
		// An x of 0 keeps the width equal to the anchors' span. A y of 160 is the row's full
		// height when its vertical anchors coincide, and the trait panel takes 100 of that.
		row.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 160f);
		row.TraitObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 100f);
		under(DispatchCompleteUI.BonusObj, DispatchCompleteUI.BonusGold);
		// The selector's own trash object is destroyed before the reference is pointed at the
		// lobby's shared trash, so only one trash object remains.
		Destroy(CreateSelector.ZombieTrash);
		CreateSelector.ZombieTrash = ZombieTrash.gameObject;
		CreateSelctorTutorial.TutorialParent = CreateSelctorTutorial.gameObject;
		// Destroy is deferred to the end of the frame, so the old selector still exists for the
		// rest of Awake. The assignment after it leaves the tutorial watching the lobby's selector
		// instead.
		Destroy(CreateSelctorTutorial.Selector.gameObject);
		CreateSelctorTutorial.Selector = CreateSelector;
		// AddListener appends, so StartSwitch runs on each click together with any listeners
		// already set on the button in the scene.
		CreateSelector.SelectButton.onClick.AddListener(CreateSelector.StartSwitch);
		// Both popups start hidden, so they appear only when the lobby later turns them on.
		CandyReceivePopup.gameObject.SetActive(false);
		DispatchCancelUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// Calls SetParent with its single argument, so each part keeps its world position under the
	/// new parent. An empty list moves nothing, and a null part throws before the parts after it
	/// are moved.
	/// </summary>
	static void under(GameObject group, params Component[] parts) {
		foreach (Component part in parts)
			part.transform.SetParent(group.transform);
	}
}
