// Stand-in for UnityEngine.EventSystems: UIBehaviour, the drag handler interfaces and their event data.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class BaseEventData { }

    // Stand-in: built directly by the host or a test (Unity's takes the EventSystem).
    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta;
    }
}
