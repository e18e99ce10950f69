using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    /// <summary>
    /// A standard button that fires an event when it's clicked.
    /// </summary>
    [AddComponentMenu("UI/Button", 30)]
    public class MultiTargetButton : Selectable, IPointerClickHandler, ISubmitHandler, ISelectHandler
    {
        [Serializable]
        /// <summary>
        /// Function definition for a button click event.
        /// </summary>
        public class ButtonClickedEvent : UnityEvent {}

        /// <summary>
        /// These extra graphics get the same colour as targetGraphic in every tween. The list must
        /// not be null.
        /// </summary>
        public List<Graphic> additionalTargets;

        // Event delegates triggered on click.
        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected MultiTargetButton()
        {}

        /// <summary>
        /// UnityEvent that is triggered when the button is pressed.
        /// Note: Triggered on MouseUp after MouseDown on the same object.
        /// </summary>
        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        private void Press()
        {
            // Nothing fires while the button is inactive or not interactable.
            if (!IsActive() || !IsInteractable())
                return;

            m_OnClick.Invoke();
        }

        /// <summary>
        /// Call all registered IPointerClickHandlers.
        /// Register button presses using the IPointerClickHandler. You can also use it to tell what type of click happened (left, right etc.).
        /// </summary>
        /// <param name="eventData">Pointer Data associated with the event. Typically by the event system.</param>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only left clicks press. Other buttons are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) 
        {
            Press();

            // if we get set disabled during the press
            // don't run the coroutine.
            if (!IsActive() || !IsInteractable())
                return;

            // Shows the pressed colour, then OnFinishSubmit restores the current state after
            // fadeDuration.
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(OnFinishSubmit());
        }

        public void UpdateAdditionalTargetColors(Color c)
        {
            additionalTargets.ForEach(x => x.color = c);
        }

        /// <summary>
        /// Color tween
        /// </summary>
        /// <param name="ToColor">Color to tween towards.</param>
        /// <param name="duration">Tween duration.</param>
        protected virtual IEnumerator TweenColorFromCurrent(Color ToColor, float duration)
        {
            // t is elapsed seconds, used as the Lerp fraction from the current colour on each
            // frame. The assignments after the loop set the exact target.
            for (float t = 0; t <= duration; t += Time.deltaTime)
            {
                targetGraphic.color = Color.Lerp(targetGraphic.color, ToColor, t);

                additionalTargets.ForEach(x => x.color = Color.Lerp(x.color, ToColor, t));

                yield return null;
            }

            targetGraphic.color = ToColor;
            additionalTargets.ForEach(x => x.color = ToColor);
        }

        /// <summary>
        /// Utility function for transitioning to the required state.
        /// </summary>
        /// <param name="state">State to transition to.</param>
        /// <param name="instant">Whether the transition should be instant.</param>
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            // Only Pressed, Highlighted and Normal tween. Other states leave the colours as they
            // are.
            if (!IsInteractable())
                return;

            if (state == SelectionState.Pressed)
            {
                // Stops every coroutine on this component, including a pending OnFinishSubmit, so
                // only one tween runs.
                this.StopAllCoroutines();

                this.StartCoroutine(TweenColorFromCurrent(colors.pressedColor, colors.fadeDuration));
            }
            else if (state == SelectionState.Highlighted)
            {
                this.StopAllCoroutines();

                this.StartCoroutine(TweenColorFromCurrent(colors.highlightedColor, colors.fadeDuration));
            }
            else if (state == SelectionState.Normal)
            {
                this.StopAllCoroutines();

                this.StartCoroutine(TweenColorFromCurrent(colors.normalColor, colors.fadeDuration));
            }
        }

        IEnumerator OnFinishSubmit()
        {
            var fadeTime = colors.fadeDuration;
            var elapsedTime = 0f;

            while (elapsedTime < fadeTime)
            {
                // Unscaled time lets this finish even while Time.timeScale is 0.
                elapsedTime += Time.unscaledDeltaTime;
                yield return null;
            }

            // Reapplies whatever state the button is in now, such as Highlighted if it is still
            // selected.
            DoStateTransition(currentSelectionState, false);
        }
    }
}
