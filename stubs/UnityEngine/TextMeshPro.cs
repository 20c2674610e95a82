// Stand-in for TextMeshPro (not the package itself): a text widget that stores what is set.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
