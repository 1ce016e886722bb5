/*
 * Holds the level buttons for one area at a time. Show refreshes each button with index areaId *
 * Player.LEVELS_PER_AREA + i and fades them in staggered, while Hide fades them out. Start hides
 * them at once, and the group's own alpha stays at 1.
 */
using UnityEngine;

public class LevelsGroup : MonoBehaviour
{
    public LevelUI[] levels;

    private CanvasGroup canvasGroup;
	// Use this for initialization
	void Awake ()
    {
	    canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
	}

    void Start()
    {
        Hide(true);
    }

    public void Show(int areaId)
    {
        canvasGroup.blocksRaycasts = true;
        Refresh(areaId);

        int levelCount = levels.Length;

        for (int i = 0; i < levelCount; ++i)
        {
            // Button 0 starts at 0.3 seconds and each next button 0.05 seconds later.
            levels[i].Show(0.3f + i * 0.05f);
        }
    }

    public void Hide(bool instant = false)
    {
        canvasGroup.blocksRaycasts = false;

        int levelCount = levels.Length;

        for (int i = 0; i < levelCount; ++i)
        {
            levels[i].Hide(instant, i * 0.05f);
        }
    }

    public void Refresh(int areaId)
    {
        int levelCount = levels.Length;

        for (int i = 0; i < levelCount; ++i)
        {
            levels[i].Refresh(areaId * Player.LEVELS_PER_AREA + i);
        }
    }
}
