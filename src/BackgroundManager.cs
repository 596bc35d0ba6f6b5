/*
 * Scrolls the background material's texture vertically while the slot machine's running3 flag is
 * set, and horizontally otherwise.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	public Material backgroundMat;

	private float xPos;

	private float yPos;

	private float speed = 0.5f;

	private void Update()
	{
		if (SlotMachineProgram.singleton.running3)
		{
			// 10 × 0.5 = 5 units per second, so this offset wraps every 0.2 s; the horizontal
			// offset wraps every 2 s.
			yPos += Time.deltaTime * 10f * speed;
			if (yPos > 1f)
			{
				yPos -= 1f;
			}
		}
		else
		{
			xPos += Time.deltaTime * speed;
			if (xPos > 1f)
			{
				xPos -= 1f;
			}
		}
		backgroundMat.SetTextureOffset("_MainTex", new Vector2(xPos, yPos));
	}
}
