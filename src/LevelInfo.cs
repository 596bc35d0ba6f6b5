/*
 * Serializable pairing of a level icon texture with a locked flag.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelInfo
{
	public Texture Icon;
	
	public bool Locked;
}
