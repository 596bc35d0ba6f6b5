/*
 * One pickable bonus object and the fade opacity of its revealed value.
 */
using UnityEngine;
using System;

[Serializable]
public class BonusItemInfo
{
	public GameObject obj;
	[HideInInspector]
	public float valueOpacity;
}
