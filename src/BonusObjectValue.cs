/*
 * Holds a bonus pick's prize and whether its value text is shown.
 */
using UnityEngine;

public class BonusObjectValue : MonoBehaviour
{
	[HideInInspector]
	public bool displayValue;
	[HideInInspector]
	public float Value;
}
