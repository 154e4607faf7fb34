using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// The curtain over a page while it loads. Process (0 to 1) is the load progress; at 1 the
/// curtain finishes, hides and fires OnLoadFXComplete once.
/// </summary>
public class LoadingCurtain : MonoBehaviour
{
    const float finishTime = 0.25f;

    public Slider ProcessBar;

    /// <summary>
    /// Handlers run once, when the curtain next finishes; added after that, they wait for the
    /// following load.
    /// </summary>
    public event Action OnLoadFXComplete;

    IDisposable finishing;

    public float Process
    {
        set
        {
            ProcessBar.value = value;

            if (value < 1f)
            {
                // A new load shows the curtain again, and stops a finish under way.
                if (finishing != null)
                {
                    finishing.Dispose();
                    finishing = null;
                }
                gameObject.SetActive(true);
                return;
            }

            if (finishing == null)
                finishing = Observable.FromMicroCoroutine(finish).Subscribe();
        }
    }

    IEnumerator finish()
    {
        float elapsed = 0f;
        while (elapsed < finishTime)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }

        gameObject.SetActive(false);
        finishing = null;

        Action complete = OnLoadFXComplete;
        OnLoadFXComplete = null;
        if (complete != null)
            complete();
    }
}
