/*
 * Inspector-editable pairing of a named audio clip with the volume it plays at.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioInfo
{
	public string clipName;
	
	public AudioClip audioClip;
	
	public float audioVolume;
}
