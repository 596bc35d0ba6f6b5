/*
 * Runs a three-reel slot machine. Click sets a flag: when the machine is idle, LateUpdate turns it
 * into a Luck spin, and during a spin Update turns it into stopping the next running reel. Luck
 * charges coinsPerPull, lets LateUpdate cycle reel textures while the running flags are set, and
 * clears them reel by reel. It then compares the textures and starts Jackpot, FreeGame or NoLuck,
 * which add prizes and streak bonuses to the shared score. UpdateScore animates that score on two
 * text meshes, and it is saved to PlayerPrefs on disable and restored at Start.
 */
using UnityEngine;
using System;
using System.Collections;

public class SlotMachineProgram : MonoBehaviour 
{
	#region Vars
	/// <summary>
	/// When set, LateUpdate keeps easing the backdrop colour toward the random targets that
	/// BackColorBlend picks.
	/// </summary>
	public bool useBackBlendColor = true;
	public Color secFadeColor = Color.magenta;
	/// <summary>
	/// Multiplies deltaTime in the easing factor: at 1 and 60 fps, each frame closes about 1/60 of
	/// the remaining colour gap.
	/// </summary>
	public float colorBlendSpeed = 1;

	public AppCustomizer app;
	public GUIManager guimanager;
	public TextMesh coinsText;
	public TextMesh coinsText2;
	public TextMesh bottomTitle;
	public Material twoInARowMat;
	public Material threeInARowMat;
	#endregion
	
	#region PRIVATES
	private Color back_Col1 = Color.white;
	private Color back_Col2 = Color.grey;
	//POST WIN VALUES
	private int comboMultiplier = 2;
	private int jackpotVal = 5000;
	private int winSevensVal = 1000; // 777
	private int winBarsVal = 500; // bar symbols triple
	private int winBellsVal = 100; // bell symbol triple
	private int winGrapesVal = 50; // 3 grapes
	private int winMelonVal = 30; // 3 quad melon symbols
	private int winOrangeVal = 20; // 3 Orange symbols
	private int winPlumVal = 10; // 3 Plum Symbols
	private int winLimeVal = 10; // 3 Lime symbols
	private int coinsPerPull =25; // how much each "pull" costs
	private string slotIconsFolderName = "Slot_Icons";

	/// <summary>
	/// Start sets this to comboMultiplier * coinsPerPull, 2 * 25 = 50 coins. CheckNumTimesInARow
	/// adds it for each win from the second in a row onward.
	/// </summary>
	private int comboVal; // value for combos and jackpots
	private const int startingScore = 250; // score in beginning in coins :)
	private int score;
    /// <summary>
    /// Jackpot and FreeGame add one to this, and NoLuck resets it to 0.
    /// </summary>
    private int numTimesWonInARow;

	/// <summary>
	/// Set by Click and cleared at the end of LateUpdate, so one click is seen only by the Update
	/// and LateUpdate of its frame.
	/// </summary>
	private bool isClicking = false;
	
	public GameObject notifyPrefab;
	public Transform notifyStartPoint;

	public Transform twoInARow;
	/// <summary>
	/// Filled in Start from Resources, and every reel texture comes from here. Jackpot reads
	/// indices up to 8, so the folder must hold at least nine textures.
	/// </summary>
	public Texture[] icons;
	private int index;
	private Material mat1;
	private Material mat2;
	private Material mat3;
	private Transform r1;
	private Transform r2;
	private Transform r3;
	private Transform speed1;
	private Transform speed2;
	private Transform speed3;
	private Transform button1;
	private Transform button2;
	private Transform button3;
	/// <summary>
	/// Set when a click halts a reel early. Luck then waits only 0.1 s before each later reel stop,
	/// and clears the flag after the third.
	/// </summary>
	private bool stop;
	private Transform nrBoard;
	private Transform nr1;
	private Transform nr2;
	private Transform nr3;
	private Transform nr4;
	/// <summary>
	/// True while WinBoard is inside one pass of its loop. Luck checks it so a second WinBoard is
	/// not started.
	/// </summary>
	private bool winBoardRuns;
	private Transform fLight;
	private bool flashLightTurning;
	private Transform arrowBoard;
	private Transform backG;
	private Color backRefCol;
	private Color backMainCol;
	private bool colorCoroutine;
	
