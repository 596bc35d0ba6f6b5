/*
 * Runs a pick-based bonus round. SlotMachine starts it through BeginBonusGame, which adds picks,
 * shares out winningAmounts among the clickable objects and shows the bonus scene. Each BonusClick
 * spends one pick and adds the clicked object's value to totalWinnings. When picks reach zero,
 * CheckRemaining runs EndBonusGame, which reveals every value, plays the end animation and hands
 * the total to SlotMachine.BonusReturn. Update eases the ambience volume toward ambienceFadeValue
 * while fading is set, and redraws the picks readout and revealed values. Entry i of audioInfo is
 * always played on audioSources[i].
 */
using UnityEngine;
using System.Collections;

public class Bonus : MonoBehaviour
{
	public GameObject bonusScene;
	public BonusItemInfo[] clickableObjects;
	public float[] winningAmounts;
	public AudioInfo[] audioInfo;
	public tk2dTextMesh choicesLeftReadout;
	private AudioSource[] audioSources;
	private float ambienceFadeValue;
	private float totalWinnings;
	private float attempts;
	private bool bonusReady;
	private bool fading;

	void Awake()
	{
		audioSources = FindObjectsOfType<AudioSource>();
		ambienceFadeValue = 0.0f;
		
		// The ambience clip is set to loop here but only started in BeginBonusGame, and its volume
		// is driven from Update.
		if(audioInfo.Length > 0 && audioInfo[0].audioClip)
		{
			audioSources[0].clip = audioInfo[0].audioClip;
			audioSources[0].loop = true;
		}
	}
	
	#region Main Update
	
	void Update()
	{
		if(fading)
		{
			// Lerp by deltaTime*2.5 closes that fraction of the remaining gap each frame, so the
			// volume eases toward the target instead of reaching it at a fixed time.
			audioSources[0].volume = Mathf.Lerp(audioSources[0].volume, ambienceFadeValue, Time.deltaTime * 2.5f);
		}
		
		RefreshGUI();
	}
	
	#endregion
	
	#region Bonus Games
	
	public IEnumerator BeginBonusGame(float amount, float multiplier)
	{
		fading = true;
		
		// Picks are added rather than set, so any picks still outstanding carry over; SlotMachine
		// passes the picks earned on the spin.
		attempts += amount;
		totalWinnings = 0;
				
		if(audioInfo.Length > 0)
		{
			ambienceFadeValue = audioInfo[0].audioVolume;
			
			if(audioInfo[0].audioClip)
			{
				audioSources[0].Play();
			}
		}
		
		yield return new WaitForSeconds(1);
		
		bonusScene.SetActive(true);
		
		if(bonusScene.animation["BonusStart"])
		{
			bonusScene.animation.Play("BonusStart");
		}
		
		if(audioInfo.Length > 1 && audioInfo[1].audioClip)
		{ 
			audioSources[1].volume = audioInfo[1].audioVolume;
			audioSources[1].PlayOneShot(audioInfo[1].audioClip);
		}
		
		// Each object draws one amount without replacement, so the values are a shuffle of
		// winningAmounts scaled by multiplier. For example, {5,10,20} with multiplier 2 gives 10,
		// 20 and 40 in random order. There must be at least as many winningAmounts as
		// clickableObjects.
		ArrayList valueBundle = new ArrayList();

		for(int i = 0; i < winningAmounts.Length; i++)
		{
			valueBundle.Add(winningAmounts[i]);
		}
		
		for(int i = 0; i < clickableObjects.Length; i++)
		{
			clickableObjects[i].obj.renderer.enabled = true;
			clickableObjects[i].obj.collider2D.enabled = true;
			int selectedValue = Random.Range(0, valueBundle.Count);
			clickableObjects[i].obj.GetComponent<BonusObjectValue>().Value = ((float)valueBundle[selectedValue]) * multiplier;
			valueBundle.RemoveAt(selectedValue);
		}
		
		// bonusReady lets RefreshGUI draw values, and clearing fading leaves the ambience at the
		// volume the lerp reached.
		bonusReady = true;
		fading = false;
	}
	
