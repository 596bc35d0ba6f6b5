/*
 * Serializable holder for three link strings and a settings-visibility flag.
 */
using UnityEngine;
using System;

[Serializable]
public class SettingsInfo
{
	public string officialWebsite;
	
	public string moreProductsLink;
	
	public string commentLink;
	
	[HideInInspector]
	public bool showSettings;
}
