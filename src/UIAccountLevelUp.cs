/*
 * Holds inspector references for an account level-up popup: two close buttons, gold and gem texts,
 * an optional bonus block, extra info text, an ad-play offer and a particle effect, with no
 * behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAccountLevelUp : MonoBehaviour {

    public Button BackgroundBttn;
    public Button CloseBttn;

    public Text Gold;
    public Text Gem;

    public GameObject BonusObject;
    public Text BonusGold;
    public Text BonusGem;

    public GameObject AddInfoObject;
    public Text AddInfoText;

    public GameObject PlayADObj;
    public Button PlayADBttn;
    public Text PlayADTitle;
    public Text PlayADDescript;

    public ParticleSystem UIFX;
}
