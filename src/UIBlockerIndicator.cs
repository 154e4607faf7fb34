/*
 * Spins a loading indicator while the object is enabled. On each enable the rotation is reset, and
 * a per-frame subscription turns the indicator 30 degrees clockwise whenever more than 0.05
 * seconds have built up, giving a full turn in 12 steps. Disabling disposes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class UIBlockerIndicator : MonoBehaviour {

    public RectTransform Indicator;

    IDisposable canceler;

	private void OnEnable()
	{
        Indicator.localRotation = Quaternion.Euler(Vector3.zero);

        float elapsed = 0f;

        canceler = this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                elapsed += Time.deltaTime;

                // The step is a fixed 30 degrees and elapsed resets to zero, so a long frame adds
                // only one step and the spare time is dropped.
                if(elapsed > 0.05f)
                {
                    var euler = Indicator.localRotation;
                    euler.eulerAngles += new Vector3(0f, 0f, -30.0f);
                    Indicator.localRotation = euler;

                    elapsed = 0f;
                }
            });
    }

    private void OnDisable()
	{
        canceler.Dispose();
	}
}
