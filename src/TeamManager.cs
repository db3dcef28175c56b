/*
 * Runs the team-builder screen, where monsters are dragged between an available list and the team
 * slots. OnEnable builds one draggable entry per owned monster in GameManager and moves the
 * current team members into their slots. OnDisable tears those entries down again. Locking and
 * unlocking are two-step: LockTeam and UnlockTeam disable the buttons and call NetworkManager, and
 * the matching Success or Fail method re-enables them and sets isLocked and the lock sprite. The
 * wasChanged flag makes GoBack abort an open edit before the screen closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TeamManager : MonoBehaviour, IHasChanged
{
    //Items are kept track of through a list of slots
    [SerializeField] Transform slots;
    [SerializeField] Text inventoryText;
    public int maxTeamSlots = 6;
    public bool isLocked = true;

    public GameObject teamSlotPrefab;
    public Transform availableMonsterSlots;
    public GameManager manager;
    public MusicManager musicManager;
    public GameObject TeamBuilder;
    public GameObject MainMenu;
    public NetworkManager networking;
    public Button selectionLock;
    public Sprite lockedSprite;
    public Sprite unlockedSprite;
    public Button backButton;
    public List<int> UMIDs;
    public List<Transform> teamSlots;
    public List<Text> levelTexts;
    public Transform TEST; 
    public List<GameObject> tempMons;
    public GameObject lockPanel;
    bool wasChanged;
    public bool inMenu;
    public GameObject tutorialPanel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Reads each team slot's occupant from the TeamDragHandler under it, refills UMIDs in slot
    /// order, and sends the ids with their slot positions to NetworkManager.
    /// </summary>
    public void SetTeam()
    {
        UMIDs.Clear();
        // Both arrays hold maxTeamSlots entries, so teamSlots must not hold more slots than that.
        // Empty slots send -1. For example, monsters only in slots 0 and 2 give umids {u0, -1, u2,
        // -1, -1, -1} and pos {0..5}.
        int[] umids = new int[maxTeamSlots];
        int[] pos = new int[maxTeamSlots];
        for(int i = 0; i < teamSlots.Count; i++)
        {
            if (teamSlots[i].childCount > 0)
            {
                Debug.Log(teamSlots[i].GetChild(0));
                UMIDs.Add(teamSlots[i].gameObject.GetComponentInChildren<TeamDragHandler>().umid);
            }
            else
            {
                UMIDs.Add(-1);
            }
            umids[i] = UMIDs[i];
            pos[i] = i;
            Debug.Log("team member: " + UMIDs[i] + " at pos: " + pos[i]);
        }

        networking.LockTeam(umids, pos);
    }

    /// <summary>
    /// Both buttons stay disabled until NetworkManager's reply leads to LockSuccess or LockFail,
    /// which re-enable them.
    /// </summary>
    public void LockTeam()
    {
        selectionLock.interactable = false;
        backButton.interactable = false;
        
        SetTeam();
        musicManager.PlayTeamLockedSound();
    }

    /// <summary>
    /// Only the lock button is disabled here. wasChanged is set before the reply arrives, so GoBack
    /// aborts the edit even if the unlock has not yet been confirmed.
    /// </summary>
    public void UnlockTeam()
    {
        selectionLock.interactable = false;
        networking.UnlockTeam();
        wasChanged = true;
        musicManager.PlayTeamUnlockSound();
    }

    /// <summary>
    /// A confirmed unlock hides the lock panel so the slots can be edited.
    /// </summary>
    public void UnlockSuccess()
    {
        selectionLock.interactable = true;
        backButton.interactable = true;
        selectionLock.image.sprite = unlockedSprite;
        isLocked = false;
        lockPanel.SetActive(false);
    }

    public void UnlockFail()
    {
        selectionLock.interactable = true;
        selectionLock.image.sprite = lockedSprite;
        backButton.interactable = true;
        isLocked = true;
    }

    public void LockSuccess()
    {
        selectionLock.interactable = true;
        selectionLock.image.sprite = lockedSprite;
        backButton.interactable = true;
        isLocked = true;
        wasChanged = true;
        lockPanel.SetActive(true);
    }

    /// <summary>
    /// A failed lock leaves the team unlocked, so the unlocked sprite is restored.
    /// </summary>
    public void LockFail()
    {
        selectionLock.interactable = true;
        selectionLock.image.sprite = unlockedSprite;

        isLocked = false;
        backButton.interactable = true;
    }

    /// <summary>
    /// Toggles against the local isLocked flag, which changes only in the Success and Fail
    /// callbacks.
    /// </summary>
    public void ChangeLock()
    {
        if (isLocked)
            UnlockTeam();
        else
            LockTeam();
    }

    /// <summary>
    /// An edit that was opened is aborted on the network and the screen is put back into its locked
    /// state before it closes.
    /// </summary>
    public void GoBack()
    {
        if (wasChanged)
        {
            networking.AbortTeamEdit();
            LockSuccess();
        }
        if (inMenu)
        {
            MainMenu.SetActive(true);
            // Within this class UMIDs is filled only by SetTeam, so an empty list means no team
            // has been sent since the list was last set.
            if(UMIDs.Count == 0)
            tutorialPanel.SetActive(true);

        }
        TeamBuilder.SetActive(false);
    }

    public void SetMenuMode(bool state)
    {
        if(state == true)
        {
            inMenu = true;
        }
        else
        {
            inMenu = false; 
        }
    }

    /// <summary>
    /// Entries are rebuilt from scratch on every enable. The order matters: AddAllMonster appends
    /// to tempMons in the same order as manager.monsters, so tempMons[j] belongs to
    /// manager.monsters[j].
    /// </summary>
    private void OnEnable()
    {
        tempMons.Clear();
        tempMons.TrimExcess();
        for (int i = 0; i < manager.monsters.Count; i++)
        {
            AddAllMonster(manager.monsters[i].GetComponent<TeamMonster>());
        }

        // Each current team member is matched to its owned monster by UMID, and that monster's
        // draggable child is moved into team slot i.
        for(int i = 0; i < manager.teamMonsters.Count; i++)
        {
            for (int j = 0; j < manager.monsters.Count; j++)
            {
                if (manager.teamMonsters[i].GetComponent<TeamMonster>().UMID == manager.monsters[j].GetComponent<TeamMonster>().UMID)
                {
                    tempMons[j].transform.GetChild(0).parent = teamSlots[i];
                }
            }
        }

        wasChanged = false;
    }

    /// <summary>
    /// Destroys the available entries, any team slot occupants and GameManager's team monster
    /// objects, then asks NetworkManager to fetch the team again.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < availableMonsterSlots.childCount; i++)
        {
            Destroy(availableMonsterSlots.GetChild(i).gameObject);
        }
        for(int i = 0; i < teamSlots.Count;i++)
        {
            if (teamSlots[i].childCount > 0)
            {
                Destroy(teamSlots[i].GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < manager.teamMonsters.Count;i++)
        {
            Destroy(manager.teamMonsters[i].gameObject);
        }
        networking.GetTeam();
    }

    /// <summary>
    /// Creates one available-list entry from the slot prefab, then copies the monster's id, HP,
    /// level and XP onto the entry's drag handler and bars.
    /// </summary>
    public void AddAllMonster(TeamMonster mon)
    {
        GameObject newItem = Instantiate(teamSlotPrefab);
        newItem.transform.parent = availableMonsterSlots;
        newItem.AddComponent<TeamMonster>();
        TeamMonster newItemMon = newItem.GetComponent<TeamMonster>();
        newItemMon = mon;
        // MID - 1 turns MID 1 into list entry 0 of the sprite lists.
        if (newItemMon.shiny)
            newItem.GetComponent<TeamSlot>().image.sprite = manager.monsterIndex.shinyMonsterSprites[newItemMon.MID-1];
        else
            newItem.GetComponent<TeamSlot>().image.sprite = manager.monsterIndex.monsterSprites[newItemMon.MID-1];

        newItem.GetComponentInChildren<TeamDragHandler>().umid = newItemMon.UMID;
        newItem.GetComponentInChildren<TeamDragHandler>().curHP = newItemMon.curHP;
        newItem.GetComponentInChildren<TeamDragHandler>().level = newItemMon.level;
        newItem.GetComponentInChildren<TeamDragHandler>().maxHP = newItemMon.maxHP;
        newItem.GetComponentInChildren<TeamDragHandler>().lvlText.text = newItemMon.level.ToString();
        newItem.GetComponentInChildren<TeamDragHandler>().healthBar.InitHealth(newItemMon.curHP, newItemMon.maxHP);
        newItem.GetComponentInChildren<TeamDragHandler>().xpBar.InitHealth(newItemMon.curXP, newItemMon.maxXP);
        // Reset to unit scale, because being placed under the layout parent can leave the entry
        // scaled.
        newItem.transform.localScale = new Vector3(1, 1, 1);

        tempMons.Add(newItem);
    }

    public void UpdateSlot(int num, int level)
    {
        levelTexts[num].text = "Lvl: " + level;
    }

    /// <summary>
    /// Satisfies IHasChanged by logging the name of each child slot's occupant, if it has one.
    /// </summary>
    public void HasChanged()
    {
        foreach (Transform slot in slots)
        {
            GameObject item = slot.GetComponent<TeamSlot>().item;
            if (item)
            {
                Debug.Log(item.name);
            }
        }
    }

}
