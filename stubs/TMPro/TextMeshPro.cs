// Stand-in for TextMeshPro (not the real renderer): a text component whose text the host prints.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
