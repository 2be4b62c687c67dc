/*
 * Pulses the object's x and y scale around 1 by scaleMultiplier, keeping its starting z scale.
 */
using UnityEngine;

public class ScaleBlink : MonoBehaviour {

	private Vector3 scale;

	public float scaleMultiplier = 0.1f;

	void Start () {

		scale = transform.localScale;

	}

	void Update () {

		float currentScale = 1f + Mathf.Sin(Time.time * 5f) * this.scaleMultiplier;

		scale.x = currentScale;
		scale.y = currentScale;

		transform.localScale = scale;

	}
}
