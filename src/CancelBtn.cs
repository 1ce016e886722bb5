/*
 * Keeps a cancel button invisible and unclickable until Show is called. Show waits half a second,
 * then enables the button and fades it in. Hide cancels any pending reveal and fades the button
 * out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class CancelBtn : MonoBehaviour {
    
    private Button button;
    private CanvasGroup canvasGroup;
    private WaitForSeconds waitForSecondsCoroutine;

    void Awake()
    {
        button = GetComponent<Button>();
        canvasGroup = GetComponent<CanvasGroup>();
        waitForSecondsCoroutine = new WaitForSeconds(0.5f);
    }

    // Use this for initialization
    void Start () {
        button.interactable = false;
        canvasGroup.alpha = 0f;
    }

    public void Show()
    {
        StartCoroutine(StateTimer());
    }

    IEnumerator StateTimer()
    {
        yield return waitForSecondsCoroutine;
        button.interactable = true;
        canvasGroup.DOFade(1, 0.2f);
    }

    public void Hide()
    {
        // Stops a pending StateTimer, so a Hide within the half-second delay isn't undone.
        StopAllCoroutines();
        button.interactable = false;
        canvasGroup.DOFade(0, 0.2f);
    }
}
