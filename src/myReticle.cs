using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The reticle in the centre of the view; its colour tells whether the looked-at object is usable.
/// </summary>
public class myReticle : MonoBehaviour
{
    public float fadeTime = 0.2f;

    Image reticle;
    Coroutine fade;

    // Found in Awake because Interactions already fades the reticle in its Start.
    void Awake()
    {
        reticle = GetComponent<Image>();
    }

    public void SetColor(Color newColor)
    {
        StopFade();
        reticle.color = newColor;
    }

    public void FadeColor(Color newColor)
    {
        // A new fade replaces a running one so two fades don't fight over the colour.
        StopFade();
        fade = StartCoroutine(FadeTo(newColor));
    }

    void StopFade()
    {
        if (fade != null)
            StopCoroutine(fade);
    }

    IEnumerator FadeTo(Color newColor)
    {
        Color startColor = reticle.color;
        for (var t = 0f; t < 1; t += Time.deltaTime / fadeTime)
        {
            reticle.color = Color.Lerp(startColor, newColor, t);
            yield return null;
        }
        reticle.color = newColor;
    }
}
