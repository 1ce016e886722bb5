/*
 * Switches ChallengesAreaUI tiles between showing all tiles and one selected tile, as AreasGroup
 * does, but leaves raycast blocking untouched. Hide hides every other tile and disables the grid
 * layout, Show refreshes and reveals them, and OnShowComplete re-enables the layout.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengesAreasGroup : MonoBehaviour
{
    public ChallengesAreaUI[] areas;
    public ChallengesAreaUI selectedArea;
    public UnityEngine.UI.GridLayoutGroup Grid;
    CanvasGroup canvasGroup;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Refresh()
    {
        var count = areas.Length;
        for (int i = 0; i < count; i++)
        {
            areas[i].Refresh(i);
        }
    }

    public void Hide(ChallengesAreaUI selectedArea)
    {
        // Kept so Show skips this area and Back can contract it.
        this.selectedArea = selectedArea;
        var count = areas.Length;
        for (int i = 0; i < count; i++)
        {
            ChallengesAreaUI area = areas[i];
            if (area != selectedArea)
                area.Hide();
        }
        Grid.enabled = false;
    }

    public void Show()
    {
        Refresh();
        var count = areas.Length;
        for (int i = 0; i < count; i++)
        {
            ChallengesAreaUI area = areas[i];
            if (area != selectedArea)
                area.Show();
        }
        // Cleared after the loop has used it, so Back does nothing until another Hide.
        selectedArea = null;
    }

    public void OnShowComplete()
    {
        Grid.enabled = true;
    }

    public void Back()
    {
        if(selectedArea)
            selectedArea.Contract();
    }
}
