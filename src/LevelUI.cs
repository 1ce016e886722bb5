/*
 * Drives one level button. Refresh stores the level index, shows it counting from 1, builds three
 * coloured marks from the stars earned and locks or unlocks the button from
 * Player.Instance.Locations. Show and Hide fade it with a delay, and locked buttons stay at half
 * opacity. StartLevel plays an interstitial when possible and then loads the level's scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelUI : MonoBehaviour
{
    public Image Background;

    public Text StarsCounter;

    public Image LockImage;

    public Text LevelNumber;

    //Links
    private CanvasGroup myWidget;
    /// <summary>
    /// Starts false, so Enable and Disable leave the alpha alone until Show has run.
    /// </summary>
    private bool isVisible = false;

    private bool isEnabled;

    //Data
    private int levelId = -1;

    void Awake()
    {
        myWidget = GetComponent<CanvasGroup>();
    }

    public void Refresh(int levelId)
    {
        this.levelId = levelId;

        LevelNumber.text = (levelId + 1).ToString();

        //! Stars if level is completed
        int starCount = Player.Instance.GetStars(levelId);

        string starsText = string.Empty;

        // There are always three marks: a starCount of 2 gives orange, orange, grey, while counts
        // above 3 give three orange and counts of zero or less give all grey.
        for (int i = 0; i < 3; i++)
        {
            if (i < starCount)
            {
                starsText += "<color=orange>\uF005</color>";
            }
            else
            {
                starsText += "<color=grey>\uF005</color>";
            }
        }

        StarsCounter.text = starsText;

        if (Player.Instance.Locations[levelId] == 0)
        {
            Disable();
        }
        else
        {
            Enable();
        }
    }

    public void Show(float delay)
    {                                                          
        // Locked levels fade in only to half opacity.
        if (isEnabled)
        {
            myWidget.DOFade(1, 0.25f).SetEase(Ease.InOutCubic).SetDelay(delay);
        }
        else
        {
            myWidget.DOFade(0.5f, 0.25f).SetEase(Ease.InOutCubic).SetDelay(delay);
        }

        isVisible = true;
    }

    public void Hide(bool instant, float delay)
    {
        if (instant)
        {
            myWidget.alpha = 0;
        }
        else
        {
            myWidget.DOFade(0, 0.15f).SetEase(Ease.OutCubic).SetDelay(delay);
        }

        isVisible = false;
    }

    public void Enable()
    {
        isEnabled = true;
        LockImage.gameObject.SetActive(false);
        LevelNumber.gameObject.SetActive(true);
        if (isVisible)
        {
            myWidget.alpha = 1;
        }
    }

    public void Disable()
    {
        isEnabled = false;
        LockImage.gameObject.SetActive(true);
        LevelNumber.gameObject.SetActive(false);

        if (isVisible)
        {
            myWidget.alpha = 0.5f;
        }
    }

    public void StartLevel()
    {
        // isEnabled starts false, so nothing loads until Refresh or Enable has unlocked the
        // button.
        if (!isEnabled)
        {
            return;
        }

        //! If ads are present, first do that
        if (AdMob.Instance == null || !AdMob.Instance.ShowInterstitial(DelayedLoadLevel))
        {
            DelayedLoadLevel();
        }
    }

    void DelayedLoadLevel()
    {
        GameManager.Instance.LoadLevel(0, levelId);

        // Level index 7 loads scene L07.
        UISystem.Instance.SwitchToScene("L"+levelId.ToString("00"), false);
    }
}
