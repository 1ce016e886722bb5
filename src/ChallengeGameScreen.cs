/*
 * Drives the in-round HUD for challenges. Refresh applies the player's button mode, shows the
 * challenge number and redraws ammo, hits and score with a pop animation. It also shows the
 * tutorial dialog once per level number. ButtonMode swaps the live ammo label in actualAmmoLabel
 * between two labels, so ammo updates and highlights land on the active shooting layout. Escape
 * opens screen 1, and retry reloads the current scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ChallengeGameScreen : UIScreen
{
    public Text LevelLabel;
    public Button ShootBtn;
    public Button CancelBtn;
    public Text Ammo1Label;
    public Text Ammo2Label;
    [SerializeField]
    public AmmoNotifier AmmoNotifier;
    public GameObject ShootMethod1;
    public GameObject ShootMethod2;
    public Text TargetsHitLabel;
    public Text ScoreLabel;

    public TutorialDialog TutorialDialog;

    /// <summary>
    /// The ammo label for the current button mode; Awake sets it so ChangeAmmo has a target before
    /// Refresh picks a mode.
    /// </summary>
    Text actualAmmoLabel;

    protected override void Awake()
    {
        base.Awake();
        actualAmmoLabel = Ammo1Label;
    }

    public override void Refresh()
    {
        base.Refresh();
        
        ButtonMode(Player.Instance.ButtonMode);
        ButtonLayout(Player.Instance.ButtonLayout);

        // Computes 1 - LevelNumber, so LevelNumber 0 shows Challenge 1 and LevelNumber -2 shows
        // Challenge 3.
        LevelLabel.text = "Challenge " + -(Player.Instance.LevelNumber - 1);

        ChangeAmmo();
        ChangeScoreAndTargetsHit();

        // The flag is set right after the tutorial is shown, so it appears only on the first
        // Refresh for this level number; later refreshes hide it instantly.
        if (TutorialDialog != null && !Player.Instance.TutorialShown[Player.Instance.LevelNumber])
        {
            TutorialDialog.Show(null,true);
            Player.Instance.TutorialShown[Player.Instance.LevelNumber] = true;
        }
        else if (TutorialDialog != null)
        {
            TutorialDialog.Hide(true);
        }
    }        

    public void ButtonMode(int value)
    {
        // Mode 0 uses the first label and shooting layout, and any other value uses the second;
        // the notifier is retargeted so its effects follow the visible label.
        if (value == 0)
        {
            actualAmmoLabel = Ammo1Label;
            actualAmmoLabel.text = Player.Instance.RoundAmmoLeft.ToString() + "/" + Player.Instance.RoundAmmoTotal;
            AmmoNotifier.Target = Ammo1Label.transform;
            ShootMethod1.SetActive(true);
            ShootMethod2.SetActive(false);
        }
        else
        {
            actualAmmoLabel = Ammo2Label;
            actualAmmoLabel.text = Player.Instance.RoundAmmoLeft.ToString() + "/" + Player.Instance.RoundAmmoTotal;
            AmmoNotifier.Target = Ammo2Label.transform;
            ShootMethod1.SetActive(false);
            ShootMethod2.SetActive(true);
        }
    }

    public void ButtonLayout(int value)
    {

    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPauseBtn();
        }
    }

    public void OnPauseBtn()
    {
        UISystem.Instance.SwitchToScreen(1, false);
    }

    public void OnRetryBtn()
    {
        GameManager.Instance.LoadChallenge(-1, 0);
        // Reloads the scene that is currently loaded, by its name.
        UISystem.Instance.SwitchToScene(Application.loadedLevelName, false);        
    }

    public void OnSliderChanged()
    {
        // Takes the volume from UIProgressBar.current rather than from a parameter.
        AudioListener.volume = UIProgressBar.current.value;
    }

    void ChallengeFailed()
    {
        UISystem.Instance.SwitchToScreen(3, false);
    }

    void ChangeScoreAndTargetsHit()
    {
        TargetsHitLabel.text = "Hits: " + Player.Instance.RoundKills.ToString();
        ScoreLabel.text = Player.Instance.RoundScore.ToString();
        
        // Each label jumps to 1.5x size and shrinks back to normal over 0.5 s, a pop that marks
        // every update.
        TargetsHitLabel.transform.localScale = Vector3.one * 1.5f;
        TargetsHitLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);

        ScoreLabel.transform.localScale = Vector3.one * 1.5f;
        ScoreLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
    }

    void ChangeAmmo()
    {
        actualAmmoLabel.text = Player.Instance.RoundAmmoLeft.ToString() + "/" + Player.Instance.RoundAmmoTotal;        
        actualAmmoLabel.transform.localScale = Vector3.one * 1.5f;
        // Killed once it completes, like the score tweens, so refreshes leave no tweens behind.
        actualAmmoLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic).SetAutoKill(true);
    }

    /// <summary>
    /// dir 1 fades the ammo label to red over 0.5 s; any other value fades it back to white.
    /// </summary>
    void HighlightAmmo(int dir)
    {
        if(dir == 1)
        {
            DOTween.To(() => actualAmmoLabel.color, x => actualAmmoLabel.color = x, Color.red, 0.5f).
                SetEase(Ease.OutCubic);
        }
        else
        {
            DOTween.To(() => actualAmmoLabel.color, x => actualAmmoLabel.color = x, Color.white, 0.5f).
                SetEase(Ease.OutCubic);
        }        
    }
}
