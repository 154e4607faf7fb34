using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One candidate row of the dispatch window; Check shows that its creature is chosen.
/// </summary>
public class UIDispatchItem : MonoBehaviour {

	public Button SelectButton;
	public Text Name;
	public GameObject Check;
}
