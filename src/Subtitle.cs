/*
 * Shows a subtitle on this object's Text. NewSubtitle cancels any running sequence and sets the
 * text. It then fades alpha up to 0.85 over 0.6 s, holds it for 3 s, fades out over 0.6 s and ends
 * at alpha 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Subtitle : MonoBehaviour
{
    Text tex;

    void Start()
    {
        tex = GetComponent<Text>();
    }

    void Update()
    {
    }
 
    public void NewSubtitle(string newtext)
    {
        // Stopping every coroutine also halts a FadeTo still running from an earlier subtitle, so
        // two fades never write the colour together.
        StopAllCoroutines();
        StartCoroutine(NextSubtitle(newtext));
    }

    public IEnumerator NextSubtitle(string newtext)
    {
        UpdateText(newtext);
        SetAlpha(0);
        
            ShowText();
            // ShowText only starts the fade, so this wait lets the fade finish before the 3-second
            // hold.
            yield return new WaitForSeconds(0.6f);
            yield return new WaitForSeconds(3f);
            HideText();
            yield return new WaitForSeconds(0.6f);

        SetAlpha(0);
        yield return null;
    }

    void UpdateText(string newtext)
    {
        tex.text = newtext;
    }

    void ShowText()
    {
        StartCoroutine(FadeTo(0.85f, 0.6f));
    }

    void HideText()
    {
        StartCoroutine(FadeTo(0f, 0.6f));
    }

    void SetAlpha(float newA)
    {
        Color newCol = new Color(255, 255, 255, newA);
        tex.color = newCol;
    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = tex.color.a;
        for (var t = 0f; t < 1; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(255, 255, 255, Mathf.Lerp(alpha, aValue, t));
            tex.color = newColor;
            yield return null;
        }
    }
}
