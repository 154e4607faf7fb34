/*
 * Shows a consent window whose final agree button is usable only while both check toggles are on.
 * Update keeps the button's enabled state and tint in step with the toggles and handles the Escape
 * key. Agreeing sets the accepted flags in App and PhoneInfo and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

public class UIAgreementKR : MonoBehaviour {

    public Button AgreeFinal;

    public Toggle CheckToggleA;
    public Toggle CheckToggleB;

    public CanvasScaler Scaler;

    public GameObject WindowObj;

    private void Awake()
    {
        Scaler.matchWidthOrHeight = PhoneInfo.ScreenMatchValue;

        var canvas = GetComponent<Canvas>();
        canvas.worldCamera = App.Instance.MainCamera;
    }

    // Use this for initialization
    void Start () {
        App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");

        // The button starts disabled and tinted with its disabled color, because enabled is
        // toggled directly instead of interactable, so the button does not repaint itself.
        AgreeFinal.enabled = false;
        AgreeFinal.image.color = AgreeFinal.colors.disabledColor;

        AgreeFinal.onClick.AddListener(() =>
        {
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            App.Instance.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");

            AgreeFinal.enabled = false;

            App.Instance.IsAgreedKR = true;
            PhoneInfo.IsKRAgreementAccepted = true;
            gameObject.SetActive(false);

            Destroy(gameObject);
        });
    }
	
	// Update is called once per frame
	void Update () {
        // Enables only on the transition to both toggles on; if either is off and the button is
        // enabled, it is turned off, so the tint changes once per state change rather than every
        // frame.
        if(!AgreeFinal.enabled && CheckToggleA.isOn && CheckToggleB.isOn)
        {
            //! 동의 버튼 키기
            AgreeFinal.enabled = true;
            AgreeFinal.image.color = AgreeFinal.colors.normalColor;
        }
        else if (!CheckToggleA.isOn || !CheckToggleB.isOn)
        {
            //! 동의 버튼 끄기
            if (AgreeFinal.enabled)
            {
                AgreeFinal.enabled = false;
                AgreeFinal.image.color = AgreeFinal.colors.disabledColor;
            }
        }

        // Escape hides the window and opens the game-exit window, whose callback shows this window
        // again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (WindowObj.activeSelf)
            {
                WindowObj.SetActive(false);
                App.Instance.ShowGameExitWindow(() =>
                {
                    WindowObj.SetActive(true);
                }, false);
            }
            else
            {
                // When the window is already hidden, Escape runs the top back-key action instead.
                var escAction = App.Instance.BackKeyExecute.Pop();
                escAction();
            }
        }
    }
}
