/*
 * Holds a TextMesh and renderers set in the inspector; it has no behavior of its own.
 */
using UnityEngine;

public class Notification : MonoBehaviour
{
	public TextMesh textM;

	public Renderer[] renderers;
}
