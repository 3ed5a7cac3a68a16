// Stand-in for UnityEngine.EventSystems: the pointer and drag event types and handlers that Host.Click/Drag feed.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public abstract class BaseEventData
    {
    }

    /// <summary>
    /// Unity's PointerEventData is built with an EventSystem and holds many more fields; this one
    /// needs none and holds only position, pressPosition and button.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public Vector2 position;
        public Vector2 pressPosition;
        public InputButton button;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
