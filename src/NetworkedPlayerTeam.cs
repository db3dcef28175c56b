/*
 * Manages the team panel. HasLoadedMonsters builds one item per entry of manager.teamMonsters and
 * moves each item's first child into the matching team slot. SetTeam reads the slots back and
 * sends the UMIDs with their positions to the server. Show opens the panel for another player's
 * team by uid so that player can be challenged. Disabling the panel destroys the slot contents and
 * requests the local team again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NetworkedPlayerTeam : MonoBehaviour, IHasChanged {

    [SerializeField] private Transform slots;
    [SerializeField] private Text inventoryText;

    public GameObject teamSlotPrefab;

    public int maxTeamSlots = 6;

    public NetworkManager networking;

    public GameManager manager;

    public Button backButton;

    /// <summary>
    /// Rebuilt by every SetTeam call; -1 marks an empty slot.
    /// </summary>
    public List<int> UMIDs;

    public List<Transform> teamSlots;

    public List<Text> levelTexts;

    public Transform TEST;

    /// <summary>
    /// Items made by AddAllMonster; entry i belongs to teamSlots[i] and manager.teamMonsters[i].
    /// </summary>
    public List<GameObject> tempMons;

    /// <summary>
    /// Set by Show and used by ChallengePlayer.
    /// </summary>
    public int currentUID;

    private void Start() {
    }

    public void SetTeam() {

        UMIDs.Clear();

        // Arrays hold maxTeamSlots entries, so more team slots than that would overflow them.
        int[] umids = new int[maxTeamSlots];
        int[] pos = new int[maxTeamSlots];

        // Slots A, empty, B send umids [A, -1, B] with positions [0, 1, 2]. Each slot's UMID comes
        // from the first TeamDragHandler found under it.
        for (int i = 0; i < teamSlots.Count; i++) {
            if (teamSlots[i].childCount > 0) {
                Debug.Log(teamSlots[i].GetChild(0));
                UMIDs.Add(teamSlots[i].gameObject.GetComponentInChildren<TeamDragHandler>().umid);
            } else {
                UMIDs.Add(-1);
            }

            umids[i] = UMIDs[i];
            pos[i] = i;
            Debug.Log("team member: " + UMIDs[i] + " at pos: " + pos[i]);
        }

        networking.LockTeam(umids, pos);
    }

    private void OnEnable() {

    }

    /// <summary>
    /// Rebuilds the slot items from manager.teamMonsters, destroying the previous items and the
    /// cards they put into the slots first.
    /// </summary>
    public void HasLoadedMonsters() {
        Debug.Log("has loaded monsters");

        for(int i = 0; i < tempMons.Count; i++) {
            Destroy(tempMons[i].gameObject);
            // The item's first child was moved into slot i, so it is destroyed there.
            if (teamSlots[i].childCount > 0) {
                Destroy(teamSlots[i].GetChild(0).gameObject);
            }
        }

        tempMons.Clear();
        tempMons.TrimExcess();

        // Two passes: every item is created first, then each item's first child is moved into slot
        // i. This needs at least as many team slots as team monsters.
        for (int i = 0; i < manager.teamMonsters.Count; i++) {
            AddAllMonster(manager.teamMonsters[i].GetComponent<TeamMonster>());
        }

        for (int i = 0; i < manager.teamMonsters.Count; i++) {
            tempMons[i].transform.GetChild(0).parent = teamSlots[i];
        }
    }

    /// <summary>
    /// The team request is sent before the panel is activated, then the given name is shown.
    /// </summary>
    public void Show(int uid, string displayName) {
        currentUID = uid;
        networking.GetTeamOfPlayer(currentUID);
        gameObject.SetActive(true);
        this.displayName.text = displayName;
    }

    public void ChallengePlayer() {
        networking.ChallengePlayer(currentUID);
    }

    public Text displayName;

    /// <summary>
    /// Clears every slot card so HasLoadedMonsters starts from empty slots, then re-requests the
    /// local team.
    /// </summary>
    private void OnDisable() {
        for (int i = 0; i < teamSlots.Count; i++) {
            if (teamSlots[i].childCount > 0) {
                Destroy(teamSlots[i].GetChild(0).gameObject);
            }
        }

        networking.GetTeam();
    }

    /// <summary>
    /// After the reassignment below, every value is read from mon; the TeamMonster added to item is
    /// left as created.
    /// </summary>
    public void AddAllMonster(TeamMonster mon) {
        Debug.Log("instantiate team moN");

        GameObject item = Instantiate(teamSlotPrefab);
        item.AddComponent<TeamMonster>();
        TeamMonster newMon = item.GetComponent<TeamMonster>();
        newMon = mon;

        if (newMon.shiny) {
            // MID is 1-based, so MID 4 uses sprite index 3.
            item.GetComponent<TeamSlot>().image.sprite = manager.monsterIndex.shinyMonsterSprites[newMon.MID - 1];
        } else {
            item.GetComponent<TeamSlot>().image.sprite = manager.monsterIndex.monsterSprites[newMon.MID - 1];
        }

        item.GetComponentInChildren<TeamDragHandler>().umid = newMon.UMID;
        item.GetComponentInChildren<TeamDragHandler>().curHP = newMon.curHP;
        item.GetComponentInChildren<TeamDragHandler>().level = newMon.level;
        item.GetComponentInChildren<TeamDragHandler>().maxHP = newMon.maxHP;
        item.GetComponentInChildren<TeamDragHandler>().lvlText.text = newMon.level.ToString();
        item.GetComponentInChildren<TeamDragHandler>().healthBar.InitHealth(newMon.curHP, newMon.maxHP);
        // The XP bar is filled through InitHealth with current and maximum XP.
        item.GetComponentInChildren<TeamDragHandler>().xpBar.InitHealth(newMon.curXP, newMon.maxXP);

        item.transform.localScale = new Vector3(1, 1, 1);

        tempMons.Add(item);
    }

    /// <summary>
    /// num indexes levelTexts directly, e.g. UpdateSlot(0, 12) shows "Lvl: 12" in the first text.
    /// </summary>
    public void UpdateSlot(int num, int level) {
        levelTexts[num].text = "Lvl: " + level;
    }

    /// <summary>
    /// Implements IHasChanged by only logging the names of the items held in the slots children;
    /// nothing is changed.
    /// </summary>
    public void HasChanged() {
        foreach (Transform slot in slots) {
            GameObject item = slot.GetComponent<TeamSlot>().item;
            if (item) {
                Debug.Log(item.name);
            }
        }
    }
}
