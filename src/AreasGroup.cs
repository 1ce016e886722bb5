/*
 * Switches a grid of AreaUI tiles between showing all tiles and one selected tile: Hide hides
 * every other tile and freezes input and layout, Show refreshes and reveals them again, and
 * OnShowComplete must follow Show to restore raycasts and layout.
 */
using DG.Tweening;
using UnityEngine;

public class AreasGroup : MonoBehaviour
{
    public AreaUI[] areas;
    public AreaUI selectedArea;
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

    public void Hide(AreaUI selectedArea)
    {
        // Stored before the loop so Show later skips this same area and Back can contract it.
        this.selectedArea = selectedArea;
        var count = areas.Length;
        for (int i = 0; i < count; i++)
        {
            AreaUI area = areas[i];
            if(area != selectedArea)
                area.Hide();
        }
        canvasGroup.blocksRaycasts = false;
        // Disabling the layout group stops it repositioning the children until OnShowComplete
        // re-enables it.
        Grid.enabled = false;
    }

    public void Show()
    {
        Refresh();
        var count = areas.Length;
        for (int i = 0; i < count; i++)
        {
            AreaUI area = areas[i];
            if (area != selectedArea)
                area.Show();
        }
        // Cleared only after the loop, which still needs it to skip the selected area; Back then
        // does nothing until the next Hide.
        selectedArea = null;
    }

    public void OnShowComplete()
    {
        canvasGroup.blocksRaycasts = true;
        Grid.enabled = true;
    }

    public void Back()
    {
        if(selectedArea)
            selectedArea.Contract();
    }
}
