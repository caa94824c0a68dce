// Stand-in for the Unity engine: the pointer's drag events.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>
    /// Built here with no EventSystem and only two fields; Unity's constructor takes an
    /// EventSystem, and its class also carries delta, button and more.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }
}
