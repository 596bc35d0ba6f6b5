/*
 * A payline: the five faceIcons indices it reads, its display object and its latest win result.
 */
using UnityEngine;
using System;

[Serializable]
public class LineInfo
{
	public GameObject lineParent;
	
	public int[] lineNumbers = new int[5];

	[HideInInspector]
	public float winningValue;

	[HideInInspector]
	public bool winner = false;
}
