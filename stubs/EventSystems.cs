// Stand-in for Unity's UnityEngine.EventSystems: the EventSystem (nothing is selected here), pointer
// event data and the pointer handler interfaces that views implement (the host calls them; Unity cannot
// run here).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public void SetSelectedGameObject(GameObject selected)
        {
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
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
