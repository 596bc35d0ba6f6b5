// Stand-in for the 2D Toolkit (tk2d) plug-in (no registry serves it): sprites, text meshes and the progress bar
// keep what the scripts set; a UI item sends its handler message, with itself, when a tap lands on its collider.
using UnityEngine;

public class tk2dSprite : Component
{
	public Color color = Color.white;
	public int spriteId;
}

public class tk2dTextMesh : Component
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dUIProgressBar : Component
{
	public float Value;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit)
			&& hit.collider.gameObject == gameObject)
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
	}
}
