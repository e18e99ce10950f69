using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// An on-screen button that fades in and becomes interactable whenever AllowInteraction holds, then
/// fades out and disables when it stops holding; subclasses narrow the condition.
/// </summary>
public class MobileButton : MonoBehaviour
{
    protected Selectable mBtn;
    protected Coroutine mFadeRoutine;
    public float StartAlpha = 1;

    protected virtual void Start()
    {
        mBtn = GetComponent<Selectable>();
        mBtn.interactable = false;
        // Starts hidden and non-interactive, so the first Update that allows interaction triggers
        // a fade-in.
        mBtn.targetGraphic.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

	// Update is called once per frame
	void Update()
    {
        if (mBtn != null)
        {
            bool allow = AllowInteraction();
            if (mBtn.interactable != allow)
            {
                mBtn.interactable = allow;
                // Stops the previous fade so two coroutines never drive the graphic at once.
                if (mFadeRoutine != null)
                    StopCoroutine(mFadeRoutine);
                if (allow)
                {
                    mFadeRoutine = StartCoroutine(UIMgr.FadeInImageComponent(mBtn.targetGraphic, 0.25f, 0.0f, StartAlpha));
                    // Only the first fade-in uses the configured StartAlpha; later ones use 1.
                    StartAlpha = 1;
                }
                else
                    mFadeRoutine = StartCoroutine(UIMgr.FadeOutImageComponent(mBtn.targetGraphic, 0.25f, 0.0f));
            }
        }
	}

    public virtual bool AllowInteraction()
    {
        return GameMgr.CanDoMetaActions() && !GameMgr.sIsPaused && SceneManager.sceneCount == 1 && !DebugMgr.sIsHidingUI;
    }
}
