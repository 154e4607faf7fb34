/*
 * Holds inspector references for a stage selector: a line template, a background button and an
 * overlay gradient.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelector : MonoBehaviour {

    public StageSelectorLine RefLine;
    public Button BackgroundBttn;
    public Gradient OverlayColor;

}
