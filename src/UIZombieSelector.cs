/*
 * Lets the player toggle new zombie creation between the default zombie and the upgrade zombie
 * (GameData.NewbieID). The selector and the trash object are shown only once the
 * DeadlyMachineUpgrade product level is above zero. Initialize sets both icons and the visibility,
 * and StartSwitch does nothing until Initialize has run. StartSwitch flips
 * UserProperty.ActiveCreatorUpgrade, shows a splash naming the now-current zombie, swaps the icons
 * and then raises OnChanged for subscribers such as the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZombieSelector : MonoBehaviour {
	// -----------------------------------------------------------
	public Button SelectButton;
	public Image DefaultZombieIcon;
	public Image UpgradeZombieIcon;
	public GameObject ZombieTrash;
	// -----------------------------------------------------------
	private bool isInitialized = false;
	// -----------------------------------------------------------
	private Broadcaster.MIC onChanged = new Broadcaster.MIC();
	/// <summary>
	/// The Vector2 values widen to Vector3 with z = 0. They are base anchored positions, and a
	/// per-ID offset from LobbyPage is added to each.
	/// </summary>
	private Vector3 defaultIconPos = new Vector2(0, 1f);
	private Vector3 upgradeIconPos = new Vector2(0, 2.25f);
	// -----------------------------------------------------------
	// Properties
	// -----------------------------------------------------------
	public Broadcaster OnChanged {
		get{ return onChanged.Broadcaster; }
	}
	private App App {
		get{ return App.Instance; }
	}
	private bool isEnableSelector {
		get{ return upgradeLv > 0; }
	}
	private int upgradeLv {
		get{ return this.App.UserProperty.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade]; }
	}
	private int upgradeZombieID {
		get{ return this.App.GameData.NewbieID; }
	}
	private int currentZombieID{
		get{
			// The upgrade zombie is used only when both the upgrade is unlocked and the user has
			// it switched on; otherwise the default ID is returned.
			if (isEnableSelector && this.App.UserProperty.ActiveCreatorUpgrade){
				return this.upgradeZombieID;
			}
			return this.App.GameData.DefaultZombieID;
		}
	}
	// -----------------------------------------------------------
	public void Initialize(){
		int defaultID = this.App.GameData.DefaultZombieID;
		Sprite defaultIcon = App.Instance.ZomElements.GetIcon(defaultID);
		this.DefaultZombieIcon.sprite = defaultIcon;
		this.DefaultZombieIcon.rectTransform.anchoredPosition = defaultIconPos + LobbyPage.GetAdjustZombieIconPosition(defaultID);

		this.SetUpgradeIcon();
		this.SetShowSelector();		
		this.isInitialized = true;
	}
	// -----------------------------------------------------------
	/// <summary>
	/// 크리에이터/좀비X 전환 스타트
	/// </summary>
	public void StartSwitch(){
		if(!this.isInitialized) return;
		// The flag is flipped first, so currentZombieID in the splash text resolves to the zombie
		// just switched to. That ID doubles as the word key whose text fills the format's
		// placeholder.
		this.App.UserProperty.ActiveCreatorUpgrade = !this.App.UserProperty.ActiveCreatorUpgrade;
		// Switch 시 SplashText 내용 전환
		string switchText = App.Instance.Lang.Word(99999900);
		switchText = string.Format(switchText, App.Instance.Lang.Word(currentZombieID));
		App.Instance.ShowSplash(switchText);

		if(this.App.UserProperty.ActiveCreatorUpgrade){
			App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
			this.DefaultZombieIcon.gameObject.SetActive(false);
			this.UpgradeZombieIcon.gameObject.SetActive(true);
		}
		else{
			App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
			this.DefaultZombieIcon.gameObject.SetActive(true);
			this.UpgradeZombieIcon.gameObject.SetActive(false);
		}
		// Listeners are notified only after the flag and icons are updated, so they read the new
		// state.
		this.onChanged.Say();
	}
	// -----------------------------------------------------------
	/// <summary>
	/// 셀렉터 노출 여부 갱신
	/// </summary>
	public void SetShowSelector(){
		// When locked, the whole selector and the trash object are hidden. When unlocked, the icon
		// shown follows the stored flag, so the view matches after a reload.
		if(this.isEnableSelector){
			gameObject.SetActive(true);
			this.ZombieTrash.SetActive(true);
			if(this.App.UserProperty.ActiveCreatorUpgrade){
				this.DefaultZombieIcon.gameObject.SetActive(false);
				this.UpgradeZombieIcon.gameObject.SetActive(true);				
			}
			else{
				this.DefaultZombieIcon.gameObject.SetActive(true);
				this.UpgradeZombieIcon.gameObject.SetActive(false);		
			}
		}
		else{
			gameObject.SetActive(false);
			this.ZombieTrash.SetActive(false);
		}
	}
	// -----------------------------------------------------------
	public void SetUpgradeIcon(){
		Sprite upgradeIcon = App.Instance.ZomElements.GetIcon(this.upgradeZombieID);
		this.UpgradeZombieIcon.sprite = upgradeIcon;
		// The upgrade icon uses its own base position plus the same per-ID adjustment as the
		// default icon.
		this.UpgradeZombieIcon.rectTransform.anchoredPosition = this.upgradeIconPos + LobbyPage.GetAdjustZombieIconPosition(this.upgradeZombieID);
	}
}