	public AudioClip leverPullClip;
	public AudioClip buttonPress1Clip;
	public AudioClip buttonPress2Clip;
	public AudioClip rollStopClip;
	public AudioClip lose1Clip;
	public AudioClip lose2Clip;
	public AudioClip freeGameClip;
	public AudioClip winClip;
	public AudioClip resetMachineClip;

	// KEYS
	public string startButton = "q";
	public string stopButton = "e";
	
	/// <summary>
	/// Grows by 1 every spinning frame and feeds the reel index. It drops back to 100 once it
	/// passes 1000.
	/// </summary>
	private float slotSpeed = 12;
	private float minSpinSeconds = 1.5f;
	private float maxSpinSeconds = 3;
	
	/// <summary>
	/// True while the reel still changes texture. Luck sets all three and clears them in order 1,
	/// 2, 3, and a click clears the first one still set.
	/// </summary>
	private bool running1;
	private bool running2;
	public bool running3;
	/// <summary>
	/// True from the start of Luck until its result coroutine is started. It decides whether a
	/// click starts a spin or stops a reel.
	/// </summary>
	private bool machineRuns;
	/// <summary>
	/// True during Jackpot's celebration. It makes FreeGame skip, ends WinBoard's loop, and makes
	/// LateUpdate blink the number board and buttons.
	/// </summary>
	private bool _jackPot;

	#endregion


	#region PUBLICS
	/// <summary>
	/// Raised while Jackpot, FreeGame or NoLuck run, and lowered as each finishes.
	/// </summary>
	public bool inputLocked;

	#endregion

	#region STATICS
	public static SlotMachineProgram singleton;

	#endregion
	
	#region UNITY MONO
	void Awake() {
		// The first instance to wake becomes the singleton, and later ones leave it unchanged.
		if (singleton == null) singleton = this;
	}

    void OnDisable() {
        Debug.Log("SAVING SCORE on OnDisable");
        PlayerPrefs.SetInt("savedScore", score);
    }

    void InitialLaunchOrSetScore() {
        int numTimesPlayed = PlayerPrefs.GetInt("numTimesLaunched");

        // A launch count of 0 means the key is absent. UpdateScore(-1) then sets score to
        // startingScore (250) and writes the text directly.
        if(numTimesPlayed <= 0) {
            UpdateScore(-1, 0f); // initialize score
        } else {
            // With the start equal to score, the text is written at once. A saved score of 0
            // instead schedules the incentivized panel.
            score = PlayerPrefs.GetInt("savedScore");
            UpdateScore(score, 0f);
        }
       
        numTimesPlayed++;

        PlayerPrefs.SetInt("numTimesLaunched", numTimesPlayed);
    }

	public void Click() { 
        isClicking = true;
	}

