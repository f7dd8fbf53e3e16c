/*
 * Makes a sprite and its child pulse. Every four seconds a fade loop eases both renderers' alpha
 * to 0.3 and then to 0, and finally sets it to 0. Throughout, both keep the first sprite's
 * starting RGB.
 */
using UnityEngine;
using System.Collections;

public class BlinkLight : MonoBehaviour
{
    public float maxAlpha = 1f;
    public float time = 1f;
    public SpriteRenderer spriteRen;
    public SpriteRenderer spriteRenChild;
    public float minAlpha;
    Color origCol;


    // Use this for initialization
    void Start()
    {
        origCol = spriteRen.color;

        // The first loop starts after one fixed timestep and later loops every 4 seconds; each
        // loop's two fades take about 2 seconds.
        InvokeRepeating("StartLoop", Time.fixedDeltaTime, 4);


    }

    // Update is called once per frame
    void Update()
    {
    }

    void StartLoop()
    {
        StartCoroutine(FadeLoop());
    }

    IEnumerator FadeToAlpha(float aValue, float aTime)
    {
        float alpha = spriteRen.color.a;
        // t grows by deltaTime/aTime each frame, so with aTime 1 the fade spans about one second;
        // the loop exits before t reaches 1, so the last alpha set is close to aValue but not
        // equal to it.
        for (var t = 0f; t < 1; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(origCol.r, origCol.g, origCol.b, Mathf.Lerp(alpha, aValue, t));
            spriteRen.color = newColor;
            spriteRenChild.color = newColor;
            yield return null;
        }
    }

    public IEnumerator SetAlpha(float aValue)
    {
        spriteRen.color = new Color(origCol.r, origCol.g, origCol.b, aValue);
        spriteRenChild.color = new Color(origCol.r, origCol.g, origCol.b, aValue);


        yield return null;

    }

    IEnumerator FadeLoop()
    {
        StartCoroutine(FadeToAlpha(0.3f, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(FadeToAlpha(0f, 1f));
        yield return new WaitForSeconds(1f);
        // Sets both sprites to exactly 0 alpha after the fades.
        StartCoroutine(SetAlpha(0f));


        yield return null;
    }
}
