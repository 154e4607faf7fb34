using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds an inspector reference to the text that shows a buff icon's time.
/// </summary>
public class UIBuffIconWithTime : MonoBehaviour {

    public Text Time;


}
