/*
 * Refreshes the areas group with the screen. Back or Escape steps out of a selected area first and
 * goes to screen 0 only when none is selected.
 */
using UnityEngine;

public class MapScreen : UIScreen
{
    public AreasGroup myAreasGroup;
    public LevelsGroup myLevelsGroup;

    public override void Refresh()
    {
        base.Refresh();
        myAreasGroup.Refresh();
    }

    protected override void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackBtn();            
        }        
    }

    public void OnBackBtn()
    {
        if (myAreasGroup.selectedArea == null)
        {
            UISystem.Instance.SwitchToScreen(0, false);
        }
        else
        {
            myAreasGroup.Back();
        }
    }
}
