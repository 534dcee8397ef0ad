// Stand-in for Unity's UI package (UnityEngine.UI): the Text and Image that the scripts fill.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}
