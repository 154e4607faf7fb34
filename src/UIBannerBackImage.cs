/*
 * Shows a placeholder background until a banner ad loads. If a banner is already loaded, the
 * object hides at once. Otherwise it picks one of the first two sprite and color sets at random,
 * then waits once for OnLoadBanner and fades back to the original color before hiding. OnDestroy
 * stops the fade and drops the pending subscription.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIBannerBackImage : MonoBehaviour {

    public Image BackColor;
    public Image BackImage;

    [Serializable]
    public class SpriteColorSet
    {
        public Sprite Sprite;
        public Color Color;
    }

    [SerializeField]
    public SpriteColorSet[] BackSet;

    /// <summary>
    /// Holds the unsubscribe action for the banner-load wait and starts as a no-op, so OnDestroy
    /// can always call it.
    /// </summary>
    Action canceler = () => { };

    private void Awake()
    {
        if (App.Instance.ADs.IsBannerLoaded)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            // Random.value above 0.5 picks index 1, otherwise index 0, so BackSet needs at least
            // two entries.
            int idx = 0;
            if (UnityEngine.Random.value > 0.5f)
                idx = 1;

            var defaultColor = BackColor.color;
            BackColor.color = BackSet[idx].Color;
            BackImage.sprite = BackSet[idx].Sprite;

            // After the event fires, canceler is reset to a no-op so OnDestroy does not
            // unsubscribe a second time.
            canceler = App.Instance.ADs.OnLoadBanner.SubscribeOnce(() =>
            {
                canceler = () => { };
                StartCoroutine(fadeOut(defaultColor));
            });
        }
    }

    IEnumerator fadeOut(Color defaultColor)
    {
        Func<Color, Color, bool> isSameColor = (c1, c2) =>
        {
            var diff = c1 - c2;

            if (Mathf.Abs(diff.r) <= 0.01f && Mathf.Abs(diff.g) <= 0.01f && Mathf.Abs(diff.b) <= 0.01f)
                return true;

            return false;
        };

        // Each frame the alpha falls by deltaTime, so at 60 fps an alpha of 1 reaches 0 after
        // about 60 frames, one second. The color is lerped by the same fraction of its remaining
        // distance each frame and counts as matching within 0.01 per RGB channel.
        while (!isSameColor(BackColor.color, defaultColor) || BackImage.color.a > 0f)
        {
            yield return null;

            var tic = Time.deltaTime;

            BackColor.color = Color.Lerp(BackColor.color, defaultColor, tic);
            var sprColor = BackImage.color;
            sprColor.a -= tic;
            BackImage.color = sprColor;
        }

        BackColor.color = defaultColor;
        gameObject.SetActive(false);

    }

    private void OnDestroy()
    {
        StopAllCoroutines();

        // Drops the pending banner-load subscription if the banner never loaded; otherwise this is
        // the no-op.
        canceler();
    }
}