	/// <summary>
	/// Reads only reel 1, which is enough when all three match. Any other texture name pays 0.
	/// </summary>
	int GetJackpotVal() {
		Debug.Log(mat1.mainTexture.name);

		// hard coded to do number checks on the icon names from strings
		
		if (mat1.mainTexture.name == "Icon_001") { // Melon
			return winMelonVal;
		} else if (mat1.mainTexture.name == "Icon_002") {// Lime
			return winLimeVal;
		} else if (mat1.mainTexture.name == "Icon_003") { // Grape
			return winGrapesVal;
		} else if (mat1.mainTexture.name == "Icon_004") { // Bells
			return winBellsVal;
		} else if (mat1.mainTexture.name == "Icon_005") { // Diamonds
			return jackpotVal;
		} else if (mat1.mainTexture.name == "Icon_006") { // Orange
			return winOrangeVal;
		} else if (mat1.mainTexture.name == "Icon_007") { // 777
			return winSevensVal;
		} else if (mat1.mainTexture.name == "Icon_008") { // Bars
			return winBarsVal;
		} else if (mat1.mainTexture.name == "Icon_009") { // Plum
			return winPlumVal;
		}
		
		return 0;
	}

	
	void Start() {
        InitialLaunchOrSetScore();

		// Iterating a Transform visits only direct children. A child that is not found leaves its
		// field null, and that field fails on first use.
		foreach (Transform m in transform){
			
			if (m.name == "arrow_board")
				arrowBoard = m;
			
			if (m.name== "button_1")
				button1 = m;
			
			if (m.name== "button_2")
				button2 = m;

			if (m.name== "button_3")
				button3 = m;
			
			if (m.name== "flashLight")
				fLight = m;
			
			if (m.name == "nr_1")
				nr1 = m;
			
			if (m.name == "nr_2")
				nr2 = m;
			
			if (m.name == "nr_3")
				nr3 = m;
			
			if (m.name == "nr_4")
				nr4 = m;
			
			if (m.name == "nr_board")
				nrBoard = m;

			if (m.name == "roll_1")
				r1 = m;
			
			if (m.name == "roll_2")
				r2 = m;
			
			if (m.name == "roll_3")
				r3 = m;
			
			if (m.name == "slotM_back")
				backG = m;

			if (m.name == "speed_1")
				speed1 = m;
			
			if (m.name == "speed_2")
				speed2 = m;
			
			if (m.name == "speed_3")
				speed3 = m;
		}

		// Every asset in the folder is cast to Texture, so any other asset type throws here.
		UnityEngine.Object[] objs = Resources.LoadAll(slotIconsFolderName);
		icons = new Texture[objs.Length];
		for (int i = 0; i < objs.Length;i++) {
			icons[i] = (Texture)objs[i];
		}
		
		// Reading renderer.material gives each reel its own material instance, so setting one
		// reel's texture leaves the others unchanged.
		mat1 = r1.renderer.material;
		mat2 = r2.renderer.material;
		mat3 = r3.renderer.material;
		index = 0;
		nrBoard.gameObject.SetActive(false);
		fLight.renderer.material.SetColor("_Color", Color.black);
		speed1.gameObject.SetActive(false);
		speed2.gameObject.SetActive(false);
		speed3.gameObject.SetActive(false);
		
		comboVal =  comboMultiplier * coinsPerPull;
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.C)) {
			StartCoroutine( Jackpot() );
		}
		if (Input.GetKeyDown(KeyCode.Alpha8)) {
            Invoke("AskIncentivizedScore", 1.2f);
		}
		if (Input.GetKeyDown(KeyCode.I)) {
            Debug.Log("Score to 10");
			SetScore(10);
		}
		
		
		// A click mid-spin stops only the first reel still running, which freezes its texture in
		// LateUpdate. Setting stop makes Luck's remaining waits 0.1 s.
		if (isClicking && machineRuns) {
			if (running1) {
				stop = true;
				running1 = false;
				speed1.gameObject.SetActive(false);
				button1.gameObject.SetActive(true);
				if (buttonPress1Clip != null) { 
                    audio.clip = buttonPress1Clip; 
                    audio.Play(); 
                }
			} else if (running2) {
				stop = true;
				running2 = false;
				speed2.gameObject.SetActive(false);
				button2.gameObject.SetActive(true);
				if (buttonPress2Clip != null) { 
                    audio.clip = buttonPress2Clip; 
                    audio.Play(); 
                }
			} else if(running3){
				stop = true;
				running3 = false;
				speed3.gameObject.SetActive(false);
				button3.gameObject.SetActive(true);

				nrBoard.gameObject.SetActive(false);

				audio.clip = buttonPress1Clip;
				audio.Play();
			}
		}
	}
	
	void LateUpdate () {
		if (icons.Length == 0 ) {
			return; } // exit script if there are no icons
		if(useBackBlendColor) {
			if (!colorCoroutine) StartCoroutine(BackColorBlend());
			// Each frame moves a fixed fraction of the remaining distance, so the colour eases
			// toward backRefCol without a fixed arrival time.
			backMainCol = Color.Lerp(backMainCol, backRefCol, Time.deltaTime*colorBlendSpeed );
			backG.renderer.material.color = backMainCol;
		}
		// Luck sets machineRuns before its first yield, so any later click in this spin goes to
		// Update's stop branch.
		if (isClicking && !machineRuns) {
			StartCoroutine(Luck());
			animation.Play();
			
			// Track click
			GoogleUniversalAnalytics ua = GoogleUniversalAnalytics.Instance;
			ua.sendEventHit(app.storeTitle, "PullLever");
		} else if (running3) {
			index = (int)(Time.deltaTime + slotSpeed);
			index = index % icons.Length;
			mat3.mainTexture = icons[index];
			// Example: slotSpeed 12 and deltaTime 0.016 give 12, and 12 % 9 = 3 with nine icons.
			// Because slotSpeed gains 1 per frame, reel 3 steps one icon per frame.
			slotSpeed += 1;
			
			// button 3 running
			if (Time.time % 1.9f < 1f) {
				// Hidden for the first 1 s of each 1.9 s period, then shown for 0.9 s. Reels 2 and
				// 1 use 1.7 s and 1.6 s, so the buttons blink out of step.
				button3.gameObject.SetActive( false );
			}else{
				button3.gameObject.SetActive( true );
			}
			
			// Reels stop in order 1, 2, 3, so nesting the checks under running3 covers every
			// spinning state.
			if (running2) {
				
				// button 2 running and delayed button 3
				if (Time.time % 1.7f < 1f) {
					button2.gameObject.SetActive( false );
				}else{
					button2.gameObject.SetActive( true );
				}
				
				// Random.Range(0, 3) returns 0, 1 or 2, so in one frame out of three reel 2 shows
				// reel 1's current icon. This raises the chance that the first two reels match.
				if (UnityEngine.Random.Range(0, 3) == 1) {
					mat2.mainTexture = mat1.mainTexture;
				}else{
					mat2.mainTexture =  icons[index];
				}
				
				// stuff for the 1st card
				if (running1) {
					if (Time.time % 1.6f < 1f) {
						button1.gameObject.SetActive( false );
					}else{
						button1.gameObject.SetActive( true );
					}
					mat1.mainTexture =  icons[index];
				}
			}
			
			if (slotSpeed > 1000) {
				slotSpeed = 100;
			}
		}
		
		
		// turns a rotate on a flashlight thing when jackpot is won
		if (flashLightTurning) {
			fLight.Rotate(Vector3.up * (600*Time.deltaTime));
			
			// if jackpot then buttons blink
			if (_jackPot) {
				// The number board shows for 1 s out of every 2 s.
				if (Time.time % 2f < 1f) {
					nrBoard.gameObject.SetActive(true);
				}else{
					nrBoard.gameObject.SetActive(false);
				}

				if (Time.time % 1.7f < 1f) {
					button1.gameObject.SetActive(false);
					button2.gameObject.SetActive(false);
					button3.gameObject.SetActive(false);

				} else {
					button1.gameObject.SetActive(true);
					button2.gameObject.SetActive(true);
					button3.gameObject.SetActive(true);
				}
			}
		}
		
		// shows the press arrow only before a pull button press
		if (Time.time % 2f < 1f && !machineRuns) {
			arrowBoard.gameObject.SetActive(true);
		} else {
			arrowBoard.gameObject.SetActive(false);
		}
		
		// Cleared last, so a click is never carried into the next frame.
		isClicking = false;
	}
    #endregion 

    #region MACHINE
    /// <summary>
    /// One spin: charge the pull, start the board sweep, stop the reels after random waits, then
    /// start the matching result coroutine.
    /// </summary>
    IEnumerator Luck () {
		machineRuns = true;

		// subtract
		score -= coinsPerPull; // how our score functions :)
		// Example: 250 becomes 225, and the counter scrolls down from 250 over 0.3 s with no
		// landing bump. At 10 coins the score clamps to 0, and the text jumps straight to 0.
		score = Mathf.Clamp(score, 0, int.MaxValue); // dont let us get negative...

		// update score
		UpdateScore(score + coinsPerPull, 0.3f, false); // so that we can scroll the number to 100 down to 0
		
		if (leverPullClip != null) { 
            audio.clip = leverPullClip; 
            audio.Play(); 
        }
		
		if (!winBoardRuns) {
			// Started by name so that Jackpot's StopCoroutine("WinBoard") can stop it.
			StartCoroutine("WinBoard");
		}
		
		running1 = true;
		running2 = true;
		running3 = true;
		speed1.gameObject.SetActive(true);
		speed2.gameObject.SetActive(true);
		speed3.gameObject.SetActive(true);
		nrBoard.gameObject.SetActive(true);

		// stop is read only when a wait begins, so a click during a wait does not shorten that
		// wait. The clicked reel has already frozen in Update.
		if (!stop) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(minSpinSeconds, maxSpinSeconds));
		}else{
			yield return new WaitForSeconds(0.1f);
		}
		
		speed1.gameObject.SetActive(false);
		button1.gameObject.SetActive(true);
		running1 = false;
		if (rollStopClip != null) { 
            audio.clip = rollStopClip; 
            audio.Play(); 
        }
		
		if (!stop) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(minSpinSeconds, maxSpinSeconds));
		} else {
			yield return new WaitForSeconds(0.1f);
		}
		
		speed2.gameObject.SetActive(false);
		button2.gameObject.SetActive(true);
		running2 = false;
		if (rollStopClip != null) { 
            audio.clip = rollStopClip; 
            audio.Play(); 
        }
		
		if (!stop) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(minSpinSeconds, maxSpinSeconds));
		} else {
			yield return new WaitForSeconds(0.1f);
		}
		
		// Cleared before the results, so the next spin uses full-length waits again.
		stop = false;
		speed3.gameObject.SetActive(false);
		button3.gameObject.SetActive(true);
		running3 = false;
		if (rollStopClip != null) { 
            audio.clip = rollStopClip; 
            audio.Play(); 
        }
		
		// Here we do the win/loses
		if (mat1.mainTexture.name == mat2.mainTexture.name) {

			// Reels 1 and 2 already match here. Jackpot sets _jackPot before its first yield, so
			// the FreeGame started next returns at once and a triple pays only the jackpot.
			if (mat2.mainTexture.name == mat3.mainTexture.name) {
				StartCoroutine(Jackpot());
			}

			StartCoroutine(FreeGame());
		} else {
			// A spin whose first two reels differ loses, even if reels 2 and 3 match.
			StartCoroutine(NoLuck());
		}
		
		nrBoard.gameObject.SetActive(false);
		machineRuns = false;
	}
	
	/// <summary>
	/// Pays GetJackpotVal, adds one to the streak, and runs 2.5 s of light, sound and board
	/// blinking.
	/// </summary>
	IEnumerator Jackpot () {
        inputLocked = true;

        numTimesWonInARow++;
        CheckNumTimesInARow();

		
		SpeechManager.singleton.PlayAmazingMusic();

		_jackPot = true;
		flashLightTurning = true;
		fLight.renderer.material.SetColor("_Color", Color.white);
		
		StopCoroutine("WinBoard");
		winBoardRuns = false;
		
		if (winClip != null) { 
            audio.clip = winClip; 
            audio.Play(); 
        }
		
		// Moves the board to the nr marker tied to reel 1's icon index. If reel 1 matches none of
		// these icons, the board stays where it is.
		if (mat1.mainTexture == icons[0]) {
			nrBoard.position = nr2.position;
		}
		if (mat1.mainTexture == icons[1]) {
			nrBoard.position = nr4.position;
		}
		if (mat1.mainTexture == icons[2]) {
			nrBoard.position = nr1.position;
		}
		if (mat1.mainTexture == icons[3]) {
			nrBoard.position = nr4.position;
		}
		if (mat1.mainTexture == icons[4]) {
			nrBoard.position = nr1.position;
		}
		if (mat1.mainTexture == icons[5]) {
			nrBoard.position = nr3.position;
		}
		if (mat1.mainTexture == icons[6]) {
			nrBoard.position = nr2.position;
		}
		if (mat1.mainTexture == icons[7]) {
			nrBoard.position = nr3.position;
		}
		if (mat1.mainTexture == icons[8]) {
			nrBoard.position = nr4.position;
		}

		// Example: three Icon_007 add 1000 coins, and the counter scrolls from the old total up to
		// the new one over 3 s.
		score += GetJackpotVal();
		UpdateScore(score - GetJackpotVal(), 3f);
        Debug.Log("JACKPOT!");
        StartCoroutine(Notify("+" + GetJackpotVal ()));
		// wait
		
		yield return new WaitForSeconds(2.5f);
		fLight.renderer.material.SetColor("_Color", Color.black);
		flashLightTurning = false;
		
		// fixes for jackpot
		_jackPot = false;

        inputLocked = false;
	}
	
	/// <summary>
	/// Refunds one pull when reels 1 and 2 match, with 1 s of lights, then keeps input locked for
	/// one more second.
	/// </summary>
	IEnumerator FreeGame () {
		
		// Prevent stack...
		if (!_jackPot) {

            inputLocked = true;

            numTimesWonInARow++;
            CheckNumTimesInARow();


			SpeechManager.singleton.PlayAmazingMusic();
			
			// flash the lights to get attention
			flashLightTurning = true;
			fLight.renderer.material.SetColor("_Color", Color.white);
			
			// play some sweet celebratory sounds
			if (freeGameClip != null) { 
                audio.clip = freeGameClip; 
                audio.Play(); 
            }
			
			StartCoroutine(Notify("+"+coinsPerPull));
			
			yield return new WaitForSeconds(1f);
			fLight.renderer.material.SetColor("_Color", Color.black);
			flashLightTurning = false;

            Debug.Log("FREE GAME");

			// earn this back
			score += coinsPerPull;
			// Example: 225 goes back to 250, scrolled over 2 s.
			UpdateScore(score - coinsPerPull, 2f);

            yield return new WaitForSeconds(1f);
            inputLocked = false;
		} // stack
	}
	
	/// <summary>
	/// Ends the streak and plays one of two lose clips chosen by time. score is unchanged, so
	/// UpdateScore either rewrites the text at once or, at 0 coins, opens the incentivized panel
	/// after 1.2 s.
	/// </summary>
	IEnumerator NoLuck () {
        inputLocked = true;

        // Losing streak reset...
        numTimesWonInARow = 0;
        CheckNumTimesInARow();

		// sound!
		if (lose1Clip != null && lose2Clip != null) {
			if (Time.time % 2f<1f) { 
                audio.clip = lose1Clip; 
            } else { 
                audio.clip = lose2Clip; 
            }
            audio.Play(); 
        }
		
		// update score
		UpdateScore(score, 1f);
		
		yield return new WaitForSeconds(0.6f);
		
		// The interstitial and its analytics event run only while coins remain.
		if (score > 0) {
            Debug.Log("About to call ShowInterstitial!");
            GoogleUniversalAnalytics gua = GoogleUniversalAnalytics.Instance;
            gua.sendEventHit(app.storeTitle, "Show Ad");
			AdManager.singleton.ShowInterstitial();
		}

        inputLocked = false;
	}
	
	/// <summary>
	/// The second consecutive win slides in the two banner, and later wins the three banner. Each
	/// adds comboVal on top of the win's own payout, so three wins in a row give bonuses of 0, 50
	/// and 50.
	/// </summary>
	void CheckNumTimesInARow() {
        Debug.Log("Combo: " + numTimesWonInARow);
        if (numTimesWonInARow == 2) {
            StartCoroutine(SlideCombo(2));
            score += comboVal;
            UpdateScore(score - comboVal, 1.5f);
        } else if (numTimesWonInARow > 2) {
            StartCoroutine(SlideCombo(3));
            score += comboVal;
            UpdateScore(score - comboVal, 1.5f);
        }
	}
	
	/// <summary>
	/// Swaps the banner material, tweens the banner to x = -10, waits 1 s, then tweens it to x =
	/// 10.
	/// </summary>
	IEnumerator SlideCombo (int num) {
		if (num == 3) {
			twoInARow.renderer.material = threeInARowMat;
		} else {
			twoInARow.renderer.material = twoInARowMat;
		}
		
		Go.to (twoInARow, 0.3f, new TweenConfig().setEaseType(EaseType.QuadIn).position(new Vector3(-10, 2.130238f, 2.993574f)));
		yield return new WaitForSeconds(1f);
		Go.to (twoInARow, 0.3f, new TweenConfig().setEaseType(EaseType.QuadIn).position(new Vector3(10, 2.130238f, 2.993574f)));
	}
	
	/// <summary>
	/// colorCoroutine keeps LateUpdate from starting a second run. Each phase holds a target for
	/// 1.5–2.5 s, and the second phase blends white with white, so its target is white.
	/// </summary>
	IEnumerator BackColorBlend () {
		colorCoroutine = true;
		back_Col2 = secFadeColor;
		backRefCol = Color.Lerp(back_Col1, back_Col2, UnityEngine.Random.value);
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 2.5f));
		
		back_Col2 = Color.white;
		backRefCol = Color.Lerp(back_Col1, back_Col2, UnityEngine.Random.value);
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 2.5f));
		colorCoroutine = false;
	}
	
	/// <summary>
	/// Steps the board through nr4, nr3, nr2 and nr1 at 0.3 s each. The loop condition is checked
	/// only between passes, so a pass in progress finishes unless StopCoroutine ends it.
	/// </summary>
	IEnumerator WinBoard () {
		while (!_jackPot && machineRuns) {
			winBoardRuns = true;
			
			nrBoard.position = nr4.position;
			yield return new WaitForSeconds(0.3f);
			nrBoard.position = nr3.position;
			yield return new WaitForSeconds(0.3f);
			nrBoard.position = nr2.position;
			yield return new WaitForSeconds(0.3f);
			nrBoard.position = nr1.position;
			yield return new WaitForSeconds(0.3f);
			
			winBoardRuns = false;			
		}
	}
	
    #endregion

    #region NOTIFY
    /// <summary>
    /// Spawns the prefab at notifyStartPoint with the given text and moves it 2 units up relative
    /// to its start over 2.5 s. It fades every listed renderer to transparent and destroys the
    /// object 3 s after the following frame.
    /// </summary>
    IEnumerator Notify(string text) {
        GameObject notification = (GameObject)GameObject.Instantiate(notifyPrefab, notifyStartPoint.position, Quaternion.identity);

        Notification not = notification.GetComponent<Notification>();
        not.textM.text = text;

        Go.to(notification.transform, 2.5f, new TweenConfig().setEaseType(EaseType.QuadOut).position(new Vector3(0, 1, 0) * 2, true));
        
        foreach(Renderer r in not.renderers) {
            Go.to(r.transform, 2.5f, new TweenConfig().setEaseType(EaseType.QuadIn).materialColor(new Color(1 ,1 ,1 ,0)));
        }

        yield return null;
        Destroy(notification, 3f);
    }
    #endregion
    #region SCORE

    //'start number' allows for incrementing the score counting up by any value
    void UpdateScore(int startingNumber, float timeToScroll) {
        UpdateScore(startingNumber, timeToScroll, true);
    }

    /// <summary>
    /// Scrolls from startingNumber to the current score. -1 resets the score to startingScore, and
    /// a non-positive start with no coins asks for more. Otherwise both meshes scroll, and only the
    /// first gets the landing bump.
    /// </summary>
    void UpdateScore(int startingNumber, float timeToScroll, bool doscale) {
        string coins = " Coins";
        
        if (startingNumber == -1) {
            score = startingScore;
            coinsText.text = score + coins;
            coinsText2.text = score + coins;
        } else if (startingNumber <= 0 && score <= 0) {
            Invoke("AskIncentivizedScore", 1.2f);
        } else {
            StartCoroutine(ScrollNumberByTime(startingNumber, score, coinsText, coins, timeToScroll, doscale));
            StartCoroutine(ScrollNumberByTime(startingNumber, score, coinsText2, coins, timeToScroll, false));
        }
        
    }

    /// <summary>
    /// Keeps the old value so the counter scrolls from it to scoreVal over 1 s.
    /// </summary>
    public void SetScore(int scoreVal) {
        int tempVal = score;

        score = scoreVal;
        UpdateScore(tempVal, 1f);
    }

    void SetScoreDefault() {
        SetScore(startingScore);
    }

    /// <summary>
    /// After timeVal, SetScoreDefault scrolls the score to startingScore.
    /// </summary>
    void SetScoreDelayed(int scoreVal, float timeVal) {
        Invoke("SetScoreDefault", timeVal);
    }
    
    void AskIncentivizedScore() {
        guimanager.OpenIncentivizedPanel();
    }
    
    /// <summary>
    /// Shows the video ad, then resets the coins to startingScore 0.7 s later.
    /// </summary>
    public void DoIncentivizedScore() {
        AdManager.singleton.ShowVideoAd();
        SetScoreDelayed(startingScore, 0.7f);
    }

    public IEnumerator ScrollNumberByTime(int startNumber, int destination, TextMesh tm, string suffix, float totalTime, bool doScale) {
        float timeElapsed = 0f;
        int currNum = startNumber;

        // With no change, or a destination of 0, the text is written at once without a scroll or
        // bump.
        if (currNum == destination || destination == 0) {
            tm.text = destination + suffix;
            yield break;
        }

        while (timeElapsed < totalTime) {
            // Example: 250 to 225 over 0.3 s is 237.5 at 0.15 s, and the int cast gives 237. Lerp
            // clamps t at 1.
            currNum = (int)Mathf.Lerp(startNumber, destination, timeElapsed / totalTime);
            tm.text = currNum + suffix;
            yield return null;
            timeElapsed += Time.deltaTime;
        }

        tm.text = destination + suffix;

        // little bump on the counter when it lands
        if (doScale) {
            // Scales the text up for 0.1 s, then tweens it over 0.3 s to the smaller scale.
            Go.to(tm.transform, 0.1f, new TweenConfig().setEaseType(EaseType.QuadInOut).scale(0.14573053f));
            yield return new WaitForSeconds(0.1f);
            Go.to(tm.transform, 0.3f, new TweenConfig().setEaseType(EaseType.QuadInOut).scale(0.08573052f));
        }
    }

    #endregion

}
