/*
 * Shows one area card on the level menu and keeps its locked or unlocked look in step with the
 * player's progress. An area counts as unlocked when Player.Instance.Locations holds a nonzero
 * entry at its first level, id * Player.LEVELS_PER_AREA. Refresh may unlock that level once total
 * stars reach starsToUnlock, then picks Disable, Enable, or Disable followed by the delayed
 * CelebrationEnable coroutine. Expand grows the card, moves it to its grandparent's position, asks
 * AreasGroup to hide the other cards and shows LevelsGroup for this area, and Contract plays the
 * reverse. OnUnlockBtn unlocks areas 1 through this one at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AreaUI : MonoBehaviour
{
    public Image Background;

    public Image Image;
    
    public CanvasGroup ImageContainer;

    public Image LockIcon;

    public Text AreaNameLabel;

    public Text StarsCounter;

    public Button UnlockBtn;

    public Text UnlockCostLabel;

    public LevelsGroup LevelsGroup;

    //! Set from editor
    public int id;

    /// <summary>
    /// Total stars across all areas that Refresh needs before it unlocks this area's first level.
    /// </summary>
    public int starsToUnlock = 10;

    public int moneyToUnlock = 20;

    //Links
    private Transform myTransform;
    /// <summary>
    /// Set in Start from the grandparent; Expand, Contract and OnUnlockBtn call it, so they rely on
    /// Start having run.
    /// </summary>
    private AreasGroup myAreasGroup;
    private CanvasGroup myWidget;

    /// <summary>
    /// Saved by Expand and moved back to by Contract, so a Contract assumes an earlier Expand.
    /// </summary>
    private Vector3 backupPos;
    private string backupAreaName;

    /// <summary>
    /// Enable, Disable and CelebrationEnable change the Background tint only while this is true.
    /// </summary>
    private bool isVisible = true;
    private bool isEnabled;
    private bool expanded;
    public bool Expanded{ get{return expanded;}}

    public float Alpha
    {
        get { return myWidget.alpha; }
        set { myWidget.alpha = value; }
    }

    //! After an area is enabled we delay the change to keep the celebration going
    public float celebrationDelay = -1f;

    private float waitDelay = 0.5f;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        myWidget = GetComponent<CanvasGroup>();
        AreaNameLabel.text = "Area " + (id + 1);
    }

    // Use this for initialization
    void Start()
    {
        myAreasGroup = transform.parent.parent.GetComponent<AreasGroup>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh(int areaId)
    {
        // The unlock runs before the lock check below, so an area that has just reached
        // starsToUnlock falls into the celebration branch: its first level now reads nonzero and
        // celebrationDelay is 1.
        if (Player.Instance.GetTotalStars() >= starsToUnlock && Player.Instance.Locations[id * Player.LEVELS_PER_AREA] == 0)
        {
            Player.Instance.UnlockLevel(id * Player.LEVELS_PER_AREA);
            GameManager.Instance.SaveGame();
            celebrationDelay = 1f;
        }

        if (Player.Instance.Locations[id * Player.LEVELS_PER_AREA] == 0)
        {
            Disable();
        }
        else if (celebrationDelay >= 0)
        {
            // The locked look goes on first, so the card stays greyed and unclickable while the
            // coroutine waits.
            Disable();
            StartCoroutine(CelebrationEnable());
        }
        else
        {
            Enable();
        }
    }

    private void OnPress(bool pressed)
    {
     
    }

    private void OnClick()
    {
        if (isEnabled)
        {
            Expand();
        }
    }

    public void Expand()
    {
        if (!isEnabled)
        {
            return;
        }

        Vector2 bgSize = new Vector2(900, 530);

        DOTween.To(() => Background.transform.GetComponent<RectTransform>().sizeDelta, x => Background.transform.GetComponent<RectTransform>().sizeDelta = x, bgSize, 0.5f)
        .SetEase(Ease.InOutCubic);

        ImageContainer.DOFade(0, 0.1f)
                    .SetEase(Ease.OutCubic);
              
        backupPos = myTransform.position;
        Vector3 parentPos = myTransform.parent.parent.position;
        myTransform.DOMove(parentPos, 0.5f).SetEase(Ease.InOutCubic);

        myAreasGroup.Hide(this);
        LevelsGroup.Show(id);
    }

    public void Contract()
    {
        LevelsGroup.Hide();

        Vector2 bgSize = new Vector2(300, 400);

        DOTween.To(() => Background.transform.GetComponent<RectTransform>().sizeDelta, x => Background.transform.GetComponent<RectTransform>().sizeDelta = x, bgSize, 0.35f)
            .SetEase(Ease.InOutCubic).SetDelay(waitDelay).OnComplete(OnContractComplete);

        // With waitDelay 0.5, the resize and move run from 0.5 to 0.85 seconds and the image fades
        // back in from 0.74 to 0.99 seconds.
        ImageContainer.DOFade(1, 0.25f)
            .SetEase(Ease.InOutCubic).SetDelay(waitDelay + 0.24f);
    
        myTransform.DOMove(backupPos, 0.35f).SetEase(Ease.InOutCubic).SetDelay(waitDelay);

        myAreasGroup.Show();
    }

    void OnContractComplete()
    {
        myAreasGroup.OnShowComplete();
    }

    public void Hide()
    {
        DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 0, 0.25f).SetEase(Ease.InCubic);
        isVisible = false;
    }

    public void Show()
    {

        DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 1, 0.5f).SetEase(Ease.InOutCubic).SetDelay(waitDelay + 0.1f);
        isVisible = true;
    }

    public void Enable()
    {
        isEnabled = true;

        int starCount = Player.Instance.GetStarsForArea(id);

        // Shows this area's stars against a fixed 30.
        StarsCounter.text = starCount + " <color=orange>\uF005</color> / 30 <color=orange>\uF005</color>";
      
        Image.color = Color.white;
        LockIcon.gameObject.SetActive(false);
        // Undoes the scale of 3 that a celebration can leave on the icon.
        LockIcon.transform.localScale = Vector3.one;
        myWidget.blocksRaycasts = true;

        if (isVisible)
        {
            Color bgColor = Color.black;
            bgColor.a = 0.64f;
            Background.color = bgColor;
        }
    }

    //! Due to high psychological reward for completing tasks, we will delay the celebration of an unlocking an area for a while
    public IEnumerator CelebrationEnable()
    {
        // Disable has already run, so the card shows as locked for celebrationDelay seconds.
        yield return new WaitForSeconds(celebrationDelay);

        isEnabled = true;
        int starCount = Player.Instance.GetStarsForArea(id);
        StarsCounter.text = starCount + " <color=orange>\uF005</color> / 30 <color=orange>\uF005</color>";
 
        LockIcon.transform.localScale = Vector3.one;

        if (isVisible)
        {
            //! Animate the fadding in
            Color bgColor = Color.black;
            // Over one second the Background goes from the locked alpha 0.25 to 0.65, and the
            // Image goes from the 0.75 that Disable set to full.
            bgColor.a = 0.25f;
            Background.color = bgColor;
            Background.DOFade(0.65f, 1).SetEase(Ease.OutCubic);
       
            Image.DOFade(1, 1).SetEase(Ease.OutCubic);

            // The lock grows to three times its size while fading out, and it is deactivated once
            // the scale tween ends.
            LockIcon.transform.DOScale(3, 1).SetEase(Ease.OutCubic).OnComplete(OnCelebrationEnableTween);

            //! Animate the lock icon fading out
            LockIcon.DOFade(0f, 0.75f).SetEase(Ease.OutCubic);
        }

        // Reset so that the next Refresh takes the plain Enable branch.
        celebrationDelay = -1f;
        myWidget.blocksRaycasts = true;
    }

    public void OnCelebrationEnableTween()
    {
        LockIcon.gameObject.SetActive(false);
    }

    public void Disable()
    {
        isEnabled = false;

        StarsCounter.text = "Collect " + starsToUnlock + " <color=orange>\uF005</color> to unlock";
  
        Color iconColor = Color.white;
        iconColor.a = 0.75f;
        Image.color = iconColor;
     
        LockIcon.gameObject.SetActive(true);
        LockIcon.color = iconColor;
        LockIcon.transform.localScale = Vector3.one;

        myWidget.blocksRaycasts = false;

        if (isVisible)
        {
            Color bgColor = Color.black;
            bgColor.a = 0.25f;
            Background.color = bgColor;
        }
    }

    public void OnUnlockBtn()
    {
        float delay = 0f;
        // Runs from area 1 up to this area and unlocks each locked first level on the way. For id
        // 3 with areas 1 and 3 locked, area 1 gets delay 0 and area 3 gets 0.15, so their
        // celebrations play in order.
        for (int i = 1; i <= id; i++)
        {
            if (Player.Instance.Locations[i * Player.LEVELS_PER_AREA] == 0)
            {
                Player.Instance.UnlockLevel(i * Player.LEVELS_PER_AREA);
                myAreasGroup.areas[i].celebrationDelay = delay;
                delay += 0.15f;
            }
        }

        GameManager.Instance.SaveGame();
        // Areas given a delay of 0 or more take the celebration branch when Refresh next runs on
        // them.
        myAreasGroup.Refresh();
    }
}
