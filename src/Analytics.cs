/*
 * Holds inspector-set analytics values and an AppCustomizer reference; Awake does nothing.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public AppCustomizer app;

	private string trackingID = "YOUR_TRACKING_ID";

	public string appName = "3D Slots Free";

	public string appVersion = "1";

	public bool useHTTPS;

	private void Awake()
	{
	}
}
