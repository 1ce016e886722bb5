/*
 * Lays out count sprites in a row centred on this object, starWidth apart, and colours the first
 * curCount with selectionColor and the rest with normalColor. Init builds the row from starPrefab,
 * reusing the prefab object itself as the first sprite and instantiating copies for the rest.
 * Change recolours the row.
 */
using UnityEngine;

public class UIStars : MonoBehaviour
{
    public Color normalColor = Color.white;
    public Color selectionColor = Color.grey;
    public int count = 3;
    public UISprite starPrefab;
    public float starWidth;

    private Transform myTransform;

    private UISprite[] stars;

    private int curCount;
    private bool isInitialized = false;

    void Awake()
    {
        myTransform = GetComponent<Transform>();
        Init();
    }

    public void Init()
    {
        myTransform = GetComponent<Transform>();

        stars = new UISprite[count];

        // Centres the row: a count of 3 and a starWidth of 40 give x positions of -40, 0 and 40.
        float startX = -(count - 1) * starWidth * 0.5f;

        UISprite star = null;

        for (int i = 0; i < count; ++i)
        {
            if (i == 0)
            {
                star = starPrefab;
            }
            else
            {
                star = Object.Instantiate(starPrefab);
            }

            star.transform.parent = myTransform;
            star.transform.localPosition = new Vector3(startX + i * starWidth, 0, 0);
            star.transform.localScale = Vector3.one;

            if (i < curCount)
            {
                star.color = selectionColor;
            }
            else
            {
                star.color = normalColor;
            }

            stars[i] = star;
        }

        isInitialized = true;
    }

    public void Change(int curStarCount)
    {
        curCount = curStarCount;

        // Before Init there are no sprites, so only curCount is stored, and Init applies it later.
        if (isInitialized)
        {
            UISprite star = null;

            for (int i = count - 1; i >= 0; --i)
            {
                star = stars[i];

                if (i < curCount)
                {
                    star.color = selectionColor;
                }
                else
                {
                    star.color = normalColor;
                }
            }
        }
    }
}
