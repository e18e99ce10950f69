/*
 * Keeps a UI selectable's colors in step with MatMgr's active color scheme and adds press
 * feedback. On enable it finds the nearest MainMenuPanel up the hierarchy, subscribes to scheme
 * changes and to that panel's fade events, and records the default scale; OnDisable removes both
 * subscriptions. Pointer-down plays a haptic tick and a sound and shrinks the button, and exit or
 * click restore the size. Selecting plays a sound only while the panel is fully opaque. The
 * mNeedsReset flag, set on each fade-in, makes the first such selection afterwards reset the
 * target graphic to white.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class ColoredButton : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler, IDeselectHandler, ISelectHandler, ISubmitHandler 
{
	public ColorScheme.Type mNormalColorType = ColorScheme.Type.kText;
	public MainMenuPanel mPanel;
	public bool mPlaySound = true;
	public bool mScaleWhenPressed = true;
    private Vector3 mDefaultScale;

    private bool mNeedsReset = true;

	private void OnEnable()
	{
		UpdateColor(MatMgr.sCurrentColorScheme);

		// Walks from this transform up through each parent, stopping at the first MainMenuPanel or
		// at the root. A panel already assigned in the inspector skips the search.
		for (Transform parent = this.GetComponent<Transform>(); parent != null && mPanel == null; parent = parent.parent)
		{
			mPanel = parent.GetComponent<MainMenuPanel>();
		}

		MatMgr.OnColorSchemeChanged += UpdateColor;

		if (mPanel != null)
		{
			mPanel.OnFadeStarted += OnFadeStarted;
        }

        // Read again on each enable; both the press shrink and its restore are relative to this
        // value.
        mDefaultScale = this.transform.localScale;
	}

	void OnDisable()
	{
		MatMgr.OnColorSchemeChanged -= UpdateColor;

		if (mPanel != null)
		{
			mPanel.OnFadeStarted -= OnFadeStarted;
		}
	}

	private void UpdateColor(int colorScheme)
	{
		if (MatMgr.sColorSchemes != null)
		{
			Selectable btn = this.GetComponent<Selectable>();
			ColorBlock cb = btn.colors;
			// Normal and disabled both use the scheme color for mNormalColorType and pressed uses
			// palette entry 2. Off mobile, highlight uses entry 1; on mobile it equals normal, so
			// touches show no hover tint.
			cb.normalColor = MatMgr.sColorSchemes[colorScheme].GetColor(mNormalColorType);
			cb.disabledColor = cb.normalColor;
            if (PlatformMgr.sIsMobile)
            {
                cb.highlightedColor = cb.normalColor;
            }
            else
            {
                cb.highlightedColor = MatMgr.sColorSchemes[colorScheme].mColors[1];
            }
            cb.pressedColor = MatMgr.sColorSchemes[colorScheme].mColors[2];
			btn.colors = cb;

			// Applies the normal color straight to the target graphic, as a fade-in would.
			OnFadeStarted(true);
		}
	}

	private void OnFadeStarted(bool isFadingIn)
	{
		if (isFadingIn == true)
		{
			Selectable btn = this.GetComponent<Selectable>();

			Color tColorToFadeInto = MatMgr.sColorSchemes[MatMgr.sCurrentColorScheme].GetColor(mNormalColorType);
			// Keeps the graphic's current alpha so a panel fade in progress is not overridden.
			tColorToFadeInto.a = btn.targetGraphic.GetComponent<Graphic>().color.a;
			btn.targetGraphic.color = tColorToFadeInto;

			MultiTargetButton multiTargetBtn = GetComponent<MultiTargetButton>();
			if (multiTargetBtn)
			{
				multiTargetBtn.UpdateAdditionalTargetColors(tColorToFadeInto);
			}

			// Arms OnSelect to reset the graphic to white on the next selection made at full panel
			// alpha.
			mNeedsReset = true;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// On desktop, hovering selects the button, which leads into OnSelect.
		if(!PlatformMgr.sIsMobile)
			EventSystem.current.SetSelectedGameObject(this.gameObject);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
        if (mScaleWhenPressed)
        {
            this.transform.localScale = mDefaultScale;
        }
    }

	public void OnPointerDown(PointerEventData eventData)
	{
        TapticPlugin.TapticManager.Selection();

        if (mPlaySound)
        {
            AudioMgr.PlaySound(AudioMgr.kSndAnchor, null, true, 0f, AudioMgr.kMaxConcurrentSounds);
        }

        if (mScaleWhenPressed)
        {
            // Shrinks to 95% of the recorded scale, e.g. (1,1,1) becomes (0.95,0.95,0.95).
            this.transform.localScale = mDefaultScale * 0.95f;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
	{
		if (!PlatformMgr.sIsMobile)
		{
			EventSystem.current.SetSelectedGameObject(this.gameObject);
		}

        if (mScaleWhenPressed)
        {
            this.transform.localScale = mDefaultScale;
        }
    }


	public void OnSelect(BaseEventData eventData)
	{
		if (mPanel == null)
		{
			return;
		}

		if (mPanel.mCanvasGroup != null)
		{
			// The exact comparison means only a fully faded-in panel gives the sound and the
			// reset, so selections made during a fade stay silent.
			if (mPanel.mCanvasGroup.alpha == 1.0f)
			{
				if (mPlaySound && !PlatformMgr.sIsMobile)
				{
					AudioMgr.PlaySound(AudioMgr.kSndRollComplete);
				}

				if (mNeedsReset)
				{
					Selectable btn = this.GetComponent<Selectable>();
					var multiTargetBtn = this.GetComponent<MultiTargetButton>();
					// Buttons with a MultiTargetButton are skipped and keep their tint.
					if (btn != null && multiTargetBtn == null)
					{
						btn.targetGraphic.color = Color.white;
					}

					mNeedsReset = false;
				}
			}
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		// Sends the Selectable a pointer-exit with null data so it drops its hover state when
		// selection moves away.
		this.GetComponent<Selectable>().OnPointerExit(null);
	}

	public void OnSubmit(BaseEventData eventData)
	{
        if (mPlaySound)
        {
            AudioMgr.PlaySound(AudioMgr.kSndAnchor, null, true, 0, AudioMgr.kMaxConcurrentSounds);
        }
    }
}
