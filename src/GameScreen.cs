/*
 * Drives the in-round HUD for normal levels. Refresh applies the player's button mode, shows the
 * level number counted from 1, redraws the ammo count with a pop animation and shows the tutorial
 * dialog once per level number. ButtonMode picks which of two ammo labels and shooting layouts is
 * live, and later ammo updates and highlights reach that label through actualAmmoLabel. Escape
 * opens screen 1, while LevelCompleted and LevelFailed switch to screens 3 and 4.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameScreen : UIScreen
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

    public TutorialDialog TutorialDialog;

    Text actualAmmoLabel;

    protected override void Awake()
    {
        base.Awake();
        // Gives ChangeAmmo a label to write to before Refresh has chosen a mode.
        actualAmmoLabel = Ammo1Label;
    }

    public override void Refresh()
    {
        base.Refresh();
        
        ButtonMode(Player.Instance.ButtonMode);
        ButtonLayout(Player.Instance.ButtonLayout);

        // LevelNumber is zero-based, so 0 shows Level 1.
        LevelLabel.text = "Level " + (Player.Instance.LevelNumber+1);

        ChangeAmmo();

        // Marking the tutorial as shown right away limits it to the first Refresh for this level
        // number; later refreshes hide it instantly.
        if(TutorialDialog != null && !Player.Instance.TutorialShown[Player.Instance.LevelNumber])
        {
            TutorialDialog.Show(null,true);            
            Player.Instance.TutorialShown[Player.Instance.LevelNumber] = true;            
        }
        else if(TutorialDialog != null)
        {
            TutorialDialog.Hide(true);
        }
    }

    public void ButtonMode(int value)
    {
        // Mode 0 picks the first label and layout, and any other value picks the second; the
        // notifier target follows the chosen label.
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
        GameManager.Instance.LoadLevel(-1, 0);
        UISystem.Instance.SwitchToScene(Application.loadedLevelName, false);
    }

    void LevelCompleted()
    {
        UISystem.Instance.SwitchToScreen(3, false);
    }

    void LevelFailed()
    {
        UISystem.Instance.SwitchToScreen(4, false);
    }

    void ChangeAmmo()
    {
        actualAmmoLabel.text = Player.Instance.RoundAmmoLeft.ToString() + "/" + Player.Instance.RoundAmmoTotal;
        // Scales the label from 1.5 back to 1 over 0.5 s, a pop on each ammo change.
        actualAmmoLabel.transform.localScale = Vector3.one * 1.5f;
        actualAmmoLabel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutCubic);
    }

    void HighlightAmmo(int dir)
    {
        // dir 1 fades the label to red over half a second; any other value fades it back to white.
        if(dir == 1)
        {
            actualAmmoLabel.DOColor(Color.red, 0.5f).SetEase(Ease.OutCubic);
        }
        else
        {
            actualAmmoLabel.DOColor(Color.white, 0.5f).SetEase(Ease.OutCubic);
        }
    }
}
