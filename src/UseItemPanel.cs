/*
 * Panel for using a backpack item on one team monster. Open records the item and shows its sprite
 * and effect text, then activates the panel, which fires OnEnable to clear any earlier selection.
 * SetupBackpack fills one slot per team monster from GameManager. SelectMonster stores the chosen
 * monster's UMID and off-chain flag, and ConfirmMonster sends them with the item id to
 * NetworkManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UseItemPanel : MonoBehaviour
{
    public GameManager manager;

    public List<BackpackSlot> slots;
    public Button confirmBtn;
    public Button backBtn;
    public NetworkManager networking;

    public int curSelection;
    public int curItem;
    public bool offchain;
    public Image curItemSprite;
    public Text curItemEffect;
    public StoreManager store;
    public List<Sprite> itemSprites;
    public List<string> itemEffects;

    /// <summary>
    /// The confirm button stays disabled until SelectMonster picks a slot.
    /// </summary>
    private void OnEnable()
    {
        confirmBtn.interactable = false;
        for(int i=0;i<slots.Count;i++)
        {
            slots[i].selectable = true;
            slots[i].selected.color = new Color(1, 1, 1, 0);
        }
        confirmBtn.interactable = false;
    }

    /// <summary>
    /// itemId indexes itemEffects and itemSprites directly, so both lists must be ordered by item
    /// id.
    /// </summary>
    public void Open(int itemId)
    {
        curItem = itemId;
        curItemEffect.text = itemEffects[itemId];
        curItemSprite.sprite = itemSprites[itemId];
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Assumes at least six slots, and no more team monsters than slots. All six are hidden first,
    /// so slots beyond the team size stay hidden.
    /// </summary>
    public void SetupBackpack()
    {
        for(int i=0;i<6;i++)
        {
            slots[i].gameObject.SetActive(false);
            slots[i].selected.color = new Color(1, 1, 1, 0);
        }

        for(int i=0;i<manager.teamMonsters.Count;i++)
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
            // The monster's types come from its prefab entry, found by MID - 1 as with the
            // sprites.
            tempSlot.typeOne = manager.monsterIndex.monsterPrefabs[tempMon.MID - 1].GetComponent<Monster>().typeOne;
            tempSlot.typeTwo = manager.monsterIndex.monsterPrefabs[tempMon.MID - 1].GetComponent<Monster>().typeTwo;
            tempSlot.offchain = tempMon.offchain;
            tempSlot.Setup();
        }
    }

    /// <summary>
    /// Clears the killed flags and shows every slot again at full opacity.
    /// </summary>
    public void ResetBackpack()
    {
        for(int i=0;i<slots.Count;i++)
        {
            slots[i].gameObject.SetActive(true);
            slots[i].killed = false;
            slots[i].selectable = true;
            slots[i].sprite.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Killed or unselectable slots are ignored and the current selection is kept. Otherwise every
    /// highlight is cleared and only the chosen slot is lit.
    /// </summary>
    public void SelectMonster(int slot)
    {
        if (slots[slot].killed)
            return;
        if (!slots[slot].selectable)
            return;
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].selected.color = new Color(1, 1, 1, 0);
            if (i == slot)
            {
                slots[i].selected.color = new Color(1, 1, 1, 1);
                curSelection = slots[i].umid;
                confirmBtn.interactable = true;
                slots[i].Select();
                offchain = slots[i].offchain;
            }
        }
    }

    /// <summary>
    /// Sends the last stored selection. It keeps its value until another monster is selected.
    /// </summary>
    public void ConfirmMonster()
    {
        networking.UseItemInventory(curItem, curSelection, offchain);
    }
}
