using Enums;
using UnityEngine;

/// <summary>
/// The arena's coloured background. Each new pattern changes its colour; the split effect shows a
/// second colour on rndSplit, one half of the arena.
/// </summary>
public class Background_C : MonoBehaviour
{
    private static Background_C instance;

    public Sprite sprRed, sprBlue, sprPurple, sprGreen, sprWhite;
    public SpriteRenderer rndSplit;

    private SpriteRenderer rndBackground;
    private RRColor currentColor;
    private bool isSplitActive;

    private void Awake()
    {
        instance = this;
        rndBackground = GetComponent<SpriteRenderer>();
        rndSplit.enabled = false;
        isSplitActive = false;
    }

    public void Change_To_Any_Color()
    {
        Change_Color((RRColor)Random.Range(1, 5));
    }

    /// <summary>
    /// A random colour other than the current one.
    /// </summary>
    public void Change_Color()
    {
        Change_Color(GetOtherColor(currentColor));
    }

    public void Change_Color(RRColor color)
    {
        currentColor = color;
        rndBackground.sprite = GetSprite(color);

        // The split half always keeps a colour of its own.
        if (isSplitActive)
        {
            rndSplit.sprite = GetSprite(GetOtherColor(currentColor));
        }
    }

    public void ActivateSplitBackground()
    {
        isSplitActive = true;
        rndSplit.sprite = GetSprite(GetOtherColor(currentColor));
        rndSplit.enabled = true;
    }

    public void StopSplitBackground()
    {
        isSplitActive = false;
        rndSplit.enabled = false;
    }

    public bool IsSplitActive()
    {
        return isSplitActive;
    }

    /// <summary>
    /// Level 5's ending turns the whole arena white before the credits.
    /// </summary>
    public void BeforeCreditsMobile()
    {
        StopSplitBackground();
        currentColor = 0;
        rndBackground.sprite = sprWhite;
    }

    /// <summary>
    /// One of the four colours, never the one given (any of them when given none, 0).
    /// </summary>
    private RRColor GetOtherColor(RRColor color)
    {
        if (color < RRColor.Red || color > RRColor.Green)
        {
            return (RRColor)Random.Range(1, 5);
        }

        int other = Random.Range(1, 4);
        return (RRColor)(other >= (int)color ? other + 1 : other);
    }

    private Sprite GetSprite(RRColor color)
    {
        switch (color)
        {
            case RRColor.Red:
                return sprRed;
            case RRColor.Blue:
                return sprBlue;
            case RRColor.Purple:
                return sprPurple;
            case RRColor.Green:
                return sprGreen;
            default:
                return sprWhite;
        }
    }

    public static Background_C Instance
    {
        get { return instance; }
    }
}
