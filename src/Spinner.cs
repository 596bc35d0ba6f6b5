/*
 * Scrolls a reel of evenly spaced elements along local y as a loop. Start sorts the elements top
 * to bottom and records their positions. Setting Offset moves every element down by the fractional
 * part of the offset times the reel length, and any element that passes below the bottom wraps
 * back to the top. Offset must only be set after Start has run.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	private float _offset;

	public Transform[] elements;

	private Vector3[] startPositions;

	private float totalLength;

	public float Offset
	{
		get
		{
			return _offset;
		}
		set
		{
			_offset = value;
			ReelUpdate();
		}
	}

	private void Start()
	{
		startPositions = new Vector3[elements.Length];
		for (int i = 0; i < elements.Length; i++)
		{
			// The swap sort leaves elements in descending local y, so index 0 is the top one.
			for (int j = i + 1; j < elements.Length; j++)
			{
				if (elements[i].localPosition.y < elements[j].localPosition.y)
				{
					Transform swap = elements[i];
					elements[i] = elements[j];
					elements[j] = swap;
				}
			}
			startPositions[i] = elements[i].localPosition;
		}
		// Reel length is the gap between the two highest elements times the count, which assumes
		// at least two elements with equal spacing; y = 2, 1, 0 gives 1 × 3 = 3.
		totalLength = (startPositions[0].y - startPositions[1].y) * elements.Length;
	}

	private void ReelUpdate()
	{
		float fraction = _offset % 1f;
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].localPosition = startPositions[i] - new Vector3(0f, fraction * totalLength, 0f);
			// With those positions and Offset 0.5, the shift is 1.5, giving y = 0.5, -0.5 and
			// -1.5. Since -1.5 is below 2 - 3 = -1, that element wraps to 1.5.
			if (elements[i].localPosition.y < startPositions[0].y - totalLength)
			{
				elements[i].localPosition += new Vector3(0f, totalLength, 0f);
			}
		}
	}
}
