/*
 * Edits player settings. Start fills the quality choices from Unity's quality levels and locks the
 * control mode when the device has no gyroscope, and Refresh copies each stored setting into its
 * slider or selector. Each change handler passes its value straight to the matching Player method,
 * and the control mode also decides whether touch sensitivity can be edited. Player.Save is called
 * on leaving through back or Escape.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsScreen : UIScreen
{
    public Slider SoundVolumeSlider;
    public Slider MusicVolumeSlider;
    public OptionSelector QualitySelector;
    public OptionSelector ControlMode;
    public CanvasGroup SensitivityGroup;
    public Slider SensitivitySlider;        
    public OptionSelector BowDrawModeSelector;
    public OptionSelector ButtonLayoutSelector;

    protected override void Start()
    {
        base.Start();
      
        // The option names are set before Refresh so the stored index maps to a named quality
        // level.
        QualitySelector.OptionNames = QualitySettings.names;
        QualitySelector.Refresh(Player.Instance.Quality);
        
        if (SystemInfo.supportsGyroscope)
        {
            ControlMode.Refresh(Player.Instance.UseGyro);
            ControlMode.interactable = true;
        }
        else
        {
            // Without a gyroscope the selector shows option 0 and cannot be changed.
            ControlMode.Refresh(0);
            ControlMode.interactable = false;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        
        SensitivitySlider.value = Player.Instance.TouchSensitivity;
        SoundVolumeSlider.value = Player.Instance.SoundVolume;
        MusicVolumeSlider.value = Player.Instance.MusicVolume;
        QualitySelector.Refresh(Player.Instance.Quality);
        ControlMode.Refresh(Player.Instance.UseGyro);

        BowDrawModeSelector.Refresh(Player.Instance.ButtonMode);
        ButtonLayoutSelector.Refresh(Player.Instance.ButtonLayout);

        ShowSensitivity();
    }

    void ShowSensitivity()
    {
        // Sensitivity is editable only in touch control (UseGyro 0); in gyro mode the group is
        // dimmed to 25% alpha and the slider is disabled.
        if (Player.Instance.UseGyro == 0)
        {
            SensitivityGroup.alpha = 1;
            SensitivitySlider.interactable = true;
        }
        else
        {
            SensitivityGroup.alpha = 0.25f;
            SensitivitySlider.interactable = false;
        }
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();
        }                
    }

    public void OnSoundVolumeChanged(float value)
    {
        Player.Instance.ChangeSoundVolume(value);
    }

    public void OnMusicVolumeChanged(float value)
    {
        Player.Instance.ChangeMusicVolume(value);
    }

    public void OnQualityChanged(int value)
    {        
        Player.Instance.ChangeQuality(value);
    }

    public void OnControlModeChanged(int id)
    {
        Player.Instance.ChangeUseGyro(id);
        // Recomputes the sensitivity state so the group matches the new mode.
        ShowSensitivity();
    }

    public void OnSensitivityChanged(float value)
    {
        Player.Instance.ChangeTouchSensitivity(value);
    }

    public void OnBowDrawModeChanged(int id)
    {
        Player.Instance.ChangeBowDrawMode(id);
    }

    public void OnButtonLayoutChanged(int id)
    {
        Player.Instance.ChangeButtonLayout(id);
    }

    public void OnResetGame()
    {
        Player.Instance.ResetSettings();
        // Reloads every control from the reset values.
        Refresh();
    }

    public void OnBackBtn()
    {
        Player.Instance.Save();
        UISystem.Instance.SwitchToScreen(-1, false);
    }
}
