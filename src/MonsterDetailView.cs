/*
 * Shows one monster's sprite, stat texts and stat bars. The bar values are filled in from outside
 * (MonsterScroll sets them along with the texts), and Enter must run after that. Enter sets each
 * bar's width to its value in UI units, keeping the bar's height, so an attack of 35 gives a bar
 * 35 units wide. It then activates the first child. Start gives the attack bar a width of 150
 * before any values arrive.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterDetailView : MonoBehaviour
{
    public Image image;
    public Monster monster;
    public Text nickname, monsterDexNo, types, ID, description, name;
    public Text attack, defense, spAttack, spDefense, hp, speed;
    public Text xpText, levelText;
    public Image attackBar, defenseBar, spAttackBar, spDefenseBar, hpBar, spdBar, xpBar;

    public float attackValue;
    public float defenseValue;
    public float spAttackValue;
    public float spDefenseValue;
    public float hpValue;
    public float spdValue;

    public void Enter()
    {
        attackBar.rectTransform.sizeDelta = new Vector2(attackValue, attackBar.rectTransform.rect.height);
        defenseBar.rectTransform.sizeDelta = new Vector2(defenseValue, defenseBar.rectTransform.rect.height);
        spAttackBar.rectTransform.sizeDelta = new Vector2(spAttackValue, spAttackBar.rectTransform.rect.height);
        spDefenseBar.rectTransform.sizeDelta = new Vector2(spDefenseValue, spDefenseBar.rectTransform.rect.height);
        hpBar.rectTransform.sizeDelta = new Vector2(hpValue, hpBar.rectTransform.rect.height);
        spdBar.rectTransform.sizeDelta = new Vector2(spdValue, spdBar.rectTransform.rect.height);
        this.transform.GetChild(0).gameObject.SetActive(true);
    }

    private void Start()
    {
        attackBar.rectTransform.sizeDelta = new Vector2(150, attackBar.rectTransform.rect.height);
    }

}
