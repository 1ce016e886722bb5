/*
 * Steps through OptionNames with two arrows, showing OptionNames[curId] and greying out each arrow
 * at its end. Increase and Decrease clamp the index, invoke OptionChangedCallback with it, then
 * Refresh. Setting interactable to false disables both arrows, and setting it to true re-runs
 * Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class IntEvent : UnityEngine.Events.UnityEvent<int> { }

public class OptionSelector : MonoBehaviour
{
    public Button DecreaseBtn;
    public Button IncreaseBtn;

    public Text OptionLabel;

    /// <summary>
    /// The count is read in Awake and again on each Refresh, so names changed later set the bounds
    /// from their next Refresh.
    /// </summary>
    public string[] OptionNames = {"Option 0", "Option 1", "Option 2"};

    public IntEvent OptionChangedCallback;

    private int curId;

    private int optionsCount = 1;

    private bool isInteractable = true;
    public bool interactable { get { return isInteractable; } 
        set { isInteractable = value;
            if (isInteractable)
            {
                Refresh(curId);
            }
            else
            {
                DecreaseBtn.interactable = false;
                IncreaseBtn.interactable = false;
            }        
        } }
	// Use this for initialization
	void Awake ()
    {
        optionsCount = OptionNames.Length;
	}

    public void Refresh(int id)
    {
        curId = id;
        optionsCount = OptionNames.Length;
        // The label updates even when the selector is not interactable; only the arrows are left
        // alone.
        OptionLabel.text = OptionNames[curId];

        if (!interactable)
        {
            return;
        }

       if (curId == 0)
        {
           DecreaseBtn.interactable = false;
        }
        else
        {
           DecreaseBtn.interactable = true;
        }

        if (curId >= optionsCount - 1)
        {
            IncreaseBtn.interactable = false;
        }
        else
        {
            IncreaseBtn.interactable = true;
        }
    }

    public void Increase()
    {
        curId++;

        // Clamped, so at the last option the callback still fires with the same index: with three
        // names and curId 2, it stays 2.
        if (curId > optionsCount - 1)
        {
            curId = optionsCount - 1;
        }

        // This placeholder shows only while the callback runs, because Refresh then writes the
        // name.
        OptionLabel.text = "...";
        ChangeOption();
    }

    public void Decrease()
    {
        curId--;

        if (curId < 0)
        {
            curId = 0;
        }

        OptionLabel.text = "...";
        ChangeOption();
    }

    void ChangeOption()
    {
        OptionChangedCallback.Invoke(curId);

        Refresh(curId);
    }
}
