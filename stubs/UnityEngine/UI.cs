// Stand-in for the Unity engine, not part of the game: the UI components the scripts use.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
