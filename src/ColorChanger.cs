/*
 * Tints this object's child tk2dSprites and five assigned button sprites with a full-brightness
 * master color. Sprites with certain spriteIds keep their color, sprites named "FramedSprite" get
 * the hue-opposite color, and the font material gets a paler version of that opposite. Start sets
 * the master color, gathers the sprites and then colors them, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorChanger : MonoBehaviour 
{
	private List<tk2dSprite> colorableSpriteList = new List<tk2dSprite>();
	public tk2dSprite backgroundSprite;
	public tk2dSprite plusBut;
	public tk2dSprite minusBut;
	public tk2dSprite plusBut2;
	public tk2dSprite minusBut2;
	
	public Material fontMat;
	
	public Color destinationColor;
	public Color destinationColorOpposite;
	public bool setOppositeColorEveryFrame = true;
	
	private tk2dSprite[] colorableSprites;
	
	void Start()
	{
		// Whatever color is passed in, its brightness is forced to 1, so red stays pure red.
		SetMasterColor(Color.red);
		
		GatherSprites();
		ColorSprites();
	}
	
	public void SetMasterColor(Color c)
	{
		HSBColor hsb = HSBColor.FromColor(c);
		hsb.b = 1.0f;
		destinationColor = hsb.ToColor();
		
	}
	
	private void DetermineOppositeColor()
	{
		float h;
		
		HSBColor hsb = HSBColor.FromColor(destinationColor);
		
		// Adding half a turn to the hue gives its complement; for example, hue 0.8 becomes 1.3 % 1
		// = 0.3.
		h = (hsb.h + 0.5f) % 1.0f;
		
		hsb.h = h;
		
		destinationColorOpposite = hsb.ToColor();
		
	}
	
	public void GatherSprites()
	{
		// Appends without clearing, so each call adds the sprites again; the five button fields
		// are added after the children even if they are already among them.
		colorableSprites = GetComponentsInChildren<tk2dSprite>();
		
		for(int i = 0; i < colorableSprites.Length; i++)
		{
			colorableSpriteList.Add(colorableSprites[i]);
		}
		
		colorableSpriteList.Add(backgroundSprite);
		colorableSpriteList.Add (plusBut);
		colorableSpriteList.Add(minusBut);
		colorableSpriteList.Add(plusBut2);
		colorableSpriteList.Add(minusBut2);
	}
	
	public void ColorSprites()
	{
		// When the flag is off, destinationColorOpposite keeps whatever value it already holds.
		if(setOppositeColorEveryFrame)
		{
			DetermineOppositeColor();
		}
		
		foreach(tk2dSprite sprite in colorableSpriteList)
		{
			// Sprites whose spriteId is any of these eight values keep their own color; all others
			// take destinationColor.
			if(sprite.spriteId != 26)
			{
				if(sprite.spriteId != 9)
				{
					if(sprite.spriteId != 10)
					{
						if(sprite.spriteId != 6)
						{
							if(sprite.spriteId != 4)
							{
								if(sprite.spriteId != 22)
								{
									if(sprite.spriteId != 7)
									{
										if(sprite.spriteId != 5)
										{
											sprite.color = destinationColor;
										}
									}
								}
							}
						}
					}
				}
			}
			
			// This check runs after the id test, so a FramedSprite gets the opposite color
			// whatever its id.
			if(sprite.gameObject.name == "FramedSprite")
			{
				sprite.color = destinationColorOpposite;
			}
		}
		
		// The font takes the opposite hue at half its saturation and full brightness.
		HSBColor newc = HSBColor.FromColor(destinationColorOpposite);
		newc.s *= 0.5f;
		newc.b = 1.0f;
		
		fontMat.color = newc.ToColor();
	}
}
