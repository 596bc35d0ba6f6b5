/*
 * Runs a multi-reel, multi-line slot machine. A spin deducts the bet, picks a random stop for each
 * reel, fills the faceIcons grid and works out every line's payout before the reels move. Update
 * then advances each reel toward its target, and StopSpin settles it. When the last reel stops,
 * StopSpin credits the payout, grants free spins from scatters and starts the bonus round through
 * BonusFade, which calls Bonus.BeginBonusGame. Bonus later calls BonusReturn. Earned free spins
 * fire by themselves through EngageFreeSpins, and several keys in Update are debug shortcuts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SlotMachine : MonoBehaviour 
{
	#region Settings
	
	public GUISkin mySkin;
	public float maxSpinSpeed = 1.0f;
	public int scatterSize = 10;
	
	#endregion

	#region Major Game Stuff
	
	public float reelSize;
	public ReelInfo[] reels;
	public IconInfo[] icons;
	public GameObject payTable;
	public AudioInfo[] audioInfo;
	public GameObject bonusWord;
	
	private UserData userData;
	private Bonus bonusScript;
	
	/// <summary>
	/// Only indices 0 to maxBet can be reached with the bet buttons, so with maxBet 6 the bet runs
	/// from 1 to 25; currentBet 3 starts at 10.
	/// </summary>
	private float[] betAmounts = new float[] {1, 2, 5, 10, 15, 20, 25, 50, 100, 150, 200, 250, 300, 500, 1000};
	/// <summary>
	/// Three entries per reel: reel n fills indices 3n to 3n+2 with the slots before, at and after
	/// its selected slot. LineInfo.lineNumbers index into this array.
	/// </summary>
	private int[] faceIcons = new int[15];
	private int currentBet = 3;
	private int maxBet = 6;
	/// <summary>
	/// One fractional stop offset per slot, indexed by SlotInfo.offsetID.
	/// </summary>
	private ArrayList offsetPositions = new ArrayList();
	
	private AudioSource[] audioSources;
	#endregion
	
	#region Separate Spins
	
	private bool spinning = false;
	private bool scatterSpin = false;
	private float spinSpeed = 0;
	/// <summary>
	/// Seconds left before the next free spin starts.
	/// </summary>
	private float scatterTimer = 0;
	/// <summary>
	/// Free spins earned during the current payout, moved into freeSpins when the last reel stops.
	/// </summary>
	private int tempScatter = 0;
	private int freeSpins;
	
	#endregion
		
		#region Single Line Checks
		
	public LineInfo[] lines;
	private float time = 0;
	private float currentWinnings = 0;
	private bool displayWinningEffects = false;
	private bool displayPayTable = false;
	private bool displaySettings = false;
	/// <summary>
	/// Bonus picks earned by the current spin; 0 means none.
	/// </summary>
	private int tempBonusState;
	private bool bonusGame;
	private int lineCount;
	
	#endregion
	
	#region GUI Stuffs
	
	private float posDividend;
	public GameObject freeSpinsGui;
	public tk2dTextMesh betsReadout;
	public tk2dTextMesh linesReadout;
	public tk2dTextMesh totalBetsReadout;
	public tk2dTextMesh winingsReadout;
	public tk2dTextMesh freeSpinsReadout;
		
		#endregion
	
	void Awake()
	{
		audioSources = FindObjectsOfType<AudioSource>();
		userData = FindObjectOfType(typeof(UserData)) as UserData;
		bonusScript = GetComponent<Bonus>();
		
		// Must be set before CalculateOffsetPositions, which multiplies by it.
		posDividend = 1.0f / reelSize;
		
		CalculateOffsetPositions();
		lineCount = lines.Length;
	}
	
	#region Main GameLoop
	
	void Update()
	{
		//Auto Bonus
		if(Input.GetKeyDown(KeyCode.Alpha9))
		{
			// Debug: adds three picks, which only last if pressed after the current spin's
			// CalculatePayout, since that resets the value.
			tempBonusState += 3;
		}
		
		//Fast Spinning
		if(Input.GetKeyDown(KeyCode.O))
		{
			if(Time.timeScale == 1)
			{
				Time.timeScale = 5;
			}
			else if(Time.timeScale == 5)
			{
				Time.timeScale = 1;
			}
		}
		
		// Debug: speeds up time and tries a max-bet spin.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Time.timeScale = 5;
			MaxBetButton();
		}
		
		//BonusGame
		if(Input.GetKeyDown(KeyCode.B))
		{
			// Debug: starts a three-pick bonus round at once.
			tempBonusState = 3;
			StartCoroutine(BonusFade());
		}
		
		//Add Experience
		if(Input.GetKeyDown(KeyCode.X))
		{
			AddExperience(1000.0f);
		}
		
		//Reset Stats
		if(Input.GetKeyDown(KeyCode.R))
		{
			userData.ResetUserData();
		}
		
		//When spinning
		if(spinning)
		{
			// Speed eases toward maxSpinSpeed, so the reels start slowly and accelerate.
			spinSpeed = Mathf.Lerp(spinSpeed, maxSpinSpeed, Time.deltaTime);
			
			foreach(ReelInfo reel in reels)
			{
				if(reel.spinning)
				{
					if(reel.reel.Offset < reel.targetPosition)
					{
						reel.reel.Offset += spinSpeed * Time.deltaTime;
					}
					else
					{
						// StopSpin clears reel.spinning first, so it starts only once per reel;
						// because it indexes by number, reels[i].number must equal i.
						StartCoroutine(StopSpin(reel.number));
					}
				}
			}
		}
		
		if(displayWinningEffects)
		{
			// Winning lines blink on a one-second cycle: shown for the first 0.75 s, hidden until
			// 1 s, then the clock restarts.
			time += Time.deltaTime;
			
			foreach(LineInfo line in lines)
			{
				if(line.winner)
				{
					if(time < 0.75f)
					{
						if(line.lineParent.activeSelf == false)
						{
							line.lineParent.SetActive(true);
						}
					}
					
					if(time > 0.75f)
					{
						if(line.lineParent.activeSelf == true)
						{
							line.lineParent.SetActive(false);
						}
						
						if(time >= 1.0f)
						{
							time = 0.0f;
						}
					}
				}
			}
		}
		
		if(freeSpins > 0)
		{
			// Free spins start on a timer, with no button press needed.
			EngageFreeSpins();
		}
		
		GuiRefresh();
	}
	
	#endregion
	
	#region Spinning Stuff
	
	private void Spin(float deduction)
	{
		currentWinnings = 0;
		
		if(userData)
		{	
			// The deduction is written to the "Coins" preference, not to userData.coins; a zero
			// deduction is how free spins cost nothing.
			PlayerPrefs.SetFloat("Coins", userData.coins - deduction);
			userData.fluxCoins = userData.coins;
		}
		
		time = 0;
		DisableWinningEffects();
		
		if(audioInfo.Length > 0 && audioInfo[0].audioClip)
		{
			audioSources[0].volume = audioInfo[0].audioVolume;
			audioSources[0].PlayOneShot(audioInfo[0].audioClip);
		}
				
		// Experience is the full stake, even on free spins.
		AddExperience(betAmounts[currentBet] * lineCount);
		// The outcome is fixed before the reels move: faceIcons must be filled before
		// CalculatePayout reads it, and targets are set before spinning lets Update chase them.
		PopulateFaceIcons();
		CalculatePayout();
		
		spinning = true;
		
		foreach(ReelInfo reel in reels)
		{
			reel.spinning = true;
		}
	}
	
	private void PopulateFaceIcons()
	{
		foreach(ReelInfo reel in reels)
		{
			reel.selectedSlot = Random.Range(0, reel.slotOrder.Length);
			
			// The target is 2*number + 2 + offset. Because offsets lie in [0,1), reel n stops
			// inside [2n+2, 2n+3); for example, reel 1 with offset 0.4 targets 4.4. Higher reels
			// therefore always stop later.
			float val = (reel.number * 2);
			
			reel.targetPosition = val + 2 + ((float)offsetPositions[reel.slotOrder[reel.selectedSlot].offsetID]);

			// The first and last slots wrap around the strip, which assumes slotOrder holds
			// reelSize entries; for example, reelSize 5 with slot 4 selected shows slots 3, 4 and
			// 0.
			if(reel.selectedSlot == reelSize - 1)
			{
				faceIcons[reel.number * 3] =     reel.slotOrder[(int)reelSize - 2].ID;
				faceIcons[(reel.number * 3) + 1] = reel.slotOrder[(int)reelSize - 1].ID;
				faceIcons[(reel.number * 3) + 2] = reel.slotOrder[0].ID;
			}
			else if(reel.selectedSlot == 0)
			{
				faceIcons[reel.number * 3] = reel.slotOrder[(int)reelSize - 1].ID;
				faceIcons[(reel.number * 3) + 1] = reel.slotOrder[0].ID;
				faceIcons[(reel.number * 3) + 2] = reel.slotOrder[1].ID;
			}
			else
			{
				faceIcons[reel.number * 3] = reel.slotOrder[reel.selectedSlot - 1].ID;
				faceIcons[(reel.number * 3) + 1] = reel.slotOrder[reel.selectedSlot].ID;
				faceIcons[(reel.number * 3) + 2] = reel.slotOrder[reel.selectedSlot + 1].ID;
			}
		}
	}

	private void CalculatePayout()
	{
		tempBonusState = 0;
		
		// Only the first lineCount lines, the ones bet on, are evaluated.
		for(int i = 0; i < lineCount; i++)
		{
			lines[i].lineParent.SetActive(false);
			lines[i].winningValue = 0;			
			lines[i].winner = false;
			
			foreach(IconInfo icon in icons)
			{
				// Tallies restart for each line, so Amount counts how many of this line's five
				// cells show each icon, in any positions.
				icon.Amount = 0;
			}
			
			for(int j = 0; j < 5; j++)
			{
				icons[faceIcons[lines[i].lineNumbers[j]]].Amount++;
				
				// A pair only raises the value to the best xTwo seen and does not mark the line a
				// winner, so it pays without blinking.
				if(icons[faceIcons[lines[i].lineNumbers[j]]].Amount == 2)
				{
					lines[i].winningValue = Mathf.Max(lines[i].winningValue, icons[faceIcons[lines[i].lineNumbers[j]]].xTwo * betAmounts[currentBet]);
				}
				
				if(icons[faceIcons[lines[i].lineNumbers[j]]].Amount == 3)
				{
					// Three or more overwrites the value with that icon's tier. For example, cells
					// A,B,A,A,C reach a pair of A at the third cell and three A at the fourth, so
					// the line pays A's xThree times the bet.
					lines[i].winningValue = icons[faceIcons[lines[i].lineNumbers[j]]].xThree * betAmounts[currentBet];
					// Tiers 3, 4 and 5 each fire as the count climbs, so five scatters on one line
					// add scatterSize*(1+2+3), which is 60 at the default size of 10.
					CheckFreeSpins(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 1);
					CheckBonusPicks(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 3);
					lines[i].winner = true;
				}
				
				if(icons[faceIcons[lines[i].lineNumbers[j]]].Amount == 4)
				{
					lines[i].winningValue = icons[faceIcons[lines[i].lineNumbers[j]]].xFour * betAmounts[currentBet];
					CheckFreeSpins(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 2);
					CheckBonusPicks(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 4);
					lines[i].winner = true;
				}
				
				if(icons[faceIcons[lines[i].lineNumbers[j]]].Amount == 5)
				{
					lines[i].winningValue = icons[faceIcons[lines[i].lineNumbers[j]]].xFive * betAmounts[currentBet];
					CheckFreeSpins(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 3);
					CheckBonusPicks(icons[faceIcons[lines[i].lineNumbers[j]]].Name, 5);
					lines[i].winner = true;
				}
			}
		}
	}
	
	private void CheckFreeSpins(string Name, int amountToMultiply)
	{
		if(Name == "Scatter")
		{
			tempScatter += scatterSize * amountToMultiply;
		}
	}
	
	private void CheckBonusPicks(string Name, int amountGiven)
	{
		if(Name == "Bonus")
		{
			// The last bonus tier reached sets the picks, so five Bonus icons end at 5.
			tempBonusState = amountGiven;
		}
	}
	
	private IEnumerator StopSpin(int key)
	{
		reels[key].spinning = false;
		// Snaps the reel to its bare stop offset, without the whole-number part of the target.
		reels[key].reel.Offset = (float)offsetPositions[reels[key].slotOrder[reels[key].selectedSlot].offsetID];
		
		if(audioInfo.Length > 1 && audioInfo[1].audioClip)
		{ 
			audioSources[1].volume = audioInfo[1].audioVolume;
			audioSources[1].PlayOneShot(audioInfo[1].audioClip);
		}
		
		if(reels[key].reel.animation["Stop" + key])
		{
			reels[key].reel.animation.Play("Stop" + key);
		}
				
		// The last reel has the largest target, so its stop closes the spin; payout follows after
		// a 0.25 s pause.
		if(key == reels.Length - 1)
		{
			spinning = false;
			audioSources[0].Stop();
			spinSpeed = 0;
			
			yield return new WaitForSeconds(0.25f);
			
			float payout = 0;
					
			for(int i = 0; i < lineCount; i++)
			{
				if(lines[i].winningValue > 0)
				{
					payout += lines[i].winningValue;
					displayWinningEffects = true;
				}

				if(tempScatter > 0)
				{
					// Gives two seconds before the first free spin, and clears tempScatter so
					// later lines in this loop add nothing more.
					scatterTimer = 2;
					freeSpins += tempScatter;
					tempScatter = 0;
					
					// The scatter sound plays only if no bonus round is pending.
					if(tempBonusState == 0)
					{
						if(audioSources[3].isPlaying)
						{
							audioSources[3].Stop();
						}
						
						if(audioInfo.Length > 3 && audioInfo[3].audioClip)
						{
							audioSources[3].volume = audioInfo[3].audioVolume;
							audioSources[3].PlayOneShot(audioInfo[3].audioClip);
						}
					}
				}
				
				// BonusFade sets bonusGame at once, so the round is begun only once.
				if(tempBonusState > 0 && !bonusGame)
				{
					StartCoroutine(BonusFade());
				}
			}
				
			// payout sums the winning values of the lines bet on; for example, two lines at 50 and
			// 20 credit 70.
			if(payout > 0)
			{
				AddCoins(payout, true);
			}
		}
	}

	#endregion
	
	#region WinEffects
	
	private void DisableWinningEffects()
	{
		displayWinningEffects = false;
		
		foreach(LineInfo line in lines)
		{
			line.winner = false;
			line.winningValue = 0;
			line.lineParent.SetActive(false);
		}
	}
	
	#endregion
	
	#region ScatterStuff
	
	private void EngageFreeSpins()
	{
		if(!spinning && !bonusGame)
		{
			// The countdown pauses during a spin or bonus round, and any spin resets it to two
			// seconds.
			scatterTimer -= Time.deltaTime;
		}
		
		if(spinning && scatterTimer != 2)
		{
			scatterTimer = 2;
		}
		
		if(scatterTimer < 0)
		{	
			// Spin(0) deducts nothing and uses up one free spin.
			Spin(0);
			scatterTimer = 2;
			freeSpins--;
		}
	}
	
	#endregion

	#region UICrap
	
	private void AddCoins(float amount, bool increment)
	{
		if(userData)
		{
			userData.AddCoins(amount, increment);
		}
		
		// currentWinnings resets on each Spin and grows with line payouts and bonus returns.
		currentWinnings += amount;
	}
	
	private void AddExperience(float amount)
	{
		if(userData)
		{
			userData.AddExperience(amount);			
		}
	}
	
	private void SetVisuals(int count)
	{
		for(int i = 1; i < lines.Length + 1; i++)
		{
			if(i <= count)
			{
				lines[i - 1].lineParent.SetActive(true);
			}
			
			if(i > count)
			{
				lines[i - 1].lineParent.SetActive(false);
			}
		}
	}
	
	#endregion
	
	#region BonusGame
	
	private IEnumerator BonusFade()
	{
		// Set before the first yield so that StopSpin, the buttons and the free-spin countdown see
		// it at once.
		bonusGame = true;
		
		if(audioSources[0].isPlaying)
		{
			audioSources[0].Stop();
		}
		
		if(audioInfo.Length > 4 && audioInfo[4].audioClip)
		{
			audioSources[0].volume = audioInfo[4].audioVolume;
			audioSources[0].PlayOneShot(audioInfo[4].audioClip);
		}
		
		bonusWord.animation.Play("ShowBonusWord");
		
		// Waits out the bonus word display before starting the round.
		yield return new WaitForSeconds(3.1f);
		
		// Picks come from tempBonusState, and the multiplier is the current bet, so bonus prizes
		// scale with the bet.
		StartCoroutine(bonusScript.BeginBonusGame(tempBonusState, betAmounts[currentBet]));
		tempBonusState = 0;
		displayWinningEffects = false;
		
		for(int i = 0; i < lines.Length; i++)
		{
			lines[i].lineParent.SetActive(false);
		}
	}
	
	public void BonusReturn(float amount)
	{
		// Called by Bonus at the round's end; it resumes blinking the spin's winning lines and
		// credits the bonus total.
		bonusGame = false;
		displayWinningEffects = true;
		AddCoins(amount, true);
	}
	
	#endregion
	
	private void CalculateOffsetPositions()
	{
		if(reelSize % 2 == 0)
		{
			
		}
		else
		{
			// Offsets are i/reelSize; for example, reelSize 5 gives 0, 0.2, 0.4, 0.6 and 0.8.
			for(int i = 0; i < reelSize; i++)
			{
				offsetPositions.Add(posDividend * i);
			}
		}
	}
	
	#region OnClicks
	
	public void SpinButton()
	{
		// The cost is bet times lines; for example, a bet of 10 on 5 lines needs 50 coins.
		if(!spinning && !bonusGame && freeSpins == 0 && userData && betAmounts[currentBet] * lineCount <= userData.coins)
		{
			Spin(betAmounts[currentBet] * lineCount);
			
			if(audioSources[3].isPlaying)
			{
				audioSources[3].Stop();
			}
			
			if(audioInfo.Length > 2 && audioInfo[2].audioClip)
			{
				audioSources[3].audio.volume = audioInfo[2].audioVolume;
				audioSources[3].audio.PlayOneShot(audioInfo[2].audioClip);
			}
		}
	}
	
	public void IncreaseBet()
	{
		if(!spinning && !bonusGame && freeSpins == 0)
		{
			// Wraps from maxBet back to the lowest bet.
			if(currentBet == maxBet)
			{
				currentBet = 0;
			}
			else
			{
				currentBet++;
			}
		}
	}
	
	public void DecreaseBet()
	{
		if(!spinning && !bonusGame && freeSpins == 0)
		{
			if(currentBet == 0)
			{
				currentBet = maxBet;
			}
			else
			{
				currentBet--;
			}
		}
	}
	
	public void IncreaseLines()
	{
		if(!spinning && !bonusGame && freeSpins == 0)
		{	
			// The line count wraps between 1 and lines.Length; blinking results are hidden because
			// they covered the old count.
			if(lineCount == lines.Length)
			{
				lineCount = 1;
			}
			else
			{
				lineCount++;
			}
			
			SetVisuals(lineCount);
			displayWinningEffects = false;
		}
	}
	
	public void DecreaseLines()
	{
		if(!spinning && !bonusGame && freeSpins == 0)
		{
			if(lineCount == 1)
			{
				lineCount = lines.Length;
			}
			else
			{
				lineCount--;
			}
			
			SetVisuals(lineCount);
			displayWinningEffects = false;
		}
	}
	
	#endregion
	
	private void GuiRefresh()
	{
		betsReadout.text = betAmounts[currentBet].ToString();
		float totalBet = betAmounts[currentBet] * lineCount;
		totalBetsReadout.text = totalBet.ToString();
		winingsReadout.text = currentWinnings.ToString();
		linesReadout.text = lineCount.ToString();
		
		// The free-spin panel stays hidden during a bonus round.
		if(freeSpins > 0 && !bonusGame)
		{
			freeSpinsGui.SetActive(true);
			freeSpinsReadout.text = "Free Spins " + freeSpins.ToString();
		}
		else
		{
			freeSpinsGui.SetActive(false);
		}
	}
	
	public void PayTableButton()
	{
		displayPayTable = !displayPayTable;
		payTable.SetActive(displayPayTable);
	}
	
	public void MaxBetButton()
	{
		// Affordability is checked at maxBet before the bet changes, so an unaffordable press
		// leaves currentBet as it was.
		if(!spinning && !bonusGame && freeSpins == 0 && userData && betAmounts[maxBet] * lineCount <= userData.coins)
		{
			currentBet = maxBet;
			Spin(betAmounts[currentBet] * lineCount);
		}
	}
	
}
