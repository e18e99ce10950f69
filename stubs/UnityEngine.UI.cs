// Stand-in for Unity's UI system (UnityEngine.UI and UnityEngine.EventSystems): not the engine, only
// the members the game's scripts call. Events are not raised by input here; the host or a test calls
// the handlers as the event system would.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }
    public class Text : Graphic { public string text; }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float fadeDuration;
    }

    /// <summary>Colour tint states: disabled, pressed, highlighted (selected or under the pointer), normal.</summary>
    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Pressed is never reached, because this stub handles no pointer down, unlike Unity.
        /// </summary>
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        bool mInteractable = true;
        bool mPointerInside;
        bool mHasSelection;
        public Graphic targetGraphic;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white, fadeDuration = 0.1f };

        public bool interactable
        {
            get { return mInteractable; }
            set { if (mInteractable == value) return; mInteractable = value; DoStateTransition(currentSelectionState, false); }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                return mHasSelection || mPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        public virtual bool IsActive() { return isActiveAndEnabled; }
        /// <summary>
        /// Only the flag counts here; Unity also blocks interaction when a parent CanvasGroup has
        /// interactable off.
        /// </summary>
        public virtual bool IsInteractable() { return mInteractable; }
        /// <summary>
        /// Empty, so targetGraphic is never tinted with colors, unlike Unity.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        /// <summary>
        /// The class does not declare IPointerEnterHandler or IPointerExitHandler, so GetComponents
        /// of those interfaces misses it, unlike Unity's Selectable.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { mPointerInside = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnPointerExit(PointerEventData eventData) { mPointerInside = false; DoStateTransition(currentSelectionState, false); }
        public virtual void OnSelect(BaseEventData eventData) { mHasSelection = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnDeselect(BaseEventData eventData) { mHasSelection = false; DoStateTransition(currentSelectionState, false); }
    }

    public class Toggle : Selectable { public bool isOn; }
    public class Slider : Selectable { public float value; }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class EventSystem
    {
        /// <summary>
        /// Always an instance here; in Unity it is null until an EventSystem component is enabled.
        /// </summary>
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;

        /// <summary>Sends OnDeselect to the old object's handlers and OnSelect to the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject)
                return;
            var eventData = new BaseEventData();
            if (currentSelectedGameObject)
                foreach (var handler in currentSelectedGameObject.GetComponents<IDeselectHandler>())
                    handler.OnDeselect(eventData);
            currentSelectedGameObject = selected;
            if (selected)
                foreach (var handler in selected.GetComponents<ISelectHandler>())
                    handler.OnSelect(eventData);
        }
    }
}
