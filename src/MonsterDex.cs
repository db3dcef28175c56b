/*
 * Builds and drives a monster index grid. Start creates 151 slots in rows of five, each with its
 * sprite and 1-based number, then selects slot 0 and darkens every slot. UnlockOwned, UnlockAll
 * and EnableSlot light slots and mark them owned. SelectSlot fills the detail panel with the name,
 * description and types for an owned slot, or with placeholders and a darkened sprite otherwise.
 * Slot indexes match positions in the MonsterIndex lists, so MID n sits at index n - 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterDex : MonoBehaviour
{
    public GameManager manager;
    public MonsterIndex monsterIndex;
    public GameObject slot;
    public Transform parentObj;

    public Vector3 startPos = new Vector3(-760f, 357f, 0f);
    public List<MonsterDexSlot> slots;

    public Color enabledC = new Color(1f, 1f, 1f, 1f);
    public Color disabledC = new Color(0f, 0f, 0f, 1f);

    public Image curSpr;
    public Text curName, curTypes, curSpAbility, curDesc;

    private void Start()
    {
        int curNum = 0;
        int curPosX = -448;
        int curPosY = 3246;

        int totalRows = 31;

        // Rows are 224 units apart going down from y 3246, and columns are 224 apart going right
        // from x -448, so row 2, column 3 sits at (224, 2798). Thirty-one rows of five leave room
        // for 155 slots.
        for (int i = 0; i < totalRows; i++)
        {
            int ty = curPosY - (224 * i);
            for (int ii = 0; ii < 5; ii++)
            {
                int tx = curPosX + (224 * ii);
                // curNum reaches 151 once slots 0 to 150 are built, so exactly 151 slots exist
                // when the grid is finished and Start returns.
                if(curNum > 150)
                {
                    SelectSlot(0);
                    DisableAll();
                    return;
                }
                GameObject newSlot = Instantiate(slot);
                // The parent is assigned first so that the local position and scale set next are
                // relative to parentObj.
                newSlot.transform.parent = parentObj;
                newSlot.transform.localPosition = new Vector3(tx, ty);
                newSlot.transform.localScale = new Vector3(2f, 2f, 1f);
                MonsterDexSlot dexSlot = newSlot.GetComponent<MonsterDexSlot>();
                dexSlot.selectedSpr.enabled = false;
                dexSlot.clickableSpr.enabled = false;
                dexSlot.image.sprite = monsterIndex.monsterSprites[curNum];
                dexSlot.number.text = ("" + (curNum+1));
                dexSlot.monsterDex = this;
                slots.Add(dexSlot);
                curNum++;
            }
        }
    }

    public void DisableAll()
    {
        // This only darkens slots and blocks clicks. The owned flag stays as it was, so SelectSlot
        // still shows details for slots that were owned before.
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].image.color = disabledC;
            slots[i].clickableSpr.enabled = false;
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            EnableSlot(i);
        }
    }

    public void UnlockOwned()
    {
        Debug.Log("assa" + manager.monsters.Count);
        for (int i = 0; i < manager.monsters.Count; i++)
        {
            // Team MIDs are 1-based, so MID 1 unlocks slot 0.
            int mID = manager.monsters[i].GetComponent<TeamMonster>().MID;
            EnableSlot(mID - 1);
        }
        //UNLOCKS SPECIAL MONSTERS BY DEFAULT:
        for (int i = 26; i < 148; i++)
        {
            EnableSlot(i);
        }
    }

    public void EnableSlot(int id)
    {
        slots[id].image.color = enabledC;
        slots[id].clickableSpr.enabled = true;
        slots[id].owned = true;
    }

    public void ClearSlotSelections()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].Deselect();
        }
    }

    public void SelectSlot(int index)
    {
        ClearSlotSelections();
        // The sprite is shown in both cases. For an unowned slot it is tinted with disabledC,
        // which by default makes it a black silhouette.
        if (slots[index].owned)
        {
            curName.text = monsterIndex.monsterNames[index];
            curSpr.sprite = monsterIndex.monsterSprites[index];
            curSpr.color = enabledC;
            curDesc.text = monsterIndex.monsterDescriptions[index];
            curTypes.text = monsterIndex.monsterTypes[index];
            curSpAbility.text = "unknown";
        }
        else
        {
            curName.text = "unknown";
            curSpr.sprite = monsterIndex.monsterSprites[index];
            curSpr.color = disabledC;
            curDesc.text = "Capture this monster to get more information about it!";
            curTypes.text = "unknown";
            curSpAbility.text = "unknown";
        }
        slots[index].Select();
    }

}
