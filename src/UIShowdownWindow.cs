using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the showdown stages; the lobby masks the cleared ones and starts the chosen one.
/// </summary>
public class UIShowdownWindow : MonoBehaviour {

	public Button BackgroundBttn;
	public List<UIShowdownItem> Items;

	/// <summary>
	/// One item per showdown of GameData.ShowdownStageIDs. Items[0] serves as the first item and
	/// the model of the others.
	/// </summary>
	public void InitShowdownItems() {
		List<int> stageIDs = App.Instance.GameData.ShowdownStageIDs;

		UIShowdownItem baseItem = this.Items[0];
		for (int i = 0; i < stageIDs.Count; i++) {
			UIShowdownItem item = baseItem;
			if (i > 0) {
				GameObject newItem = UnityEngine.Object.Instantiate(baseItem.gameObject);
				newItem.transform.SetParent(baseItem.transform.parent);
				newItem.transform.localScale = Vector3.one;
				item = newItem.GetComponent<UIShowdownItem>();
				this.Items.Add(item);
			}

			item.StartStageID = stageIDs[i];
			item.gameObject.name = string.Format("Item ({0})", i + 1);
			// The button is named after its stage so it can be clicked by name.
			item.Button.gameObject.name = string.Format("Showdown{0}", stageIDs[i]);
			item.StageText.text = stageIDs[i].ToString();
		}
	}
}
