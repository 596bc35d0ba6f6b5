/*
 * Pay multipliers for an icon shown two to five times on a line, plus a per-line tally.
 */
using UnityEngine;
using System;

[Serializable]
public class IconInfo
{
	public string Name;
	
	public float xTwo;
	
	public float xThree;
	
	public float xFour;
	
	public float xFive;
	
	[HideInInspector]
	public int Amount = 0;
}
