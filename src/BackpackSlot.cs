/*
 * Holds one party monster's stats for the backpack menu and renders them: Setup picks the sprite,
 * Select fills the detail texts and health bar, and UpdateStats refreshes them after an HP change.
 * mid indexes the MonsterIndex arrays one-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackpackSlot : MonoBehaviour
{
    public MonsterIndex monsterIndex;

    public int typeOne;
    public int typeTwo;

    public int hp;
    public int maxHp;
    public int level;
    public int mid;
    public int umid;

    public Image selected;
    public Image sprite;
    public Button button;
    public Text nameText;
    public Text typeText;
    public Text hpText;
    public Text levelText;
    public HealthBar healthBar;
    public XPBar xPBar;

    public bool killed;
    public bool selectable;
    public bool offchain;
    public bool shiny;

    public void Select()
    {
        nameText.text = monsterIndex.monsterNames[mid - 1];

        // A typeTwo of 0 marks a single type: typeOne 3 with typeTwo 0 shows monsterTypes[3]
        // alone, while 3 and 5 show both names joined by a slash.
        if(typeTwo == 0)
        {
            typeText.text = monsterIndex.monsterTypes[typeOne];
        }
        else
        {
            typeText.text = monsterIndex.monsterTypes[typeOne] + " / " + monsterIndex.monsterTypes[typeTwo];
        }

        // HP 12 of 20 displays as "(12/20)".
        hpText.text = "(" + hp + "/" + maxHp + ")";
        levelText.text = level.ToString();

        // The bar is reset and given this slot's maximum before its current value is set.
        healthBar.ResetBar();
        healthBar.InitHealth(hp, maxHp);
        healthBar.SetHealth(hp);


    }

    public void Setup()
    {
        if(shiny)
        {
            sprite.sprite = monsterIndex.shinyMonsterSprites[mid - 1];
        }
        else
        {
            sprite.sprite = monsterIndex.monsterSprites[mid - 1];
        }
       
        // Setup always marks the slot selectable, so callers apply any lock afterwards.
        selectable = true;
    }

    /// <summary>
    /// Unlike Select, this leaves the bar's maximum as it is and only moves it to hp.
    /// </summary>
    public void UpdateStats()
    {
        hpText.text = "(" + hp + "/" + maxHp + ")";
        levelText.text = level.ToString();
        healthBar.SetHealth(hp);
    }

   
}
