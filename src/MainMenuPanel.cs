using UnityEngine;
using System.Collections;

/// <summary>
/// A panel of the main menu, shown and hidden by fading its CanvasGroup.
/// </summary>
public class MainMenuPanel : MonoBehaviour
{
    public const float  kFadeTime   = 0.25f;

    public CanvasGroup  mCanvasGroup;

    public delegate void FadeEvent(bool isFadingIn);
    public event FadeEvent OnFadeStarted;

    Coroutine           mFadeRoutine;

    void Awake()
    {
        if (mCanvasGroup == null)
        {
            mCanvasGroup = GetComponent<CanvasGroup>();
        }
    }

    public void Fade(bool isFadingIn)
    {
        // A panel is active only while shown, so its scripts' OnEnable runs on each visit.
        if (isFadingIn)
        {
            gameObject.SetActive(true);
        }

        if (mFadeRoutine != null)
        {
            StopCoroutine(mFadeRoutine);
        }

        if (OnFadeStarted != null)
        {
            OnFadeStarted(isFadingIn);
        }

        mFadeRoutine = StartCoroutine(FadeCanvasGroup(isFadingIn ? 1f : 0f));
    }

    IEnumerator FadeCanvasGroup(float alpha)
    {
        float startAlpha = mCanvasGroup.alpha;
        for (float t = 0f; t < kFadeTime; t += Time.deltaTime)
        {
            mCanvasGroup.alpha = Mathf.Lerp(startAlpha, alpha, t / kFadeTime);
            yield return null;
        }
        mCanvasGroup.alpha = alpha;
        gameObject.SetActive(alpha > 0f);
    }
}
