/*
 * Holds inspector references for one row of stages: a title text and the row's item components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelectorLine : MonoBehaviour {

    public Text SetTitle;
    public List<StageSelectorItem> Items;
}
