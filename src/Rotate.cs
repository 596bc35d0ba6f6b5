/*
 * Turns its object about the local z axis at one degree per second, independent of frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		transform.Rotate(new Vector3(0f, 0f, Time.deltaTime));
	}
}
