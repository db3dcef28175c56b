/*
 * Runs the in-battle party switch menu. SetupBackpack copies up to six team monsters from the
 * GameManager into slot widgets, SelectMonster highlights one and enables confirmation, and
 * ConfirmMonster sends the chosen umid to the network layer. The monster in play, identified by
 * battleUI.curUmid, cannot be picked, and fainted monsters are blacked out and locked by
 * KillMonster.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackpackManager : MonoBehaviour
{
    public GameManager manager;
    public List<BackpackSlot> slots;

    public Button confirmBtn;
    public Button backBtn;

    public NetworkManager networking;

    public int curSelection;
    public bool forceSelection;


    /// <summary>
    /// Runs each time the menu opens: confirmation stays off until a pick is made, and
    /// forceSelection removes the back option. selectable is reset to true for every other slot,
    /// including fainted ones, which is why SelectMonster checks killed first.
    /// </summary>
    void OnEnable()
    {
        confirmBtn.interactable = false;

        if(forceSelection)
        {
            backBtn.interactable = false;
        }
        else
        {
            backBtn.interactable = true;
        }

        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i].umid == networking.battles.battleUI.curUmid)
            {
                slots[i].selectable = false;
            }
            else
            {
                slots[i].selectable = true;
            }
            slots[i].selected.color = new Color(1f, 1f, 1f, 0f);
        }
        confirmBtn.interactable = false;
    }

    /// <summary>
    /// Assumes slots holds at least six entries and at least as many as teamMonsters; slots beyond
    /// the team size stay hidden.
    /// </summary>
    public void SetupBackpack()
    {
        for(int i = 0; i < 6; i++)
        {
            slots[i].gameObject.SetActive(false);
            slots[i].selected.color = new Color(1f, 1f, 1f, 0f);
        }

        for(int i = 0; i < manager.teamMonsters.Count; i++)
        {
            slots[i].gameObject.SetActive(true);
            TeamMonster tempMon = manager.teamMonsters[i].GetComponent<TeamMonster>();
            BackpackSlot tempSlot = slots[i];

            tempSlot.umid = tempMon.UMID;
            tempSlot.mid = tempMon.MID;
            tempSlot.hp = tempMon.curHP;
            tempSlot.maxHp = tempMon.maxHP;
            tempSlot.level = tempMon.level;
            tempSlot.shiny = tempMon.shiny;
            // MID is one-based, so MID 1 reads monsterPrefabs[0].
            tempSlot.typeOne = manager.monsterIndex.monsterPrefabs[tempMon.MID - 1].GetComponent<Monster>().typeOne;
            tempSlot.typeTwo = manager.monsterIndex.monsterPrefabs[tempMon.MID - 1].GetComponent<Monster>().typeTwo;

            if(tempSlot.umid == networking.battles.battleUI.curUmid)
            {
                tempSlot.selectable = false;
            }

            tempSlot.Setup();

            // This check comes after Setup, which sets selectable to true, so the fainted lock is
            // not overwritten.
            if(tempSlot.hp == 0)
            {
                tempSlot.selectable = false;
                KillMonster(tempSlot.umid);
            }
        }
    }

    public void ResetBackpack()
    {
        for(int i = 0; i < slots.Count; i++)
        {
            slots[i].gameObject.SetActive(true);
            slots[i].killed = false;
            slots[i].selectable = true;
            slots[i].sprite.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// slot is a list index, while curSelection stores that slot's umid rather than the index.
    /// </summary>
    public void SelectMonster(int slot)
    {
        if(slots[slot].killed)
        {
            return;
        }

        if(slots[slot].umid == networking.battles.battleUI.curUmid)
        {
            slots[slot].selectable = false;
        }

        if(!slots[slot].selectable)
        {
            return;
        }

        for(int i = 0; i < slots.Count; i++)
        {
            slots[i].selected.color = new Color(1f, 1f, 1f, 0f);
           
            if(i == slot)
            {
                slots[i].selected.color = new Color(1f, 1f, 1f, 1f);
                curSelection = slots[i].umid;
                confirmBtn.interactable = true;
                slots[i].Select();
            }
        }
    }

    public void ConfirmMonster()
    {
        // Battle input is locked before the change request is sent.
        networking.battles.battleUI.DisableControls();
        networking.ChangeMonster(curSelection);
    }

    /// <summary>
    /// Matches on umid, so every slot holding that umid is locked and drawn as a black silhouette;
    /// ResetBackpack reverses this.
    /// </summary>
    public void KillMonster(int umid)
    {
        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i].umid == umid)
            {
                slots[i].selectable = false;
                slots[i].killed = true;
                slots[i].sprite.color = new Color(0f, 0f, 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Only HP text and bar are refreshed through UpdateStats; reaching zero here does not mark the
    /// slot killed.
    /// </summary>
    public void ModifyMonster(int umid, int newHP)
    {
        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i].umid == umid)
            {
                slots[i].hp = newHP;
                slots[i].UpdateStats();
            }
        }
    }
}
