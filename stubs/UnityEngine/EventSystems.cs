// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem, pointer event data and the handler interfaces the host calls.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public bool pointerOverUI;

        /// <summary>
        /// This returns the settable pointerOverUI flag, while Unity's answer comes from raycasting
        /// the current pointer.
        /// </summary>
        public bool IsPointerOverGameObject() => pointerOverUI;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
