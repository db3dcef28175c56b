/*
 * Fills the shared MonsterDetailView for one monster from its contract data and saved progress.
 * UpdateScroll and SetValues do the same steps. Each reads the saved XP and level for data.UID and
 * sets the scroll texture and the view sprite from MID. Each then writes every stat both as text
 * and as a bar width, and sets the level text and the XP bar. data must be set before either call,
 * and the bar widths take effect when the view's Enter runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterScroll : MonoBehaviour
{
    public Text nickname;
    public RawImage img;
    public Button inspectBtn;
    public int mID,uID;
    public string description;
    public MonsterDataDTO data;
    private MonsterDetailView view;
    public MonsterIndex monsterIndex;
    public int level, exp;
    private SaveGameManager saveManager;

    private void Awake()
    {
        saveManager = FindObjectOfType<SaveGameManager>();
    }

    public void UpdateScroll()
    {
        int curexp = saveManager.GetMonsterXP(data.UID);
        // The value GetMonsterData returns for this UID serves as the level in every formula
        // below.
        int curlevel = saveManager.GetMonsterData(data.UID);
        // MID is 1-based, so MID 1 uses sprite 0.
        img.texture = monsterIndex.monsterSprites[data.MID - 1].texture;
       
        view = FindObjectOfType<MonsterDetailView>();
        view.image.sprite = monsterIndex.monsterSprites[data.MID - 1];
        // Stats 1 to 5 (attack, defense, special attack, special defense, speed) use ((base + 10)
        // * 2 * level / 100) + 5 in integer math. For example, base 20 at level 50 gives 60 * 50 /
        // 100 + 5 = 35.
        view.attack.text = ((((data.Stats[1] + 10)*2)*curlevel/100)+5).ToString();
        view.defense.text = ((((data.Stats[2] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.spAttack.text = ((((data.Stats[3] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.spDefense.text = ((((data.Stats[4] + 10) * 2) * curlevel / 100) + 5).ToString();
        // HP uses stat 0 without the +10 and adds the level: base 20 at level 50 gives 40 * 50 /
        // 100 + 50 + 10 = 80.
        view.hp.text = ((data.Stats[0] * 2 * curlevel / 100) + curlevel + 10).ToString();
        view.speed.text = ((((data.Stats[5] + 10) * 2) * curlevel / 100) + 5).ToString();

        // The same numbers again, stored as floats, which Enter uses as bar widths in UI units.
        view.attackValue = (((data.Stats[1] + 10) * 2) * curlevel / 100) + 5;
        view.defenseValue = (((data.Stats[2] + 10) * 2) * curlevel / 100) + 5;
        view.spAttackValue = (((data.Stats[3] + 10) * 2) * curlevel / 100) + 5;
        view.spDefenseValue = (((data.Stats[4] + 10) * 2) * curlevel / 100) + 5;
        view.hpValue = (data.Stats[0] * 2 * curlevel / 100) + curlevel + 10;
        view.spdValue = (((data.Stats[5] + 10) * 2) * curlevel / 100) + 5;

        view.levelText.text = "LV: " + curlevel;

        // 200 XP fills the bar. For example, 150 XP gives a fill of 0.75 and the text 75%, with
        // the percentage cut to a whole number.
        view.xpBar.fillAmount = curexp / 200f;
        view.xpText.text = (int)(curexp / 2f) + "%";
    }

    public void SetValues()
    {
        int curexp = saveManager.GetMonsterXP(data.UID);
        int curlevel = saveManager.GetMonsterData(data.UID);
        img.texture = monsterIndex.monsterSprites[data.MID - 1].texture;

        view = FindObjectOfType<MonsterDetailView>();
        view.image.sprite = monsterIndex.monsterSprites[data.MID - 1];
        view.attack.text = ((((data.Stats[1] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.defense.text = ((((data.Stats[2] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.spAttack.text = ((((data.Stats[3] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.spDefense.text = ((((data.Stats[4] + 10) * 2) * curlevel / 100) + 5).ToString();
        view.hp.text = ((data.Stats[0] * 2 * curlevel / 100) + curlevel + 10).ToString();
        view.speed.text = ((((data.Stats[5] + 10) * 2) * curlevel / 100) + 5).ToString();

        view.attackValue = (((data.Stats[1] + 10) * 2) * curlevel / 100) + 5;
        view.defenseValue = (((data.Stats[2] + 10) * 2) * curlevel / 100) + 5;
        view.spAttackValue = (((data.Stats[3] + 10) * 2) * curlevel / 100) + 5;
        view.spDefenseValue = (((data.Stats[4] + 10) * 2) * curlevel / 100) + 5;
        view.hpValue = (data.Stats[0] * 2 * curlevel / 100) + curlevel + 10;
        view.spdValue = (((data.Stats[5] + 10) * 2) * curlevel / 100) + 5;

        view.levelText.text = "LV: " + curlevel;

        view.xpBar.fillAmount = curexp / 200f;
        view.xpText.text = (int)(curexp / 2f) + "%";
    }
}
