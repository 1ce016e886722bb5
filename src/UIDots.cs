/*
 * Lays out a centred row of dot sprites and tints one of them as the current selection. Init must
 * run before Select, because it fills the dots array that Select recolours. Init reuses the prefab
 * itself as the first dot and clones it for the rest.
 */
using UnityEngine;
using DG.Tweening;


public class UIDots : MonoBehaviour 
{
    public UISprite dotPrefab;
    public float dotWidth;
    private Transform myTransform;
    private UISprite[] dots;
    private int count;
    private int curSelection;
    public Color normalColor = Color.white;
    public Color selectionColor = Color.grey;

    void Awake () 
    {
        myTransform = GetComponent<Transform>();
    }

    public void Init(int count, int curSelection) 
    {
        myTransform = GetComponent<Transform>();
        this.count = count;
        this.curSelection = curSelection;
        this.dots = new UISprite[count];

        // Centres the row around local x = 0: with count 3 and dotWidth 10, startX is -10, so the
        // dots sit at -10, 0 and 10.
        float startX = - (count - 1) * dotWidth * 0.5f;
        UISprite dot = null;
        for (int dotIndex = 0; dotIndex < count; dotIndex++)
        {
            if(dotIndex == 0)
                dot = dotPrefab;
            else
                dot = Instantiate(dotPrefab);
            dot.transform.parent = myTransform;
            dot.transform.localPosition = new Vector3(startX + dotIndex * dotWidth, 0, 0);
            dot.transform.localScale = Vector3.one;
            dot.color = normalColor;
            this.dots[dotIndex] = dot;
        }
        // curSelection must lie in 0..count-1, or this index throws.
        dots[curSelection].color = selectionColor;
    }

    public void Select(int id) 
    {
        curSelection = id;
        UISprite dot = null;
        for (int dotIndex = count - 1; dotIndex >= 0; dotIndex--)
        {
            dot = dots[dotIndex];
            dot.color = normalColor;
        }
        // Every dot is reset first, so only the new selection keeps selectionColor.
        dots[curSelection].color = selectionColor;
    }
}
