// Stand-in for NGUI: the widgets, atlases, fonts, root, touch and progress bar that the game
// touches, holding their state; a progress bar raises its change when its value moves, and
// NGUITools.FindInParents walks up the hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100, height = 100;
    public Color color = Color.white;
}

public class UISprite : UIWidget { }

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement;
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    /// <summary>The touch being handled; the host sets its position before sending OnPress or OnDrag.</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar that raises its change, while it does.</summary>
    public static UIProgressBar current;
    public List<Action> onChange = new List<Action>();
    float amount = 1f;

    /// <summary>Clamped to 0..1; a change calls onChange with current set to this bar.</summary>
    public float value
    {
        get { return amount; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == amount) return;
            amount = v;
            current = this;
            foreach (Action change in onChange) change();
            current = null;
        }
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }
}
