// Stand-in for Unity's event system (not available here): the host builds the pointer data it sends to click handlers
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
