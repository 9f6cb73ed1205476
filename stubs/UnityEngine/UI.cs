// Plain stand-in for the Unity engine: the UI image and the event system's pointer-down handler.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = new(1, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
