/*
 * Runs a two-player match scene. Awake spawns both players and takes its HUD references from the
 * main camera's HUDReferencesScript. Update polls controller buttons to cycle stages, start, pause
 * and reload, and coroutines drive the match phases. StartMatch waits for both players to ready
 * up, then clears paused and sets matchStarted. DecrementLife counts deaths; when a player hits
 * zero, DetermineWinner plays slow motion and then either declares a winner (gameOver) or hands
 * off to StartSuddenDeath. Update notices destroyed player instances and Respawn recreates them.
 * The static paused flag, matchStarted flag and explosion counter are shared across the process
 * and outlive scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameManagerScript : MonoBehaviour {

	/// <summary>
	/// Static, so it keeps its value across scene loads; Awake resets it to true each time a scene
	/// with this manager loads.
	/// </summary>
	static public bool paused = true;
	public PlayerController p1;
	public PlayerController p2;
	private GameObject p1_Instance;
	private GameObject p2_Instance;
	public Transform p1_pos;
	public Transform p2_pos;
	/// <summary>
	/// Seconds Respawn waits before recreating a player whose death did not already set the
	/// exploded flag.
	/// </summary>
	private float respawnTime = 2f;
	private PlayerSpawnerGraphicScript playerSpawner_p1;
	private PlayerSpawnerGraphicScript playerSpawner_p2;
	private KennelScript kennel_p1;
	private KennelScript kennel_p2;
	/// <summary>
	/// Respawn sets this before its first yield. Update sees a null instance every frame until the
	/// new one exists, so without the flag it would start a Respawn coroutine per frame.
	/// </summary>
	private bool p1_respawning;
	private bool p2_respawning;
	/// <summary>
	/// Read by Respawn: true means no extra delay before respawning. Changed from outside through
	/// SetPlayerExploded.
	/// </summary>
	private bool p1_exploded = true;
	private bool p2_exploded = true;

	/// <summary>
	/// Indexed by zero-based player number, so DecrementLife and StartSuddenDeath can update either
	/// HUD without branching.
	/// </summary>
	private GameObject[] HUD_Lives_All;
	public GameObject HUD_Lives_p1;
	public GameObject HUD_Lives_p2;
	public Text matchText;
	public Text specialStock_p1;
	public Text specialStock_p2;
	public GameObject specialIcon_p1;
	public GameObject specialIcon_p2;
	public GameObject matchStats;
	public GameObject music;
	public MenuManagerScript pauseMenu;

	public int initialLives = 9;
	/// <summary>
	/// Index 0 is player 1, index 1 is player 2.
	/// </summary>
	public int[] playerLives;
	
	private bool suddenDeathStarted = false;
	private bool determiningWinner = false;
	private bool gameStarted = false;
	/// <summary>
	/// Static and exposed through GetMatchStarted; gates Start-button pausing so it only works
	/// while the fight is live.
	/// </summary>
	private static bool matchStarted = false;
	public bool gameOver = false;

	private int verySmallFontSize = 8;
	private int smallFontSize = 16;
	private int mediumFontSize = 32;
	private int largeFontSize = 64;
	
	private int currentLevelIndex;
	private float normalTimeScale = 1f;
	/// <summary>
	/// Time scale during the end-of-match slow motion; also applied to the music pitch so the audio
	/// slows with gameplay.
	/// </summary>
	private float slowMotion = 0.25f;
	
	public AudioClip startMatchSFX;
	
	private Color p1_Color;
	private Color p2_Color;
	public Color defaultTextColor;
	private Font defaultFont;
	private Font suddenDeathFont;

	/// <summary>
	/// Saved when pausing so unpausing restores it, e.g. 0.08 if the T-key slow mode was on, rather
	/// than forcing 1.
	/// </summary>
	static public float recentTimeScale;

	/// <summary>
	/// Static counter that DecrementNumRecentExplosions keeps at zero or above.
	/// </summary>
	static private int numRecentExplosions = 0;

	public GameObject[] specialBombs;



	void Awake() {
		// Statics keep their values across scene loads, so both flags are reset before this
		// scene's match.
		paused = true;
		matchStarted = false;
		
		//get references to each HUD game object for the 2 players
		HUDReferencesScript hudReferences = Camera.main.GetComponent<HUDReferencesScript>();
		HUD_Lives_p1 = hudReferences.GetHUD_P(1);
		HUD_Lives_p2 = hudReferences.GetHUD_P(2);
		matchText = hudReferences.GetMatchText();
		specialStock_p1 = hudReferences.GetSpecialStock_P(1);
		specialStock_p2 = hudReferences.GetSpecialStock_P(2);
		specialIcon_p1 = hudReferences.GetSpecialIcon_P(1);
		specialIcon_p2 = hudReferences.GetSpecialIcon_P(2);
		matchStats = hudReferences.GetMatchStats();
		
		// Spawner graphics and kennels are looked up under each player's spawn point, so each
		// spawn Transform needs them as children.
		playerSpawner_p1 = p1_pos.GetComponentInChildren<PlayerSpawnerGraphicScript>();
		playerSpawner_p2 = p2_pos.GetComponentInChildren<PlayerSpawnerGraphicScript>();
		
		kennel_p1 = p1_pos.GetComponentInChildren<KennelScript>();
		kennel_p2 = p2_pos.GetComponentInChildren<KennelScript>();
		
		//create an instance of p1 at the start and parent it to this gameObject
		p1_Instance = Instantiate(p1.gameObject, p1_pos.position, p1.transform.rotation) as GameObject;
		p1_Instance.transform.parent = transform;
		
		//create an instance of p2 at the start and parent it to this gameObject
		p2_Instance = Instantiate(p2.gameObject, p2_pos.position, p2.transform.rotation) as GameObject;
		p2_Instance.transform.parent = transform;
		
		//init lives based on initialLives
		playerLives = new int[2];
		
		HUD_Lives_All = new GameObject[2];
		HUD_Lives_All[0] = HUD_Lives_p1;
		HUD_Lives_All[1] = HUD_Lives_p2;
		
		SetInitialLives();
		
		// With the default initialLives of 9 the HUD shows "IX".
		HUD_Lives_p1.GetComponentInChildren<Text>().text = IntToRomanNumeral(playerLives[0]);
		HUD_Lives_p2.GetComponentInChildren<Text>().text = IntToRomanNumeral(playerLives[1]);
		
		defaultFont = matchStats.GetComponent<MatchStatsScript>().defaultFont;
		suddenDeathFont = matchStats.GetComponent<MatchStatsScript>().suddenDeathFont;
		
		// Needs an object tagged PauseMenu in the scene.
		pauseMenu = GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<MenuManagerScript>();
		
		Cursor.visible = false;
	}
	
	void Start () {
		Application.targetFrameRate = 60;
		
		// Stored so ReloadLevel and ReloadLevelImmediately return to this stage.
		currentLevelIndex = Application.loadedLevel;
		
		if(HUD_Lives_p1 == null || HUD_Lives_p2 == null) {
			Debug.Log("HUD element not set!");
		}
		
		matchStats.GetComponent<MatchStatsScript>().background.enabled = true; //turn this on when paused to show stats and info for the match thus far.  This should be turned off when match begins
		matchText.font = defaultFont;
		matchText.color = Color.black;
		matchText.text = Application.loadedLevel + ". \"" + Application.loadedLevelName.ToUpper() + "\"" + "\n\npress X to cats\n\nL1/R1 to cycle stage\n\npress O for stage select";
		matchText.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Unity's overloaded null check is true once the instance is destroyed. With 0 lives, or
		// while a winner is being determined, Respawn ends without spawning or setting the flag,
		// so a new attempt starts each frame.
		if(p1_Instance == null && !p1_respawning) {
			StartCoroutine(Respawn(1));
		}
		
		if(p2_Instance == null && !p2_respawning) {
			StartCoroutine(Respawn(2));
		}
		
		// Jump starts the ready sequence on the first press in the scene, or reloads the stage
		// once the results screen is up; between those states it does nothing here.
		if(Input.GetButtonDown("Jump_1") || Input.GetButtonDown("Jump_2")) {
			if(!gameStarted)  {
				gameStarted = true;
				StartCoroutine("StartMatch");
			}	else if(gameOver) {
				gameOver = false;
				StartCoroutine("ReloadLevel");
			}
		}
		
		// Stage cycling only works before the match, since gameStarted stays true until the scene
		// reloads.
		if(Input.GetButtonDown("Throw_1") || Input.GetButtonDown("Throw_2")) {	//L1, R1
			if(!gameStarted)  {
				LoadNextLevel();
			}
		}
		else if(Input.GetButtonDown("Grab_1") || Input.GetButtonDown("Grab_2")) {	//L2, R2
			if(!gameStarted)  {
				LoadPreviousLevel();
			}
		}
		if(Input.GetButtonDown("Melee_1") || Input.GetButtonDown("Melee_2")) {	//Triangle || Y
			if(!gameStarted)  {
				LoadRandomLevel();
			}
		}

		// Loads scene 0; ReloadLevelImmediately first resets the time scale when paused.
		if(Input.GetButtonDown("Circle_1") || Input.GetButtonDown("Circle_2")) {
			if(paused && !gameStarted) {
				ReloadLevelImmediately();
				Application.LoadLevel(0);
			}	else if(!gameStarted) {
				ReloadLevelImmediately();
				Application.LoadLevel(0);
			}
			
		}

		// ToggleGamePause ignores the request after game over; the pause menu then follows the
		// resulting paused value.
		if(Input.GetButtonDown("Start_1") || Input.GetButtonDown("Start_2")) {
			if(matchStarted) {
				ToggleGamePause();
        pauseMenu.SetMenuActive(0, paused, false);
			}
		}
		
		// Switches to 0.08 only from normal speed; any other scale, slow motion included, goes
		// back to normal.
		if(Input.GetKeyDown(KeyCode.T)) {
			if(Time.timeScale == normalTimeScale) {
				Time.timeScale = 0.08f;
			}	else {
				Time.timeScale = normalTimeScale;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		if(Input.GetKeyDown(KeyCode.W)) {
			Screen.fullScreen = !Screen.fullScreen;
		}
	}
	
	
	/// <summary>
	/// num is 1-based here, unlike the playerLives index. Nothing happens while a winner is being
	/// determined or the player has no lives left.
	/// </summary>
	IEnumerator Respawn(int num) {
		if(!determiningWinner) {
			if(num == 1 && playerLives[0] > 0) {
				
				p1_respawning = true;
				//avoid death explosion by waiting a little longer before respawn(unless graphic explosion is already happening)
				yield return new WaitForSeconds((p1_exploded) ? 0 : respawnTime);
				
				//create an instance of p1 at the start and parent it to this gameObject
				p1_Instance = Instantiate(p1.gameObject, p1_pos.position, p1.transform.rotation) as GameObject;
				p1_Instance.transform.parent = transform;
				
				p1_respawning = false;
				
				//check to see if eligible for free specialBomb (must have at least 3 less lives than player2)
				if(specialBombs != null && specialBombs.Length > 0 && (playerLives[1] - playerLives[0]) >= 3) {
					p1_Instance.GetComponent<PlayerController>().SetDefaultBombType(specialBombs[0]);
				}

				StartCoroutine(p1_Instance.GetComponent<PlayerController>().RespawnInvincibility());
			}	else if(num == 2 && playerLives[1] > 0) {
				
				p2_respawning = true;
				yield return new WaitForSeconds((p2_exploded) ? 0 : respawnTime);
				
				//create an instance of p2 at the start and parent it to this gameObject
				p2_Instance = Instantiate(p2.gameObject, p2_pos.position, p2.transform.rotation) as GameObject;
				p2_Instance.transform.parent = transform;
				
				p2_respawning = false;
				
				//check to see if eligible for free specialBomb (must have at least 3 less lives than player1)
				if(specialBombs != null && specialBombs.Length > 0 && (playerLives[0] - playerLives[1]) >= 3) {
					p2_Instance.GetComponent<PlayerController>().SetDefaultBombType(specialBombs[0]);
				}

				StartCoroutine(p2_Instance.GetComponent<PlayerController>().RespawnInvincibility());
			}
		}
	}
	
	private void SetInitialLives() {
	  for(int i=0; i < playerLives.Length; ++i) {
		  playerLives[i] = initialLives;
		}
	}
	
	/// <summary>
	/// p is the zero-based index, while the stat key uses the 1-based number: DecrementLife(0,
	/// "bomb") increments "bomb_player_1", and a self-destruct also increments "self_1". The flag
	/// checks let a zero count start DetermineWinner only once and block it during sudden death or
	/// game over.
	/// </summary>
	public void DecrementLife(int p, string source, bool selfDestruct = false) {
	  playerLives[p]--;
		HUD_Lives_All[p].GetComponentInChildren<Text>().text = IntToRomanNumeral(playerLives[p]);
		matchStats.GetComponent<MatchStatsScript>().IncrementValue(source + "_player_" + (p+1));
		if(selfDestruct) {
			matchStats.GetComponent<MatchStatsScript>().IncrementValue("self_" + (p+1));
		}
		
		//determine when a winner has been reached
		if(playerLives[p] <= 0 && !suddenDeathStarted && !gameOver && !determiningWinner) {
			determiningWinner = true;
			StartCoroutine(DetermineWinner());
		}
		
	}

	/// <summary>
	/// p goes straight into the tag, so an object tagged "BombStock" followed by p must exist and
	/// carry an Animator.
	/// </summary>
	public void SetBombStock(int p, int newStock) {
    GameObject.FindGameObjectWithTag("BombStock"+p).GetComponent<Animator>().SetInteger("stock", newStock);
	}
	
	/// <summary>
	/// Only 0 to 9 have numerals; anything else, including negatives or lives above 9, shows "!".
	/// </summary>
	private string IntToRomanNumeral (int i) {
	  string s = "";
	  switch (i) {
	  	case 0:
	  		s = "0";
	  		break;
		case 1: 
			s = "I";
			break;
		case 2:
			s = "II" ;
			break;
		case 3:
			s = "III";
			break;
		case 4:
			s = "IV";
			break;
		case 5:
			s = "V";
			break;
		case 6:
			s = "VI";
			break;
		case 7:
			s = "VII";
			break;
		case 8:
			s = "VIII";
			break;
		case 9:
			s = "IX";
			break;
		default:
			s = "!";
			break;
	  }
	  
	  return s;
	}
	
	/// <summary>
	/// During the slow-motion delay the other player can also die. Afterwards any player still
	/// holding lives wins; if none do, sudden death begins.
	/// </summary>
	IEnumerator DetermineWinner() {
		//start slow-motion
		Time.timeScale = slowMotion;
		music.GetComponent<AudioSource>().pitch = slowMotion;
		
		matchText.text = "wait for it...!";
		matchText.enabled = true;
		
		float surviveTime = 4f;
		// WaitForSeconds uses scaled time: 4 * 0.25 = 1 scaled second, which takes 4 real seconds
		// at time scale 0.25.
		yield return new WaitForSeconds(surviveTime * slowMotion);
		
		Time.timeScale = normalTimeScale;
		music.GetComponent<AudioSource>().pitch = normalTimeScale;
		
		//once the slow-motion is finished, determine the winner and show the match stats
		for(int i=0; i < playerLives.Length; ++i) {
		  if(playerLives[i] > 0) {
		  	matchStarted = false;
		  	matchText.text = "player " + (i+1) + "\nWINS!";
		  	paused = true;
		  	
		  	// Time scale is back to normal, so the win text shows for 4 real seconds before the
		  	// stats replace it.
		  	yield return new WaitForSeconds(surviveTime);
		  	matchStats.GetComponent<MatchStatsScript>().background.enabled = true;
		  	
		  	matchText.alignment = TextAnchor.MiddleCenter;
		  	
		  	matchText.fontSize = verySmallFontSize;
		  	matchText.color = Color.black;
		  	matchText.text = matchStats.GetComponent<MatchStatsScript>().GetFormatted();
		  	matchText.text += "\n press X to continue.";

		  	// gameOver makes the next Jump press reload the level.
		  	gameOver = true;
		  }
		}
		
		determiningWinner = false;
		
		// Reached when neither player has lives left.
		if(!suddenDeathStarted && !gameOver) {
			paused = true;
			StartCoroutine(StartSuddenDeath());
		}
		
	}
	
	IEnumerator StartSuddenDeath() {
		suddenDeathStarted = true;
		matchStarted = false;
		
		Time.timeScale = normalTimeScale;
		music.GetComponent<AudioSource>().pitch = normalTimeScale;
		
		matchText.enabled = true;
		matchText.fontSize = mediumFontSize;
		matchText.color = Color.red;
		matchText.font = suddenDeathFont;
		matchText.text = "SUDDEN DEATH!";
		// Gameplay stays paused for these 2 seconds because paused was set before this coroutine
		// started.
		yield return new WaitForSeconds(2f);
		matchText.enabled = false;

		matchText.fontSize = smallFontSize;
		matchText.color = defaultTextColor;
		matchText.font = defaultFont;
		
		// Each player gets one more life (0 becomes 1) and is respawned. Respawn works again
		// because determiningWinner was cleared first; suddenDeathStarted is cleared below, so the
		// next death to zero runs DetermineWinner again.
		for(int i=0; i < playerLives.Length; ++i) {
		  playerLives[i]++;
			HUD_Lives_All[i].GetComponentInChildren<Text>().text = IntToRomanNumeral(playerLives[i]);
			StartCoroutine(Respawn(i+1));
		}
		
		paused = false;
		matchStarted = true;
		suddenDeathStarted = false;
		gameOver = false;
		
	}
	
	/// <summary>
	/// Runs once per scene, after the first Jump press.
	/// </summary>
	IEnumerator StartMatch() {
		
		Camera.main.GetComponent<CamShakeSimple>().Shake();
		matchStats.GetComponent<MatchStatsScript>().background.enabled = false; //turn this off to remove dark background from "gameplay" (1 time only)
		matchText.enabled = false;
		
		music.GetComponent<AudioSource>().Play();
		
		
		bool player1Ready = false;
		bool player2Ready = false;
		// GetButtonDown is still true in the frame this coroutine starts, so this skips that frame
		// and the starting press does not count as a ready.
		while(Input.GetButtonDown("Jump_1") || Input.GetButtonDown("Jump_2")) { //player1 & player2
	    yield return null;
		}
	  // Each player must press their own Jump once; the countdown waits until both have.
	  do {
	    if(Input.GetButtonDown("Jump_1") && !player1Ready) {
	    	playerSpawner_p1.PlayReadySFX();
				playerSpawner_p1.SetAnimatorTrigger("ready");
				kennel_p1.PlayShakeAnimation();
				player1Ready = true;
			}

	    if(Input.GetButtonDown("Jump_2") && !player2Ready) {
	    	playerSpawner_p2.PlayReadySFX();
				playerSpawner_p2.SetAnimatorTrigger("ready");
				kennel_p2.PlayShakeAnimation();
				player2Ready = true;
			}
	    yield return null;
	  } while(!player1Ready || !player2Ready);
	  
		
		TextAnimatorScript textAnimator = matchText.gameObject.GetComponent<TextAnimatorScript>();
		textAnimator.SetDefaultColor(defaultTextColor);
		
		float textAnimateRate = 5f;
		matchText.color = defaultTextColor;
		matchText.text = "ready?";
		matchText.enabled = true;
		// Each word grows to 4x while fading to transparent; the next word waits until both
		// animations finish.
		textAnimator.AnimateScale(new Vector3(4, 4, 1), textAnimateRate, true, true);
		textAnimator.AnimateColor(new Color(defaultTextColor.r, defaultTextColor.g, defaultTextColor.b, 0f), textAnimateRate/3f, true, true);
		
		while(textAnimator.IsAnimatingScale() || textAnimator.IsAnimatingColor()) {
		  yield return null;
		}
		
		matchText.text = "set!?";
		matchText.enabled = true;
		textAnimator.AnimateScale(new Vector3(4, 4, 1), textAnimateRate, true, true);
		textAnimator.AnimateColor(new Color(defaultTextColor.r, defaultTextColor.g, matchText.color.b, 0f), textAnimateRate/3f, true, true);
		
		while(textAnimator.IsAnimatingScale() || textAnimator.IsAnimatingColor()) {
		  yield return null;
		}
		
		playerSpawner_p1.SetSpriteEnable(false);
		playerSpawner_p2.SetSpriteEnable(false);
		
		//FIGHT
		paused = false;
		matchStarted = true;
		
		matchText.text = "CATS!!!";
		matchText.enabled = true;
		textAnimator.AnimateScale(new Vector3(4, 4, 1), textAnimateRate, true, true);
		textAnimator.AnimateColor(new Color(defaultTextColor.r, defaultTextColor.g, defaultTextColor.b, 0f), textAnimateRate/3f, true, true);
		
		music.GetComponent<SoundScript>().PlayMainLoop();
		
		kennel_p1.PlayExplodeAnimation();
		kennel_p2.PlayExplodeAnimation();
		
	  Camera.main.GetComponent<CamShakeSimple>().Shake();
		Camera.main.GetComponent<AudioSource>().PlayOneShot(startMatchSFX, 1f);
		
		p1_Instance.GetComponent<PlayerController>().EnableSpriteRenderer(true);
		p2_Instance.GetComponent<PlayerController>().EnableSpriteRenderer(true);
		
		
		//wait until the text animation is done
		while(textAnimator.IsAnimatingScale()) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Half-second delay, in scaled time, before reloading the same stage after the results screen.
	/// </summary>
	IEnumerator ReloadLevel() {
		yield return new WaitForSeconds(.5f);
		
		Application.LoadLevel(currentLevelIndex);
	}
	
	public void ReloadLevelImmediately() {
		// Does nothing unless paused, which holds before the match starts and during pause or
		// results.
		if(paused == true) {
			Time.timeScale = normalTimeScale;
			Application.LoadLevel(currentLevelIndex);
		}
	}
	
	/// <summary>
	/// Wraps from the last build index back to 1, so cycling never picks index 0. With 5 levels,
	/// stage 4 goes to 1.
	/// </summary>
	private void LoadNextLevel() {
		if(Application.loadedLevel == Application.levelCount-1) {
			Application.LoadLevel(1);
		}	else {
			Application.LoadLevel(Application.loadedLevel+1);
		}
	}
	
	/// <summary>
	/// Wraps from 1 to the last index, e.g. to 4 when there are 5 levels.
	/// </summary>
	private void LoadPreviousLevel() {
		if(Application.loadedLevel == 1) {
			Application.LoadLevel(Application.levelCount-1);
		}	else {
			Application.LoadLevel(Application.loadedLevel-1);
		}
	}
	
	private void LoadRandomLevel() {
		// Integer Random.Range leaves out its upper bound, so this picks 1 to levelCount-1;
		// picking the current stage retries by recursion.
		int randIndex = Mathf.RoundToInt(Random.Range(1, Application.levelCount));
		
		if(randIndex == Application.loadedLevel) {
			LoadRandomLevel();
		}	else {
			Application.LoadLevel(randIndex);
		}
	}

	/// <summary>
	/// Any pNum other than 1 updates player 2's text.
	/// </summary>
	public void UpdateSpecialStock(int pNum, int newStock) {
		if(pNum == 1) {
			specialStock_p1.text = newStock.ToString();
		}	else {
			specialStock_p2.text = newStock.ToString();
		}
	}

	/// <summary>
	/// Any pNum other than 1 goes to player 2's icon.
	/// </summary>
	public void UpdateSpecialIcon(int pNum, int index) {
		if(pNum == 1) {
			specialIcon_p1.GetComponent<Animator>().SetInteger("specialIndex", index);
		}	else {
			specialIcon_p2.GetComponent<Animator>().SetInteger("specialIndex", index);
		}
	}

	/// <summary>
	/// Respawn reads these flags to choose its delay; any number other than 1 sets player 2's.
	/// </summary>
	public void SetPlayerExploded(int playerNum, bool exploded) {
		if(playerNum == 1) {
			p1_exploded = exploded;
		}	else {
			p2_exploded = exploded;
		}
	}

	/// <summary>
	/// Acts only during a live match that is not over. A time scale of 0 also stalls coroutines
	/// waiting on scaled time, and the match text fades to 30% alpha while paused.
	/// </summary>
	public void ToggleGamePause() {
		if(matchStarted && gameStarted && !gameOver) {
			paused = !paused;
			music.GetComponent<SoundScript>().PauseVolume(paused);
			if(paused) {
        recentTimeScale = Time.timeScale;
        Time.timeScale = 0;
        matchText.color = new Color(matchText.color.r, matchText.color.g, matchText.color.b, 0.3f);
			}	else {
        Time.timeScale = recentTimeScale;
        matchText.color = new Color(matchText.color.r, matchText.color.g, matchText.color.b, 1f);
			}
		}
	}

  /// <summary>
  /// Returns null for a destroyed or not-yet-respawned player and for any number other than 1 or 2.
  /// </summary>
  public GameObject GetPlayer(int playerNum) {
    if(playerNum == 1) {
      if(p1_Instance != null) {
        return p1_Instance;
      }
      return null;
    }
    else if(playerNum == 2) {
      if(p2_Instance != null) {
        return p2_Instance;
      }
      return null;
    }
      
    return null;
  }

	public bool GetGameStarted() {
		return gameStarted;
	}


	static public void IncrementNumRecentExplosions() {
		numRecentExplosions++;
	}
	
	/// <summary>
	/// Keeps extra decrements from pushing the count below zero.
	/// </summary>
	static public void DecrementNumRecentExplosions() {
		numRecentExplosions--;
		if(numRecentExplosions <= 0) {
			numRecentExplosions = 0;
		}
	}
	
	static public int GetNumRecentExplosions() {

		return numRecentExplosions;
	}

	static public bool GetMatchStarted() {
    return matchStarted;
	}

}
