/*
 * Shows one challenge card that is always enabled on Refresh. Refresh makes its leaderboard button
 * usable only while GooglePlayServicesWrapper reports the player signed in. Expand, which is
 * guarded by expanded, grows the background, fades the name out and the details and buttons in,
 * moves the card to its grandparent's position and asks ChallengesAreasGroup to hide the other
 * cards. Contract reverses this and calls OnShowComplete when the resize ends. The play button
 * shows an interstitial when it can and otherwise loads the challenge scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengesAreaUI : MonoBehaviour
{
    //! Area separator
    public Image Background;

    //! Icon
    public Image Image;
    
    public CanvasGroup ImageContainer;

    public CanvasGroup NameContainer;

    public CanvasGroup ButtonsContainer;

    public Button LeaderboardBtn;

    public CanvasGroup DetailedContainer;
    
    //! Set from editor
    public int id;
    /// <summary>
    /// Used both to show the leaderboard and, before a challenge loads, to tell the wrapper which
    /// leaderboard applies.
    /// </summary>
    public string leaderboardId;

    //Links
    private Transform myTransform;
    private ChallengesAreasGroup myAreasGroup;
    private CanvasGroup myWidget;

    private Vector3 backupPos;

    private bool isVisible = true;
    private bool isEnabled;
    private bool expanded;
    public bool Expanded { get { return expanded; } }

    public float Alpha
    {
        get { return myWidget.alpha; }
        set { myWidget.alpha = value; }
    }

    private float waitDelay = 0.25f;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        myWidget = GetComponent<CanvasGroup>();
    }

    // Use this for initialization
    void Start()
    {
        // Searched for up the hierarchy rather than taken from a fixed parent.
        myAreasGroup = NGUITools.FindInParents<ChallengesAreasGroup>(gameObject);
        // The buttons and details start hidden, and the buttons take no clicks until Expand.
        ButtonsContainer.alpha = 0;
        ButtonsContainer.blocksRaycasts = false;
        DetailedContainer.alpha = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh(int areaId)
    {
        Enable();

        if (GooglePlayServicesWrapper.Instance.Authenticated)
        {
            LeaderboardBtn.interactable = true;
        }
        else
        {
            LeaderboardBtn.interactable = false;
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
        // Repeated taps while the card is expanded do nothing.
        if (expanded)
        {
            return;
        }
        expanded = true;

        Vector2 bgSize = new Vector2(700, 480);

        DOTween.To(() => Background.transform.GetComponent<RectTransform>().sizeDelta, x => Background.transform.GetComponent<RectTransform>().sizeDelta = x, bgSize, 0.5f)
        .SetEase(Ease.InOutCubic);

        NameContainer.DOFade(0, 0.25f)
                    .SetEase(Ease.InOutCubic);


        // With waitDelay 0.25, the name fades out from 0 to 0.25 seconds, the details fade in from
        // 0.25 to 0.5, and the buttons from 0.4 to 0.65.
        ButtonsContainer.DOFade(1, 0.25f)
                    .SetEase(Ease.OutCubic).SetDelay(waitDelay+0.15f);

        DetailedContainer.DOFade(1, 0.25f)
                  .SetEase(Ease.InOutCubic).SetDelay(waitDelay);

        backupPos = myTransform.position;
        Vector3 parentPos = myTransform.parent.parent.position;
        myTransform.DOMove(parentPos, 0.5f).SetEase(Ease.InOutCubic);

        myAreasGroup.Hide(this);

        // The buttons take clicks at once, before their fade has finished.
        ButtonsContainer.blocksRaycasts = true;
    }

    public void Contract()
    {
        expanded = false;
        Vector2 bgSize = new Vector2(300, 400);

        DOTween.To(() => Background.transform.GetComponent<RectTransform>().sizeDelta, x => Background.transform.GetComponent<RectTransform>().sizeDelta = x, bgSize, 0.35f)
            .SetEase(Ease.InOutCubic).OnComplete(OnContractComplete);

        NameContainer.DOFade(1, 0.25f)
            .SetEase(Ease.InOutCubic).SetDelay(waitDelay * 0.5f);

        ButtonsContainer.DOFade(0, 0.25f)
                  .SetEase(Ease.OutCubic);

        DetailedContainer.DOFade(0, 0.25f)
                  .SetEase(Ease.OutCubic);

        myTransform.DOMove(backupPos, 0.35f).SetEase(Ease.InOutCubic);

        myAreasGroup.Show();

        ButtonsContainer.blocksRaycasts = false;
    }

    void OnContractComplete()
    {
        myAreasGroup.OnShowComplete();
    }

    public void Hide()
    {
        DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 0, 0.25f).SetEase(Ease.InCubic);
        // A hidden card also stops taking input.
        myWidget.blocksRaycasts = false;
        isVisible = false;
    }

    public void Show()
    {
        DOTween.To(() => myWidget.alpha, x => myWidget.alpha = x, 1, 0.5f).SetEase(Ease.InOutCubic).SetDelay(0.1f);
        myWidget.blocksRaycasts = true;
        isVisible = true;
    }

    public void Enable()
    {
        isEnabled = true;
  
        if (isVisible)
        {
            Color bgColor = Color.black;
            bgColor.a = 0.65f;
            Background.color = bgColor;
        }
    }

    public void OnPlayBtn()
    {
        // When an interstitial is shown, loading is left to the DelayedLoadLevel callback handed
        // to it; with no AdMob instance, or no ad shown, it loads right away.
        if (AdMob.Instance == null || !AdMob.Instance.ShowInterstitial(DelayedLoadLevel))
        {
            DelayedLoadLevel();
        }
    }

    void DelayedLoadLevel()
    {
        GooglePlayServicesWrapper.Instance.leaderboardId = leaderboardId;
        GameManager.Instance.LoadChallenge(0, id);

        // Scene names pad the id to two digits: id 3 gives C03 and id 12 gives C12.
        UISystem.Instance.SwitchToScene("C" + id.ToString("00"), false);
    }

    public void OnLeaderboardsBtn()
    {
        GooglePlayServicesWrapper.Instance.ShowLeaderboard(leaderboardId);
    }
}