	IEnumerator EndBonusGame()
	{
		// Zeroing attempts makes BonusClick ignore further clicks and hides the readout.
		attempts = 0;
		fading = true;

		for(int i = 0; i < clickableObjects.Length; i++)
		{
			clickableObjects[i].obj.renderer.enabled = false;
			clickableObjects[i].obj.collider2D.enabled = false;
			// Every value, picked or not, is revealed for two seconds.
			clickableObjects[i].obj.GetComponent<BonusObjectValue>().displayValue = true;
		}
		
		yield return new WaitForSeconds(2);
		
		for(int i = 0; i < clickableObjects.Length; i++)
		{
			clickableObjects[i].obj.GetComponent<BonusObjectValue>().displayValue = false;
			// Resetting opacity makes the next round's reveals fade in again from transparent.
			clickableObjects[i].valueOpacity = 0.0f;
		}

		if(bonusScene.animation["BonusEnd"])
		{
			bonusScene.animation.Play("BonusEnd");
		}
		
		if(audioInfo.Length > 2 && audioInfo[2].audioClip)
		{
			audioSources[2].volume = audioInfo[2].audioVolume;
			audioSources[2].PlayOneShot(audioInfo[2].audioClip);
		}
		
		bonusReady = false;
		
		yield return new WaitForSeconds(1);
		
		// With fading still set, Update lowers the ambience toward zero during the final second
		// before it is stopped.
		ambienceFadeValue = 0;
		bonusScene.SetActive(false);
		// Hands the round total back to SlotMachine, which credits it and leaves bonus mode.
		GetComponent<SlotMachine>().BonusReturn(totalWinnings);
		yield return new WaitForSeconds(1);
		
		if(audioSources[0].isPlaying)
		{
			audioSources[0].Stop();
		}
		
		fading = false;
	}
	
	public void BonusClick(tk2dUIItem item)
	{
		// Once the picks are used up, nothing more is picked while the round ends.
		if(attempts <= 0)
		{
			return;
		}
		
		if(audioInfo.Length > 3 && audioInfo[3].audioClip)
		{
			audioSources[3].volume = audioInfo[3].audioVolume;
			audioSources[3].PlayOneShot(audioInfo[3].audioClip);
		}
		
		// The value was already multiplied when it was assigned, so it is added as is.
		totalWinnings += item.GetComponent<BonusObjectValue>().Value;
		
		item.GetComponent<BonusObjectValue>().displayValue = true;
		item.renderer.enabled = false;
		item.collider2D.enabled = false;
		attempts--;
		
		StartCoroutine(CheckRemaining());
	}
	
	IEnumerator CheckRemaining()
	{
		// Only the pick that brings attempts to exactly zero schedules the end, after a one-second
		// pause so its value can be seen.
		if(attempts == 0)
		{
			yield return new WaitForSeconds(1);
			StartCoroutine(EndBonusGame());
		}
		else
		{
			yield break;
		}
	}
	
	private void RefreshGUI()
	{
		// For example, 2 shows "2 Choices Left", 1 shows "1 Choice Left", and 0 hides the readout.
		if(attempts > 1)
		{
			choicesLeftReadout.renderer.enabled = true;
			choicesLeftReadout.text = attempts.ToString() + " Choices Left";
		}
		else if(attempts == 1)
		{
			choicesLeftReadout.renderer.enabled = true;
			choicesLeftReadout.text = attempts.ToString() + " Choice Left";
		}
		else
		{
			choicesLeftReadout.renderer.enabled = false;
		}
		
		if(bonusReady)
		{
			foreach(BonusItemInfo item in clickableObjects)
			{
				BonusObjectValue value = item.obj.GetComponent<BonusObjectValue>();
				tk2dTextMesh text = item.obj.GetComponentInChildren<tk2dTextMesh>();
				text.renderer.enabled = value.displayValue;
				
				if(value.displayValue)
				{
					// Opacity moves toward 1 by a deltaTime fraction each frame, so a revealed
					// value is about 63% opaque after one second.
					item.valueOpacity = Mathf.Lerp(item.valueOpacity, 1.0f, Time.deltaTime);
					text.color = new Color(1.0f, 1.0f, 1.0f, item.valueOpacity);
					text.text = value.Value.ToString();
				}
			}
		}
	}
	
	#endregion
}
