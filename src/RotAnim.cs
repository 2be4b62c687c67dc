/*
 * Spins its object about Z at 50 degrees per second.
 */
using UnityEngine;

public class RotAnim : MonoBehaviour {

	private float rotSpeed = 50;

	void Update () {

		transform.Rotate(0, 0, rotSpeed * Time.deltaTime);

	}

}
