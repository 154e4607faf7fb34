using UnityEngine;

/// <summary>
/// Shared UI sprites: the extended lobby floor and the candy shop icons (each named after its
/// product ID).
/// </summary>
public class UIElements : MonoBehaviour {
	// ------------------------------------------------------------------
	public Sprite ExtendLobbySprite;
	public Sprite[] CandyShopIcons;
	// ------------------------------------------------------------------
	public Sprite GetIconCandyShop(string productID) {
		for(int i = 0; i < CandyShopIcons.Length; i++) {
			if(CandyShopIcons[i].name == productID) {
				return CandyShopIcons[i];
			}
		}
		return null;
	}
	// ------------------------------------------------------------------
}
