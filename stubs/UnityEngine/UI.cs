// Stand-in for Unity's UnityEngine.UI: Graphic, Image, Selectable, Button, Toggle, Slider.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public bool isOn;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicking flips isOn without raising any event in this stub, unlike Unity's Toggle,
            // which also invokes onValueChanged.
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1f;
        float current;

        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}
