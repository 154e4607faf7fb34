using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Option window with two switches, music and sound effects. A switch's image shows its state:
/// its normal colour when on, grey when off.
/// </summary>
public class UIOption : MonoBehaviour {

	public Button BackgroundBttn;
	public Button BgmButton;
	public Button SfxButton;

	// The lobby starts its music on every visit, so the music switch starts on with it.
	private bool isBgmOn = true;
	private List<IDisposable> switchCancelers = new List<IDisposable>();

	private bool isSfxOn {
		get { return App.Instance.Sound.Fx.Volumn > 0f; }
	}

	/// <summary>
	/// Colours the switches by their current state before the window shows.
	/// </summary>
	public void SpriteColorInitialize() {
		applyColor(this.BgmButton, this.isBgmOn);
		applyColor(this.SfxButton, this.isSfxOn);
	}

	/// <summary>
	/// Called once the window has faded in: the switches answer from then until it closes.
	/// </summary>
	public void OpenWindow() {
		this.switchCancelers.Add(this.BgmButton.OnClickAsObservable().Subscribe(_ => switchBgm()));
		this.switchCancelers.Add(this.SfxButton.OnClickAsObservable().Subscribe(_ => switchSfx()));
	}

	private void OnDisable() {
		foreach (IDisposable canceler in this.switchCancelers)
			canceler.Dispose();
		this.switchCancelers.Clear();
	}

	private void switchBgm() {
		this.isBgmOn = !this.isBgmOn;
		if (this.isBgmOn)
			App.Instance.Sound.Bgm.Resume(0f);
		else
			App.Instance.Sound.Bgm.Pause(0f);
		applyColor(this.BgmButton, this.isBgmOn);
	}

	private void switchSfx() {
		App.Instance.Sound.Fx.Volumn = this.isSfxOn ? 0f : 1f;
		applyColor(this.SfxButton, this.isSfxOn);
	}

	private static void applyColor(Button button, bool isOn) {
		button.image.color = isOn ? button.colors.normalColor : Color.gray;
	}
}
