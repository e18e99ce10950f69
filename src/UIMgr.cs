/*
 * Coroutine helpers that fade a UI graphic's alpha; nothing runs until the returned iterator is
 * started, for example with StartCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public static class UIMgr
{
    /// <summary>
    /// Waits delay seconds, then moves the graphic's alpha to alpha over duration seconds.
    /// </summary>
    public static IEnumerator FadeInImageComponent(Graphic graphic, float duration, float delay, float alpha)
    {
        return FadeImageComponent(graphic, duration, delay, alpha);
    }

    public static IEnumerator FadeOutImageComponent(Graphic graphic, float duration, float delay)
    {
        return FadeImageComponent(graphic, duration, delay, 0f);
    }

    static IEnumerator FadeImageComponent(Graphic graphic, float duration, float delay, float alpha)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // The start alpha is read after the delay. The loop stops before t reaches duration, so
        // the exact target is set below. A duration of zero or less skips the loop and sets the
        // alpha at once.
        float startAlpha = graphic.color.a;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            Color col = graphic.color;
            col.a = Mathf.Lerp(startAlpha, alpha, t / duration);
            graphic.color = col;
            yield return null;
        }

        Color endCol = graphic.color;
        endCol.a = alpha;
        graphic.color = endCol;
    }
}
