/*
 * Spins its object about its local up axis at 300 degrees per second, scaled by frame time so the
 * speed doesn't depend on frame rate.
 */
using UnityEngine;

public class RotateRound : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
		transform.Rotate(Vector3.up * Time.deltaTime * 300f);
	}
}
