/*
 * A reel slot's icon ID and the offsetPositions index it stops at.
 */
using UnityEngine;
using System;

[Serializable]
public class SlotInfo
{
	
	public int ID;
	public int offsetID;
	
}
