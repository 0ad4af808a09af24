/*
 * Tile art that shows one randomly picked child sprite, skipping the Light child, and fades its
 * sprites in or out. Awake picks the variant and makes everything transparent, so a tile starts
 * invisible until FadeIn is called. Both fades tween from the chosen sprite's current alpha over
 * 0.75 seconds.
 */
using UnityEngine;
using System.Collections;
using TinyTween;

public class TioTileImage : MonoBehaviour
{
    SpriteRenderer Image;

    [SerializeField]
    Transform Light;

    public void Awake()
    {
        // Random.Range with ints excludes the maximum, and Light is left out of the count when
        // assigned; e.g. four children including Light give a pick from 0 to 2.
        int rand = Random.Range(0, (Light == null ? transform.childCount : transform.childCount - 1));

        int childCount = 0;
        foreach (Transform child in transform)
        {
            if (child != Light)
            {
                // childCount counts only non-Light children, so it lines up with the random pick.
                child.gameObject.SetActive(rand == childCount);

                if (rand == childCount)
                    Image = child.GetComponent<SpriteRenderer>();

                childCount++;
            }
        }

        setAlpha(0f);
    }

    //-------------------------------------------------------------------
    public void SetAsCriticalPath(bool e, TioDungeonTile tile)
    {
    }

    //-------------------------------------------------------------------
    public void setAlpha(float alpha)
    {
        Color c;
        // GetComponentsInChildren also includes this object and by default skips inactive
        // children, so hidden variants keep their old alpha.
        foreach (SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>())
        {
            c = child.color;
            c.a = alpha;
            child.color = c;
        }
    }

    //-------------------------------------------------------------------
    public void FadeOut()
    {
        SystemsManager.Instance.StartChildCoroutine(_fadeout());
    }

    //-------------------------------------------------------------------
    public void FadeIn()
    {
        SystemsManager.Instance.StartChildCoroutine(_fadeIn());
    }

    //-------------------------------------------------------------------
    private IEnumerator _fadeout()
    {
        FloatTween tween = new FloatTween();
        tween.Start(Image.color.a, 0f, 0.75f, ScaleFuncs.Linear);

        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);

            setAlpha(tween.CurrentValue);

            yield return 0;
        }
    }

    //-------------------------------------------------------------------
    private IEnumerator _fadeIn()
    {
        FloatTween tween = new FloatTween();
        tween.Start(Image.color.a, 1f, 0.75f, ScaleFuncs.Linear);

        while (tween.State == TweenState.Running)
        {
            tween.Update(Time.deltaTime);

            setAlpha(tween.CurrentValue);

            yield return 0;
        }
    }
}
