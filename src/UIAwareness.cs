/*
 * Holds an inspector reference to a text that shows the account level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAwareness : MonoBehaviour {

    public Text AccountLevel;

}
