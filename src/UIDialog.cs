/*
 * Base class for dialogs that are shown and hidden by fading a CanvasGroup on the same object.
 * Show calls Refresh before activating the object, stores the close callback, then fades in or
 * snaps to full alpha. Hide reports closeButton and closeData to that callback and calls OnHide
 * before fading out, and the object is deactivated once the fade ends.
 */
using UnityEngine;
using DG.Tweening;

public class UIDialog : MonoBehaviour
{    
    public delegate void DialogClosedDelegate(int returnBtn, string returnData);
    protected DialogClosedDelegate onDialogClosed;
    protected int closeButton;
    protected string closeData;

    protected bool isShown;
    public bool IsShown { get { return isShown; } }

    CanvasGroup panel;

    protected virtual void Awake()
    {
        // Show and Hide need a CanvasGroup on this object.
        panel = GetComponent<CanvasGroup>();
    }

    protected virtual void Start()
    {
        
    }

    protected virtual void Update()
    {
        
    }

    public virtual void Refresh()
    {
        
    }

    public virtual void OnHide()
    {
        
    }

    public void Show(DialogClosedDelegate onDialogClosed = null, bool instant = false)
    {             
        isShown = true;
        Refresh();        
        gameObject.SetActive(true);
        this.onDialogClosed = onDialogClosed;
        if (instant)
        {
            panel.alpha = 1;
        }
        else
        {
            panel.alpha = 0;

            // Fades run on unscaled time, so dialogs still animate while Time.timeScale is 0.
            DOTween.To(() => panel.alpha, x => panel.alpha = x, 1, 0.25f).
                SetEase(Ease.InCubic).SetUpdate(true);
        }
    }

    public void Hide(bool instant = false)
    {                        
        isShown = false;
        if(onDialogClosed != null)
        {
            // closeButton and closeData are passed as they stand at this moment, before OnHide
            // runs.
            onDialogClosed.Invoke(closeButton, closeData);
        }
        OnHide();
        if (instant)
        {            
            panel.alpha = 0;
            gameObject.SetActive(false);
        }
        else
        {            
            // Deactivation waits for OnComplete, so the fade-out stays visible.
            DOTween.To(() => panel.alpha, x => panel.alpha = x, 0, 0.25f).
                SetEase(Ease.OutCubic).SetUpdate(true).
                OnComplete(OnDialogHidden);
        }
    }

    protected void OnDialogHidden()
    {
        gameObject.SetActive(false);
    }    
}
