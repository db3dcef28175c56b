/*
 * Draws and animates a battle XP bar whose full width is 625 units. InitXP sets the current and
 * maximum XP and the scale from XP to width. SetXP starts a coroutine that grows the bar by an XP
 * gain, handles a level-up, plays the XP sounds and finally calls back BattleUI.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class XPBar : MonoBehaviour
{
    public BattleUI battleUI;
    public float XP;
    public float maxXP;
    public Image xpBar;
    private float multiplier;
    private bool isAnimating;
    public float animMult = 1;
    float maxWidth=625;

    private float startWidth;
    
    /// <summary>
    /// With maxXP 250, multiplier is 625 / 250 = 2.5, so 100 XP draws 250 wide. animMult, the fill
    /// speed in XP per second, becomes 250 / 2.5 = 100, with a floor of 10. A maxXP of 0 just
    /// empties the bar.
    /// </summary>
    public void InitXP(float currXP, float fullXP)
    {
        XP = currXP;
        maxXP = fullXP;
        startWidth = 625;
        maxWidth = startWidth;
        if (maxXP == 0)
        {
            xpBar.rectTransform.sizeDelta = new Vector2(0, xpBar.rectTransform.rect.height);
            return;
        }
        multiplier = maxWidth / maxXP;

        xpBar.rectTransform.sizeDelta = new Vector2(XP * multiplier, xpBar.rectTransform.rect.height);
        animMult = maxXP / multiplier;
        if (animMult < 10f)
            animMult = 10;
    }

    public void SetXP(float newXP, bool matchOver) 
    {
        Debug.Log("set xp " + newXP);
        StartCoroutine(animateBar(newXP, matchOver));
    }

    IEnumerator callbackXP(bool matchOver) 
    {
        yield return new WaitForSeconds(2);
        battleUI.XPBarCallback(matchOver);
    }

    public void ResetBar()
    {
        xpBar.rectTransform.sizeDelta = new Vector2(maxWidth, xpBar.rectTransform.rect.height);
    }


    /// <summary>
    /// newValue is the gain, not a total. A gain of zero or less skips the loop and goes straight
    /// to the callback.
    /// </summary>
    IEnumerator animateBar(float newValue, bool matchOver) 
    {
        float newVal = XP + newValue;
        float counter = newVal;
        battleUI.battle.musicManager.StartXPSound();

        if (newVal > XP)
        {
            while (XP < counter)
            {
                
                XP = System.Math.Min(XP + Time.deltaTime * animMult, counter);
                xpBar.rectTransform.sizeDelta = new Vector2(XP * multiplier, xpBar.rectTransform.rect.height);
                yield return null;

                // This checks the target, not the bar, so the level-up runs after the first
                // animated frame. Example: XP 80, maxXP 100, gain 50 gives newVal 130, which
                // becomes 30 with maxXP 150. XP is then set equal to counter, so the loop ends and
                // one call grants at most one level.
                if (newVal >= maxXP)
                {
                    battleUI.battle.musicManager.StopXPSound(true);
                    yield return new WaitForSeconds(0.2f);
                    battleUI.battle.musicManager.PlayLevelUp();
                    battleUI.statusText.text = "Your monster gained one level!";
                    // The XP past the old maximum carries over into the new level.
                    newVal -= maxXP;
                    counter = newVal;
                    maxXP = maxXP * 1.5f;
                    multiplier = maxWidth / maxXP;
                    XP = newVal;
                    xpBar.rectTransform.sizeDelta = new Vector2(XP * multiplier, xpBar.rectTransform.rect.height);
                    // This speed is not clamped to 10 as it is in InitXP.
                    animMult = maxXP / multiplier;
                    yield return new WaitForSeconds(1.5f);
                    battleUI.battle.musicManager.StartXPSound();
                }
            }
        }

        battleUI.battle.musicManager.StopXPSound(false);
        battleUI.XPBarCallback(matchOver);
    }
}
