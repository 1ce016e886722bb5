using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The player's settings, progress and the state of the round being played. Settings and progress
/// are kept in PlayerPrefs; round changes reach the screens through UISystem's BroadcastMessage.
/// </summary>
public class Player
{
#region Variables
	private static Player instance;

	public const int LEVEL_COUNT = 30;
	public const int LEVELS_PER_AREA = 10;
	public const int ROUND_AMMO = 5;

	private const float DEFAULT_VOLUME = 1f;
	private const int DEFAULT_QUALITY = 3;
	private const float DEFAULT_TOUCH_SENSITIVITY = 0.5f;

	//// Settings
	public float SoundVolume { get; private set; }
	public float MusicVolume { get; private set; }
	public int Quality { get; private set; }
	public int UseGyro { get; private set; }
	public float TouchSensitivity { get; private set; }
	public int ButtonMode { get; private set; }
	public int ButtonLayout { get; private set; }
	public bool LimitFps { get; private set; }

	//// Progress
	/// <summary>
	/// 0 while the level is locked.
	/// </summary>
	public int[] Locations = new int[LEVEL_COUNT];
	private int[] stars = new int[LEVEL_COUNT];
	public LevelFlags TutorialShown = new LevelFlags();
	public int Money { get; private set; }
	public int Gems { get; private set; }
	public int XP { get; private set; }
	private Text moneyLabel, gemsLabel, xpLabel;

	//// Round
	/// <summary>
	/// A level's id, or minus the challenge's id.
	/// </summary>
	public int LevelNumber { get; private set; }
	public bool LevelOrChallenge { get; private set; }
	public int RoundAmmoLeft { get; private set; }
	public int RoundAmmoTotal { get; private set; }
	/// <summary>
	/// Arrows that targets awarded, on their way to the ammo label; a draw may begin on them.
	/// </summary>
	public int AmmoIncoming { get; private set; }
	/// <summary>
	/// Arrows shot that have not landed yet.
	/// </summary>
	private int arrowsInFlight;
	/// <summary>
	/// Carries awards to the ammo label; the round's game screen sets it.
	/// </summary>
	public AmmoNotifier AmmoNotifier;
	public int RoundKills { get; private set; }
	public int RoundScore { get; private set; }
	public int RoundStars { get; private set; }
	public int PreRoundStars { get; private set; }
	private bool roundOver;
#endregion

#region Properties
	public static Player Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Player();
			}
			return instance;
		}
	}

	public Text MoneyLabel
	{
		get { return moneyLabel; }
		set { moneyLabel = value; ShowStats(); }
	}

	public Text GemsLabel
	{
		get { return gemsLabel; }
		set { gemsLabel = value; ShowStats(); }
	}

	public Text XPLabel
	{
		get { return xpLabel; }
		set { xpLabel = value; ShowStats(); }
	}

	public int HighestLevelNumber
	{
		get
		{
			int highest = 0;
			for (int i = 0; i < LEVEL_COUNT; i++)
			{
				if (Locations[i] != 0)
					highest = i;
			}
			return highest;
		}
	}
#endregion

