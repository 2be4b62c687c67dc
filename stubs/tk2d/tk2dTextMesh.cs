// Stand-in for 2D Toolkit's tk2dTextMesh: text state only, nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	public int maxChars = 16;
}
