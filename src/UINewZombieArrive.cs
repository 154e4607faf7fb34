using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window for a creature type made for the first time: shows the reward, and its close button
/// grants it.
/// </summary>
public class UINewZombieArrive : MonoBehaviour {
	// ------------------------------------------------------------------
	public Text RewardText;
	public Button CloseButton;
	// ------------------------------------------------------------------
	private bool isArrived = false;
	// ------------------------------------------------------------------
	private void Awake() {
		// Hidden until a new creature arrives.
		if(!isArrived) {
			gameObject.SetActive(false);
		}
	}
	// ------------------------------------------------------------------
	public void NewZombieArrived(int reward, Action gainReward) {
		this.isArrived = true;
		this.RewardText.text = string.Format("{0:#,##0}", reward);
		this.CloseButton.onClick.RemoveAllListeners();
		this.CloseButton.onClick.AddListener(() => {
			gainReward();
			gameObject.SetActive(false);
		});
		gameObject.SetActive(true);
	}
	// ------------------------------------------------------------------
}
