// Stand-in for Unity's UI: RectTransform and the Image, Button and Slider widgets as plain state.
namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition, sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
