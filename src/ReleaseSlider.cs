/*
 * Tweens the attached Slider back to zero over 0.15 seconds with a cubic ease whenever
 * StartReleaseSlider is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReleaseSlider : MonoBehaviour {

    private Slider slider;
    private float time = 0.15f;

    void Awake()
    {
        slider = GetComponent<Slider>();
    }
	
	public void StartReleaseSlider()
    {
        DOTween.To(() => slider.value, x => slider.value = x, 0, time).SetEase(Ease.InOutCubic);
    }
}
