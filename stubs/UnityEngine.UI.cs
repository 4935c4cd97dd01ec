// Stand-in for the UI and event modules of the Unity engine (see UnityEngine.cs): the button,
// text and image components, and the pointer event that a tap delivers.
namespace UnityEngine.UI {

    public class Button : MonoBehaviour {
    }

    public class Text : MonoBehaviour {
        public string text;
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems {

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData {
    }
}
