/*
 * Floating text popup: hidden once Start runs, then each animate call shows the text at the given
 * point with z 10. It floats the text up 120 units over 0.9 s and fades its alpha to zero between
 * 0.6 s and 1.2 s.
 */
using UnityEngine;

public class PlusOne : MonoBehaviour {

	private tk2dTextMesh textMesh;

	// Use this for initialization
	void Start () {
	
		textMesh = GetComponent<tk2dTextMesh>();

		gameObject.SetActive(false);

	}

	public void animate(string _text, float _x, float _y) {

		gameObject.SetActive(true);

		transform.position = new Vector3(_x, _y, 10);

		textMesh.text = _text;
		textMesh.color = new Color(0.85f, 1f, 0.98f, 1f);

		Holoville.HOTween.HOTween.To(transform, 0.9f,
			new Holoville.HOTween.TweenParms().Prop("position", new Vector3(_x, _y + 120, 10)).Ease(Holoville.HOTween.EaseType.EaseOutCubic));

		Holoville.HOTween.HOTween.To(textMesh, 0.6f,
			new Holoville.HOTween.TweenParms().Prop("color", new Color(0.85f, 1f, 0.98f, 0)).Ease(Holoville.HOTween.EaseType.EaseOutCubic).Delay(0.6f));

	}

}
