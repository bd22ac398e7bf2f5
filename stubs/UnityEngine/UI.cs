/*
 * A plain stand-in for Unity, not Unity: the UI button, the TextMeshPro text and input field and
 * the event system, with only the members that the login scene calls. There is no renderer.
 */
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }

    public class PointerEventData;

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick { get; } = new();

        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action listener) => listeners += listener;
            public void Invoke() => listeners?.Invoke();
        }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        /// <summary>
        /// This stub leaves the body empty, unlike TextMeshPro, which rebuilds the text mesh here.
        /// </summary>
        public void ForceMeshUpdate() { }
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused { get; private set; }

        public void SetTextWithoutNotify(string value) => text = value;
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        /// <summary>
        /// Focuses at once here; TextMeshPro's input field waits until its next update to activate.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
    }
}
