/*
 * Shows a battle on screen: sprites, names, health text and bars, status lines, sounds and the XP
 * bar. It keeps the last health it showed for each side in private fields, and damage and healing
 * are worked out from those numbers rather than read back from the bars. curUmid tracks the
 * player's monster in play so the backpack copy of that monster stays in step with the screen.
 * Controls are switched off whenever a move is sent or shown, and only EnableControls turns them
 * back on. Monster ids index the monsterIndex tables counting from 1, while ability ids index
 * monsterAbilities from 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle screen: both monsters with their names, levels and health, the ability buttons, the
/// status line, the XP bar, the backpack and the turn timer.
/// </summary>
public class BattleUI : MonoBehaviour
{
    public NetworkManager networking;
    public MonsterIndex monsterIndex;
    public NetworkedBattle battle;
    public BackpackManager backpack;
    public FadeScreen fader;
    public Camera battleCam;
    public Camera mainCam;
    public GameObject playerPanel;
    public GameObject mobileControls;
    public GameObject botnavbar;
    public Text statusText;
    public Text pMonHP;
    public Text eMonHP;
    public HealthBar pHealth;
    public HealthBar eHealth;
    public XPBar xpBar;
    /// <summary>
    /// Unique id of the player's monster in play. NetworkManager sets it from SetupBattle and
    /// SetNewMonster messages for the own side, and the backpack calls below use it to find that
    /// monster's entry.
    /// </summary>
    public int curUmid;

    public Image pMonSprite, eMonSprite;
    public Text pMonName, eMonName, pMonLevel, eMonLevel;
    public Text playerName, enemyName;
    public Text timerText;
    public List<Button> abilityButtons;
    public List<Text> abilityTexts;
    /// <summary>
    /// The other battle buttons (backpack, items, forfeit), usable only on the player's turn.
    /// </summary>
    public List<Button> controlButtons;

    /// <summary>
    /// Ability ids by button slot. SetAbilities replaces it with the caller's list itself, not a
    /// copy, and UseAbility reads it by slot.
    /// </summary>
    private List<int> abilities = new List<int>();
    /// <summary>
    /// Last health shown for each side. ShowDamage and PlayerUsedItem subtract from or add to
    /// these, so SetHealth must have set them before any damage or healing arrives.
    /// </summary>
    private int pHP, pMaxHP, eHP, eMaxHP;

    public void ResetUI()
    {
        // Clears the lock that KillPlayerMonster puts on the backpack, so the next battle does not
        // open with a forced choice.
        backpack.forceSelection = false;
        backpack.gameObject.SetActive(false);
        statusText.text = "";
    }

    /// <summary>
    /// Turns on what NetworkedBattle.EndBattle turns off, and off what it turns on.
    /// </summary>
    public void StartBattleCall()
    {
        battle.battleScreen.SetActive(true);
        mainCam.enabled = false;
        battleCam.enabled = true;
        mobileControls.SetActive(false);
        networking.inventoryManager.inBattle = true;
        battle.musicManager.FadeIntoBattle();
        backpack.SetupBackpack();
        // Nothing can be pressed until EnableControls runs for the player's turn.
        DisableControls();
        statusText.text = "Waiting for network...";
    }

    public void SetPlayerMonster(int mid, int level, bool shiny)
    {
        // Ids count from 1: mid 3 reads entry 2 of each table, and mid 0 throws out of range. The
        // player sees its own monster from behind and the enemy's from the front.
        pMonSprite.sprite = shiny ? monsterIndex.shinyBackSprites[mid - 1] : monsterIndex.backSprites[mid - 1];
        pMonName.text = monsterIndex.monsterNames[mid - 1];
        pMonLevel.text = "Lv. " + level;
    }

    public void SetEnemyMonster(int mid, int level, bool shiny)
    {
        eMonSprite.sprite = shiny ? monsterIndex.shinyMonsterSprites[mid - 1] : monsterIndex.monsterSprites[mid - 1];
        eMonName.text = monsterIndex.monsterNames[mid - 1];
        eMonLevel.text = "Lv. " + level;
    }

    public void SetPlayername()
    {
        playerName.text = battle.manager.playerName;
    }

    public void SetEnemyName()
    {
        enemyName.text = battle.trainerName;
    }

    /// <summary>
    /// One button per ability id; ids index monsterIndex.monsterAbilities.
    /// </summary>
    public void SetAbilities(List<int> ids)
    {
        abilities = ids;
        // Slots past the end of ids are hidden, and ids beyond the number of buttons get no
        // button. abilityTexts needs an entry for every slot that is shown.
        for (int i = 0; i < abilityButtons.Count; i++)
        {
            abilityButtons[i].gameObject.SetActive(i < ids.Count);
            if (i < ids.Count)
                abilityTexts[i].text = monsterIndex.monsterAbilities[ids[i]].abilityName;
        }
    }

    /// <summary>
    /// An ability button: sends the ability in that slot to the server.
    /// </summary>
    public void UseAbility(int slot)
    {
        // Controls go off before the request is sent, so a second click cannot send another
        // ability while the server answers.
        DisableControls();
        networking.UseAbility(abilities[slot]);
    }

    public void SetHealth(int hp, int maxHP, bool isPlayer)
    {
        if (isPlayer)
        {
            pHP = hp;
            pMaxHP = maxHP;
            // The bar gets only hp; its maximum comes from HealthBar.InitHealth. The maxHP passed
            // here feeds the text and the stored maximum.
            pHealth.SetHealth(hp);
            pMonHP.text = "HP " + hp + "/" + maxHP;
        }
        else
        {
            eHP = hp;
            eMaxHP = maxHP;
            eHealth.SetHealth(hp);
            eMonHP.text = "HP " + hp + "/" + maxHP;
        }
    }

    public void EnableControls()
    {
        SetControls(true);
        // The name is read back from the label that SetPlayerMonster filled.
        statusText.text = "What will " + pMonName.text + " do?";
    }

    public void DisableControls()
    {
        SetControls(false);
    }

    private void SetControls(bool state)
    {
        for (int i = 0; i < abilityButtons.Count; i++)
            abilityButtons[i].interactable = state;
        for (int i = 0; i < controlButtons.Count; i++)
            controlButtons[i].interactable = state;
    }

    public void KillEnemyMonster(int exp, bool matchOver)
    {
        // The enemy's health is set to 0, whatever the last damage left.
        SetHealth(0, eMaxHP, false);
        battle.musicManager.PlayMonsterDefeat();
        statusText.text = "The enemy " + eMonName.text + " fainted! You gained " + exp + " XP.";
        // matchOver is passed on so that XPBarCallback can choose between ending the battle and
        // waiting for the network.
        xpBar.SetXP(exp, matchOver);
    }

    /// <summary>
    /// The fainted monster is locked in the backpack, which is forced open unless the match is over.
    /// </summary>
    public void KillPlayerMonster(bool matchOver)
    {
        SetHealth(0, pMaxHP, true);
        battle.musicManager.PlayMonsterDefeat();
        backpack.KillMonster(curUmid);
        if (matchOver)
        {
            statusText.text = "You lost the battle!";
            // Invoke calls EndBattle on NetworkedBattle by name after 2 seconds, which leaves the
            // message on screen until then. The string must match a method on that class.
            battle.Invoke("EndBattle", 2f);
        }
        else
        {
            statusText.text = pMonName.text + " fainted! Choose another monster.";
            backpack.forceSelection = true;
            backpack.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs once the XP bar has finished filling.
    /// </summary>
    public void XPBarCallback(bool matchOver)
    {
        if (matchOver)
        {
            battle.musicManager.PlayBattleWin();
            statusText.text = "You won the battle!";
            battle.Invoke("EndBattle", 2f);
        }
        else
        {
            statusText.text = "Waiting for network...";
        }
    }

    /// <summary>
    /// Plays the ability, then takes the damage off the monster that was hit and tells how
    /// effective it was.
    /// </summary>
    public void DoAbility(int abilityId, bool myPlayer, int dmg, double effectiveness)
    {
        DisableControls();
        Ability ability = monsterIndex.monsterAbilities[abilityId];
        statusText.text = (myPlayer ? pMonName.text : "The enemy " + eMonName.text) + " used " + ability.abilityName + "!";
        // When ExecuteAbility returns false, ShowDamage runs at once. Otherwise ShowDamage is left
        // to the callback handed to ExecuteAbility.
        if (!battle.battleManager.abilityManager.ExecuteAbility(ability, () => ShowDamage(myPlayer, dmg, effectiveness), myPlayer))
            ShowDamage(myPlayer, dmg, effectiveness);
    }

    private void ShowDamage(bool myPlayer, int dmg, double effectiveness)
    {
        // A move by the player's monster hurts the enemy, and the other way round. Health stops at
        // 0: eHP 12 with dmg 20 gives 0, not -8.
        if (myPlayer)
            SetHealth(System.Math.Max(0, eHP - dmg), eMaxHP, false);
        else
        {
            SetHealth(System.Math.Max(0, pHP - dmg), pMaxHP, true);
            // This runs after SetHealth, so the backpack receives the already updated pHP.
            backpack.ModifyMonster(curUmid, pHP);
        }

        statusText.text = dmg + " damage.";
        // An effectiveness of exactly 1 adds nothing. A value of 2 reads as super effective, and
        // 0.5 as not very effective.
        if (effectiveness > 1)
            statusText.text += " It's super effective!";
        else if (effectiveness < 1)
            statusText.text += " It's not very effective...";
    }

    public void PlayerUsedItem(string usedItem, bool myPlayer, int effect, int umid, string target)
    {
        battle.musicManager.PlayHealSound();
        if (myPlayer)
        {
            statusText.text = "You used " + usedItem + " on " + target + "!";
            // Every backpack slot with that umid is healed, capped at its maxHp: hp 30, effect 20
            // and maxHp 40 give 40.
            for (int i = 0; i < backpack.slots.Count; i++)
            {
                if (backpack.slots[i].umid == umid)
                    backpack.ModifyMonster(umid, System.Math.Min(backpack.slots[i].hp + effect, backpack.slots[i].maxHp));
            }
            // The health on screen changes only when the item went to the monster in play.
            if (umid == curUmid)
                SetHealth(System.Math.Min(pHP + effect, pMaxHP), pMaxHP, true);
        }
        else
        {
            statusText.text = "The enemy used " + usedItem + " on " + target + "!";
            // An enemy item always heals the enemy's monster in play, capped at eMaxHP.
            SetHealth(System.Math.Min(eHP + effect, eMaxHP), eMaxHP, false);
        }
    }

    /// <summary>
    /// An effect above 0 means the monster was caught.
    /// </summary>
    public void ThrowDevice(string usedItem, int effect)
    {
        // Throw never calls EnableControls, so the controls stay off after the throw until
        // something else turns them on.
        StartCoroutine(Throw(usedItem, effect));
    }

    private IEnumerator Throw(string device, int effect)
    {
        DisableControls();
        battle.musicManager.PlayThrowBall();
        statusText.text = "You threw a " + device + "!";
        // The result appears 1.5 seconds of game time after the throw sound.
        yield return new WaitForSeconds(1.5f);
        if (effect > 0)
        {
            battle.musicManager.PlayCatchMonster();
            statusText.text = "Gotcha! " + eMonName.text + " was caught!";
        }
        else
        {
            battle.musicManager.PlayBallDestroyed();
            statusText.text = "Oh no! " + eMonName.text + " broke free!";
        }
    }

    public void SetTimer(string curTime)
    {
        timerText.text = curTime;
    }
}
