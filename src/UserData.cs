/*
 * Keeps coins, level and experience in PlayerPrefs and shows them through tk2d readouts. Update
 * reloads every value from PlayerPrefs each frame, so writes from AddCoins, AddExperience or
 * ResetUserData appear on the next frame. fluxCoins is the displayed coin count; it climbs toward
 * the stored value with a sound and a particle effect. The object persists across scene loads and
 * also runs in edit mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UserData : MonoBehaviour
{
	private float expLevelMultiplier = 2f;

	public tk2dTextMesh coinsReadout;

	public tk2dTextMesh levelReadout;

	public tk2dTextMesh levelExpReadout;

	public tk2dUIProgressBar levelExpProgress;

	public GameObject settingsPanel;

	public ParticleSystem coinsParticles;

	public AudioInfo[] audioInfo;

	public SettingsInfo settings;

	[HideInInspector]
	public float coins;

	[HideInInspector]
	public float fluxCoins;

	private int currentLevel;

	private float currentExperience;

	private float lastExpToLevel;

	private float expToLevel;

	private float totalBet;

	private AudioSource[] audioSources;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		audioSources = FindObjectsOfType<AudioSource>();
		// Defaults are written only when no Coins key exists, as on a first run.
		if (!PlayerPrefs.HasKey("Coins"))
		{
			ResetUserData();
		}
		coins = PlayerPrefs.GetFloat("Coins");
		fluxCoins = coins;
	}

	public void ResetUserData()
	{
		PlayerPrefs.SetInt("Level", 1);
		PlayerPrefs.SetFloat("Coins", 1000f);
		PlayerPrefs.SetFloat("Experience", 0f);
		PlayerPrefs.SetFloat("LastLevelExperience", 0f);
		PlayerPrefs.SetFloat("ExperienceToLevel", 1000f);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			// This is written before the reload below, so the 20 extra coins count up on the
			// readout.
			PlayerPrefs.SetFloat("Coins", coins + 20f);
		}
		coins = PlayerPrefs.GetFloat("Coins");
		currentLevel = PlayerPrefs.GetInt("Level");
		currentExperience = PlayerPrefs.GetFloat("Experience");
		lastExpToLevel = PlayerPrefs.GetFloat("LastLevelExperience");
		expToLevel = PlayerPrefs.GetFloat("ExperienceToLevel");
		if (fluxCoins < coins)
		{
			// Climbs at 100 coins per second, so a 250 coin gain takes 2.5 s to show in full. The
			// sound uses index 3 of the AudioSources found at wake, so at least four must exist.
			fluxCoins += Time.deltaTime * 100f;
			if (!audioSources[3].isPlaying)
			{
				if (audioInfo.Length > 0 && audioSources[3].clip != audioInfo[0].audioClip)
				{
					audioSources[3].clip = audioInfo[0].audioClip;
					audioSources[3].volume = audioInfo[0].audioVolume;
				}
				audioSources[3].Play();
				coinsParticles.Play(true);
			}
		}
		// A drop in coins, or overshoot from the climb, snaps the readout straight to the stored
		// value.
		if (fluxCoins > coins)
		{
			fluxCoins = coins;
			audioSources[3].loop = false;
			coinsParticles.Stop(true);
		}
		RefreshGUI();
	}

	/// <summary>
	/// With increment true, the stored total rises and the readout counts up to it. With false, the
	/// readout jumps at once, and the amount is added to the coins value cached by the last Update.
	/// </summary>
	public void AddCoins(float amount, bool increment)
	{
		if (increment)
		{
			PlayerPrefs.SetFloat("Coins", PlayerPrefs.GetFloat("Coins") + amount);
		}
		else
		{
			PlayerPrefs.SetFloat("Coins", coins + amount);
			fluxCoins = PlayerPrefs.GetFloat("Coins");
		}
	}

	public void AddExperience(float amount)
	{
		PlayerPrefs.SetFloat("Experience", currentExperience + amount);
		// Uses values cached by the last Update and gains at most one level per call. With 900 of
		// 1000 and 150 added, 1050 is stored, the level rises, the last threshold becomes 1000 and
		// the next becomes 1000 × 2 = 2000. Experience is cumulative and is not reset.
		if (currentExperience + amount >= expToLevel)
		{
			PlayerPrefs.SetInt("Level", currentLevel + 1);
			PlayerPrefs.SetFloat("LastLevelExperience", expToLevel);
			PlayerPrefs.SetFloat("ExperienceToLevel", expToLevel * expLevelMultiplier);
		}
	}

	private void RefreshGUI()
	{
		// n0 formats with group separators and no decimals.
		levelExpReadout.text = currentExperience.ToString("n0");
		// Progress within the current level: (1050 - 1000) / (2000 - 1000) = 0.05 for the example
		// above.
		levelExpProgress.Value = (currentExperience - lastExpToLevel) / (expToLevel - lastExpToLevel);
		coinsReadout.text = fluxCoins.ToString("n0");
		levelReadout.text = currentLevel.ToString();
	}

	private void SettingsClick()
	{
		settings.showSettings = !settings.showSettings;
		settingsPanel.SetActive(settings.showSettings);
	}

	public void ButtonHereClick()
	{
		Application.OpenURL(settings.commentLink);
	}

	public void ButtonUnityClick()
	{
		Application.OpenURL(settings.moreProductsLink);
	}

	public void ButtonHomeClick()
	{
		Application.OpenURL(settings.officialWebsite);
	}
}
