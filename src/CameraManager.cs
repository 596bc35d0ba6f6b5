/*
 * Starts the camera at camPosFar. On the first mouse press it passes the transform, a 1 second
 * duration and camPosClose's position to Go.to, and hasZoomedIn blocks any later press.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	public Transform camPosFar;

	public Transform camPosClose;

	private bool hasZoomedIn;

	private void Awake()
	{
		ResetCamPos();
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0) && !hasZoomedIn)
		{
			PrepGame();
		}
	}

	private void PrepGame()
	{
		Go.to(transform, 1f, new TweenConfig().position(camPosClose.position, false));
		hasZoomedIn = true;
	}

	private void ResetCamPos()
	{
		transform.position = camPosFar.position;
	}
}
