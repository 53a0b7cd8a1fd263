// Stand-in for the Unity engine, not part of the game: TextMesh Pro's UI text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
        public int maxVisibleCharacters = 99999;
    }
}
