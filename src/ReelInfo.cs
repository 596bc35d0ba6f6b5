/*
 * Per-reel spin state: its Spinner, index, slot sequence, chosen stop and target offset.
 */
using UnityEngine;
using System;

[Serializable]
public class ReelInfo
{
	public Spinner reel;
	public int number;
	public SlotInfo[] slotOrder;
	public int selectedSlot = 0;
	[HideInInspector]
	public float targetPosition;
	public bool spinning = false;
}
