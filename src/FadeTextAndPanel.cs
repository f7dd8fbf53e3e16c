using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Fades the loading room's text and its panel out.
/// </summary>
public class FadeTextAndPanel : MonoBehaviour
{
    Text tex;
    Image panel;

    void Start()
    {
        tex = GetComponentInChildren<Text>();
        panel = GetComponentInChildren<Image>();
    }

    public void HideTxt(float time)
    {
        StartCoroutine(FadeTo(0f, time));
    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float texAlpha = tex.color.a;
        float panelAlpha = panel.color.a;
        for (var t = 0f; t < 1; t += Time.deltaTime / aTime)
        {
            tex.color = WithAlpha(tex.color, Mathf.Lerp(texAlpha, aValue, t));
            panel.color = WithAlpha(panel.color, Mathf.Lerp(panelAlpha, aValue, t));
            yield return null;
        }
        // The loop stops just short of the target, so the last step sets it exactly.
        tex.color = WithAlpha(tex.color, aValue);
        panel.color = WithAlpha(panel.color, aValue);
    }

    Color WithAlpha(Color col, float alpha)
    {
        return new Color(col.r, col.g, col.b, alpha);
    }
}
