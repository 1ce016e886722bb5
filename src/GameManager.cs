/*
 * Persistent game-flow singleton that links saved player state, analytics and UI. Awake keeps the
 * first instance across scenes, loads the save, and applies the frame-rate, gyroscope and music
 * settings. It also finds the tagged player and initialises DOTween. Load methods cancel pending
 * timers, pick a level or challenge on Player, log a start event and prepare the round. Complete
 * and fail calls wait on a coroutine, then clear isGameInProgress, log the result and broadcast it
 * to UISystem.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;
using DG.Tweening;

public class GameManager : MonoBehaviour {
	private static GameManager instance;
	//Game Status Properties
	private bool isGameInProgress = true;
	private bool isPaused = false;
	private AudioSource music;
	
	public PlayerController playerController;
	public GameScreen gameScreen;
	
	public bool IsGameInProgress {
		get { return isGameInProgress; }
	}
	
	public bool IsPaused
	{
		get { return isPaused; }
	}
	
	public AudioSource Music
	{
		get { return music; }
	}
	
	public float MusicVolume
	{
		// -1 marks a missing AudioSource, since real volumes lie in 0..1.
		get { return ((music) ? (music.volume) : (-1)); }
		set { if (music) music.volume = value; }
	}
	
	public float TouchSensitivity
	{
		set { if (playerController) playerController.TouchSensitivity = value; }
	}
	
	public int UseGyro
	{
		set { if (playerController) playerController.UseGyro = value; }
	}
	
	public int ButtonMode
	{
		set { if (gameScreen != null) gameScreen.ButtonMode(value); }
	}
	
	public int ButtonLayout
	{
		set { if (gameScreen != null) gameScreen.ButtonLayout(value); }
	}
	
	public static GameManager Instance {
		get {
			// AddComponent runs Awake at once; instance is still null there, so Awake registers
			// the new object and makes it persistent.
			if (instance == null)
			{
				GameObject go = new GameObject("GameManager");	
				instance = go.AddComponent<GameManager>();
			}
	
		    return instance;
		}
	}
	
	
	void Awake() {
		// A second GameManager, such as one in a later scene, removes itself so the first stays
		// the only instance.
		if (instance != null) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;
			
			// LoadGame must run before the settings below, which read Player.Instance values.
			LoadGame();
			
			if (Player.Instance.LimitFps)
			{
				Application.targetFrameRate = 30;
			}
			else
			{
				Application.targetFrameRate = -1;
			}
			
			// A gyro setting above 0 on a device without a gyroscope is reset to 0; otherwise the
			// gyroscope is enabled whenever it exists, whatever the setting.
			if (Player.Instance.UseGyro > 0 && !SystemInfo.supportsGyroscope)
			{
				Player.Instance.ChangeUseGyro(0);
			}
			else if (SystemInfo.supportsGyroscope)
			{
				Input.gyro.enabled = true;
			}
			
			music = GetComponent<AudioSource>();
			if (music)
			{
				// Music is scaled by the overall sound volume, e.g. 0.5 * 0.8 gives 0.4.
				music.volume = Player.Instance.MusicVolume * Player.Instance.SoundVolume;
				// Music keeps playing, at its own level, when the AudioListener is paused or
				// turned down.
				music.ignoreListenerPause = music.ignoreListenerVolume = true;
			}
			
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player)
			{
				playerController = player.GetComponent<PlayerController>();
			}
			else
			{
				playerController = null;
			}
			
			DOTween.Init(true, true);
			DOTween.defaultAutoPlay = AutoPlay.AutoPlayTweeners;
		}
	}
	
	public void Init()
	{
	}
	
	void Update () {
	
	}
	
	//Game Management Methods
	public void Pause() {
		isPaused = true;
	}
	
	public void Resume() {
		isPaused = false;
	}
	
	public void StartGame()
	{
		// Negative level numbers denote challenges.
		if (Player.Instance.LevelNumber < 0)
		{
			StartChallenge();
		}
		else
		{
			StartLevel();
		}
	}
	
	public void LoadLevel(int action, int id = 0)
	{
		// Cancels a pending complete or fail timer so it cannot end the round being loaded.
		StopAllCoroutines();
		
		// -1 reloads the last level, 0 loads id, 1 the next; other values load nothing but still
		// start a round.
		if (action == -1)
		{
			Player.Instance.LoadLastLevel();
		}
		else if (action == 0)
		{
			Player.Instance.LoadLevel(id);
		}
		else if (action == 1)
		{
			Player.Instance.LoadNextLevel();
		}
		// Level 7 is logged as "L07".
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Level", "L" + Player.Instance.LevelNumber.ToString("00"));
		
		isPaused = false;
		isGameInProgress = true;
		
		Player.Instance.PrepareForRound();
	}
	
	public void StartLevel()
	{
		Player.Instance.StartLevel();
	}
	
	public void UnloadLevel()
	{
		isGameInProgress = false;
	}
	
	public void CompleteLevel()
	{
		// The result is recorded only after a 1.5-second delay.
		StartCoroutine(CompleteLevelAfterTimer(1.5f));
	}
	
	IEnumerator CompleteLevelAfterTimer(float time)
	{
		yield return new WaitForSeconds(time);
		
		isGameInProgress = false;
		int starCount = Player.Instance.CompleteLevel();
		SaveGame();
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Level", Application.loadedLevelName, starCount);
		UISystem.Instance.BroadcastMessage("LevelCompleted", SendMessageOptions.DontRequireReceiver);
	}
	
	public void FailLevel()
	{
		StartCoroutine(FailLevelAfterTimer(1.0f));
	}
	
	IEnumerator FailLevelAfterTimer(float time)
	{
		yield return new WaitForSeconds(time);
		
		isGameInProgress = false;
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "Level", Application.loadedLevelName);
		UISystem.Instance.BroadcastMessage("LevelFailed", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SkipLevel()
	{
		isGameInProgress = false;
		Player.Instance.SkipLevel();
		SaveGame();
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Undefined, "Level", Application.loadedLevelName);
	}
	
	public void QuitLevel(int id)
	{
		isGameInProgress = false;
	}
	
	public void LoadChallenge(int action, int id = 0)
	{
		StopAllCoroutines();
		
		if (action == -1)
		{
			Player.Instance.LoadLastChallenge();
		}
		else if (action == 0)
		{
			Player.Instance.LoadChallenge(id);
		}
		
		// Challenges use negative level numbers, so -3 is logged as "C03".
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Challenge", "C" + (-Player.Instance.LevelNumber).ToString("00"));
		
		isPaused = false;
		isGameInProgress = true;
		
		Player.Instance.PrepareForRound();
	}
	
	public void StartChallenge()
	{
		Player.Instance.StartChallenge();
	}
	
	public void UnloadChallenge()
	{
		isGameInProgress = false;
	}
	
	public void FailChallenge()
	{
		StartCoroutine(FailChallengeAfterTimer(1.0f));
	}
	
	IEnumerator FailChallengeAfterTimer(float time)
	{
		yield return new WaitForSeconds(time);
		
		isGameInProgress = false;
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, "Challenge", Application.loadedLevelName, Player.Instance.RoundScore);
		UISystem.Instance.BroadcastMessage("ChallengeFailed", SendMessageOptions.DontRequireReceiver);
	}
	
	public void QuitChallenge(int id)
	{
		isGameInProgress = false;
	}
	
	public void RestartGame()
	{
		Player.Instance.Reset();
	}
	
	public void SaveGame()
	{
		Player.Instance.Save();
	}
	
	public void LoadGame()
	{
		Player.Instance.Load();
	}
	
	public void Quit()
	{
		Application.Quit();
	}
}
