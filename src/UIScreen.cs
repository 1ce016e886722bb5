/*
 * Base for each panel UISystem shows: it caches the panel's CanvasGroup and shows or hides an ad
 * banner for panels that set usesAdBanner, with empty virtual hooks for subclasses.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour {

	// Variables
	public bool usesAdBanner = false;
	public bool usesBacgkround = true;

	// UI/References
	protected CanvasGroup myPanel;

	// MonoBehaviour
	protected virtual void Awake() {
		myPanel = GetComponent<CanvasGroup>();
	}
	protected virtual void Start () {
	}
	protected virtual void Update () {
	}

	// Methods
	public virtual void Refresh() {
	}

	public virtual void Show(bool instant = false) {
		if (usesAdBanner && AdMob.Instance != null) {
			AdMob.Instance.ShowBanner(instant);
		}
	}

	public virtual void AfterShow() {
	}

	public virtual void Hide(bool instant = false, UIScreen nextScreen = null) {
		if (usesAdBanner && AdMob.Instance != null) {
			// Same as nextScreen being null or not using a banner, so the banner stays up between
			// two banner panels.
			if ((nextScreen != null && !nextScreen.usesAdBanner) || nextScreen == null) {
				AdMob.Instance.HideBanner();
			}
		}
	}
}
