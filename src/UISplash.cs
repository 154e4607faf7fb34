using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the screen (App.ShowSplash); a new message replaces the shown one.
/// </summary>
public class UISplash : MonoBehaviour
{
    const float showTime = 1.5f;

    public Text Message;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Show(string text)
    {
        Message.text = text;
        gameObject.SetActive(true);

        StopAllCoroutines();
        StartCoroutine(hideLater());
    }

    IEnumerator hideLater()
    {
        // Unscaled, so a splash also ends while the app is paused.
        float elapsed = 0f;
        while (elapsed < showTime)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }

        gameObject.SetActive(false);
    }
}
