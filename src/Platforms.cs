using UnityEngine;

public enum Platform
{
	Other,
	iPhone
}

/// <summary>
/// The platform the game runs on; iPhone when Unity reports the iPhone player.
/// </summary>
public static class Platforms
{
	public static Platform platform
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer ? Platform.iPhone : Platform.Other; }
	}
}
