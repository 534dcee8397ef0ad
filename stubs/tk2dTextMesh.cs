// Replacement for the 2D Toolkit text label (tk2dTextMesh): it keeps its text and colour; the label's
// Renderer beside it says whether it is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = new Color(1, 1, 1, 1);
}