#region Methods
	private Player()
	{
		SoundVolume = MusicVolume = DEFAULT_VOLUME;
		Quality = DEFAULT_QUALITY;
		TouchSensitivity = DEFAULT_TOUCH_SENSITIVITY;
		LimitFps = true;
		LevelOrChallenge = true;
		ClearProgress();
	}

	//// Settings
	public void ChangeSoundVolume(float value)
	{
		SoundVolume = value;
		AudioListener.volume = value;
		GameManager.Instance.MusicVolume = MusicVolume * SoundVolume;
	}

	public void ChangeMusicVolume(float value)
	{
		MusicVolume = value;
		GameManager.Instance.MusicVolume = MusicVolume * SoundVolume;
	}

	public void ChangeQuality(int value)
	{
		Quality = value;
		QualitySettings.SetQualityLevel(value);
	}

	public void ChangeUseGyro(int value)
	{
		UseGyro = value;
		GameManager.Instance.UseGyro = value;
	}

	public void ChangeTouchSensitivity(float value)
	{
		TouchSensitivity = value;
		GameManager.Instance.TouchSensitivity = value;
	}

	public void ChangeBowDrawMode(int value)
	{
		ButtonMode = value;
		GameManager.Instance.ButtonMode = value;
	}

	public void ChangeButtonLayout(int value)
	{
		ButtonLayout = value;
		GameManager.Instance.ButtonLayout = value;
	}

	public void ResetSettings()
	{
		ChangeSoundVolume(DEFAULT_VOLUME);
		ChangeMusicVolume(DEFAULT_VOLUME);
		ChangeQuality(DEFAULT_QUALITY);
		ChangeUseGyro(0);
		ChangeTouchSensitivity(DEFAULT_TOUCH_SENSITIVITY);
		ChangeBowDrawMode(0);
		ChangeButtonLayout(0);
		LimitFps = true;
	}

	//// Progress
	public int GetStars(int id)
	{
		return stars[id];
	}

	public int GetStarsForArea(int area)
	{
		int count = 0;
		for (int i = area * LEVELS_PER_AREA; i < (area + 1) * LEVELS_PER_AREA; i++)
		{
			count += stars[i];
		}
		return count;
	}

	public int GetTotalStars()
	{
		int count = 0;
		for (int i = 0; i < LEVEL_COUNT; i++)
		{
			count += stars[i];
		}
		return count;
	}

	public void UnlockLevel(int id)
	{
		if (id < LEVEL_COUNT)
			Locations[id] = 1;
	}

	/// <summary>
	/// The next level opens unless it starts another area.
	/// </summary>
	private void UnlockNextLevel()
	{
		if (LevelNumber % LEVELS_PER_AREA != LEVELS_PER_AREA - 1)
			UnlockLevel(LevelNumber + 1);
	}

	public void LoadLevel(int id)
	{
		LevelNumber = id;
		LevelOrChallenge = true;
	}

	public void LoadNextLevel()
	{
		LoadLevel(LevelNumber + 1);
	}

	/// <summary>
	/// The round is replayed as it was, level or challenge, so nothing changes.
	/// </summary>
	public void LoadLastLevel()
	{
	}

	public void LoadChallenge(int id)
	{
		LevelNumber = -id;
		LevelOrChallenge = false;
	}

	public void LoadLastChallenge()
	{
	}

	/// <summary>
	/// Three stars with every arrow of the round left, two with half of them or more, else one.
	/// </summary>
	public int CompleteLevel()
	{
		if (RoundAmmoLeft >= RoundAmmoTotal)
			RoundStars = 3;
		else if (RoundAmmoLeft * 2 >= RoundAmmoTotal)
			RoundStars = 2;
		else
			RoundStars = 1;

		PreRoundStars = stars[LevelNumber];
		stars[LevelNumber] = Mathf.Max(PreRoundStars, RoundStars);
		UnlockNextLevel();
		return RoundStars;
	}

	public void SkipLevel()
	{
		UnlockNextLevel();
	}

	/// <summary>
	/// Progress goes back to the start; settings stay.
	/// </summary>
	public void Reset()
	{
		ClearProgress();
		Save();
	}

	private void ClearProgress()
	{
		Locations = new int[LEVEL_COUNT];
		Locations[0] = 1;
		stars = new int[LEVEL_COUNT];
		TutorialShown = new LevelFlags();
		Money = Gems = XP = 0;
		ShowStats();
	}

	private void ShowStats()
	{
		if (moneyLabel) moneyLabel.text = Money.ToString();
		if (gemsLabel) gemsLabel.text = Gems.ToString();
		if (xpLabel) xpLabel.text = XP.ToString();
	}

	public void Save()
	{
		PlayerPrefs.SetFloat("SoundVolume", SoundVolume);
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetInt("Quality", Quality);
		PlayerPrefs.SetInt("UseGyro", UseGyro);
		PlayerPrefs.SetFloat("TouchSensitivity", TouchSensitivity);
		PlayerPrefs.SetInt("ButtonMode", ButtonMode);
		PlayerPrefs.SetInt("ButtonLayout", ButtonLayout);
		PlayerPrefs.SetInt("LimitFps", LimitFps ? 1 : 0);
		for (int i = 0; i < LEVEL_COUNT; i++)
		{
			PlayerPrefs.SetInt("Location" + i, Locations[i]);
			PlayerPrefs.SetInt("Stars" + i, stars[i]);
		}
		PlayerPrefs.SetInt("Money", Money);
		PlayerPrefs.SetInt("Gems", Gems);
		PlayerPrefs.SetInt("XP", XP);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// What was never saved keeps its current value; the engine-wide settings apply at once.
	/// </summary>
	public void Load()
	{
		SoundVolume = PlayerPrefs.GetFloat("SoundVolume", SoundVolume);
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", MusicVolume);
		Quality = PlayerPrefs.GetInt("Quality", Quality);
		UseGyro = PlayerPrefs.GetInt("UseGyro", UseGyro);
		TouchSensitivity = PlayerPrefs.GetFloat("TouchSensitivity", TouchSensitivity);
		ButtonMode = PlayerPrefs.GetInt("ButtonMode", ButtonMode);
		ButtonLayout = PlayerPrefs.GetInt("ButtonLayout", ButtonLayout);
		LimitFps = PlayerPrefs.GetInt("LimitFps", LimitFps ? 1 : 0) != 0;
		for (int i = 0; i < LEVEL_COUNT; i++)
		{
			Locations[i] = PlayerPrefs.GetInt("Location" + i, Locations[i]);
			stars[i] = PlayerPrefs.GetInt("Stars" + i, stars[i]);
		}
		Money = PlayerPrefs.GetInt("Money", Money);
		Gems = PlayerPrefs.GetInt("Gems", Gems);
		XP = PlayerPrefs.GetInt("XP", XP);
		ShowStats();

		AudioListener.volume = SoundVolume;
		QualitySettings.SetQualityLevel(Quality);
	}

	//// Round
	public void PrepareForRound()
	{
		RoundAmmoTotal = RoundAmmoLeft = ROUND_AMMO;
		AmmoIncoming = arrowsInFlight = RoundKills = RoundScore = RoundStars = 0;
		roundOver = false;
		// An award of the last round must not arrive in this one.
		DOTween.Kill("AMMO");
	}

	public void StartLevel()
	{
		GameManager.Instance.playerController.StartRound();
	}

	public void StartChallenge()
	{
		GameManager.Instance.playerController.StartRound();
	}

	public void SpendAmmo()
	{
		RoundAmmoLeft--;
		arrowsInFlight++;
		Broadcast("ChangeAmmo", null);
	}

	/// <summary>
	/// The award is incoming until the AmmoNotifier has carried it to the ammo label.
	/// </summary>
	public void ReplenishAmmo(int count)
	{
		AmmoIncoming += count;
		AmmoNotifier.Carry(count);
	}

	public void AmmoArrived(int count)
	{
		AmmoIncoming -= count;
		RoundAmmoLeft += count;
		Broadcast("ChangeAmmo", null);
	}

	/// <summary>
	/// 1 when the trigger is used with no arrow left, -1 when it is let go.
	/// </summary>
	public void NoMoreAmmoShot(int dir)
	{
		Broadcast("HighlightAmmo", dir);
	}

	/// <summary>
	/// A target shot down: a level is won once every target in it is down.
	/// </summary>
	public void AddKill(int score)
	{
		RoundKills++;
		RoundScore += score;
		Broadcast("ChangeScoreAndTargetsHit", null);

		if (!LevelOrChallenge || roundOver)
			return;
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
		{
			if (!enemy.isShotDown)
				return;
		}
		roundOver = true;
		GameManager.Instance.CompleteLevel();
	}

	/// <summary>
	/// An arrow hit something or fell away; with none left, none incoming and none in flight the
	/// round is lost.
	/// </summary>
	public void ProjectileLanded()
	{
		arrowsInFlight--;

		if (roundOver || RoundAmmoLeft > 0 || AmmoIncoming > 0 || arrowsInFlight > 0)
			return;
		roundOver = true;
		if (LevelOrChallenge)
			GameManager.Instance.FailLevel();
		else
			GameManager.Instance.FailChallenge();
	}

	private void Broadcast(string message, object value)
	{
		UISystem.Instance.BroadcastMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
#endregion

	/// <summary>
	/// A flag for every level number, the zero and negative ones of challenges too.
	/// </summary>
	public class LevelFlags
	{
		private Dictionary<int, bool> flags = new Dictionary<int, bool>();

		public bool this[int levelNumber]
		{
			get { bool value; return flags.TryGetValue(levelNumber, out value) && value; }
			set { flags[levelNumber] = value; }
		}
	}
}
