/*
 * Keeps one SmartFox connection to the game server for the whole scene. Awake finds the shared
 * managers and registers the listeners, Start connects, and Update pumps the queued events, so
 * every handler runs inside Update. A successful connection logs in under the wallet address, and
 * the login answer sends the first three requests. From then on each server answer is routed by
 * its command name to the battle, team or world objects. Spawned NPCs and bosses are kept by
 * server id so that later position and defeat messages can find them.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

/// <summary>
/// Talks to the game server: connects and logs in with the wallet's account, sends every request as
/// an extension request and hands each answer on to the script that waits for it.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// These are only defaults; values set on the component in the scene take their place.
    /// </summary>
    public string host = "localhost";
    public int port = 9933;
    public string zone = "World";

    public NetworkedBattle battles;
    public InventoryManager inventoryManager;
    public TeamManager teamManager;
    public NetworkedPlayerTeam playerTeam;
    public GameObject npcPrefab;
    public GameObject bossPrefab;
    public GameObject itemPrefab;

    private SmartFox sfs;
    private GameManager manager;
    private SaveGameManager saveGameManager;
    private AreaManager areaManager;
    private MetamaskService metamask;
    /// <summary>
    /// Stays false until the first LoginMMO answer, and nothing here resets it.
    /// </summary>
    private bool gameLoaded;
    /// <summary>
    /// Keyed by the server's id. A position or defeat message for an id that was never spawned
    /// throws KeyNotFoundException. A second spawn with the same id replaces the entry, while the
    /// first object stays in the scene.
    /// </summary>
    private Dictionary<int, NetworkedNPC> npcs = new Dictionary<int, NetworkedNPC>();
    private Dictionary<int, NetworkedBoss> bosses = new Dictionary<int, NetworkedBoss>();

    void Awake()
    {
        // Each of these must be active in the scene when Awake runs. Otherwise FindObjectOfType
        // gives null and the first use of that field throws.
        manager = FindObjectOfType<GameManager>();
        saveGameManager = FindObjectOfType<SaveGameManager>();
        areaManager = FindObjectOfType<AreaManager>();
        metamask = FindObjectOfType<MetamaskService>();

        // Queue mode: answers wait until ProcessEvents hands them on in Update.
        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
    }

    void Start()
    {
        // currAccount must already hold the account when Start runs, because it becomes the login
        // name and the key for saved progress.
        manager.ethAddress = metamask.currAccount;
        sfs.Connect(host, port);
    }

    void Update()
    {
        sfs.ProcessEvents();
    }

    private void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
            sfs.Send(new LoginRequest(manager.ethAddress, "", zone));
        else
            Debug.Log("connection failed");
    }

    private void OnLogin(BaseEvent evt)
    {
        // The login event's own contents are not read.
        Debug.Log("logged in as " + manager.ethAddress);
        // Three requests go out in this order. Their answers come back as the LoginMMO,
        // GetAllMonsters and GetTeam cases below.
        LoginMMO();
        GetAllMonsters();
        GetTeam();
    }

    public void Send(string cmd, ISFSObject data)
    {
        // Every game request is an extension request. Answers are matched in OnExtensionResponse
        // by their cmd string.
        sfs.Send(new ExtensionRequest(cmd, data));
    }

    /// <summary>
    /// Shorthand for requests that carry a single int, as used by ChangeMonster through
    /// ChallengePlayer.
    /// </summary>
    private void Send(string cmd, string key, int value)
    {
        ISFSObject data = new SFSObject();
        data.PutInt(key, value);
        Send(cmd, data);
    }

    /// <summary>
    /// Requests without arguments still send an empty object.
    /// </summary>
    public void LoginMMO() { Send("LoginMMO", new SFSObject()); }
    public void GetAllMonsters() { Send("GetAllMonsters", new SFSObject()); }
    public void GetTeam() { Send("GetTeam", new SFSObject()); }
    public void SendReady() { Send("SendReady", new SFSObject()); }
    public void ForfeitBattle() { Send("ForfeitBattle", new SFSObject()); }
    public void RequestHeal() { Send("RequestHeal", new SFSObject()); }
    public void UnlockTeam() { Send("UnlockTeam", new SFSObject()); }
    public void AbortTeamEdit() { Send("AbortTeamEdit", new SFSObject()); }
    public void SearchArea() { Send("SearchArea", new SFSObject()); }
    public void ChangeMonster(int umid) { Send("ChangeMonster", "umid", umid); }
    public void UseAbility(int abilityId) { Send("UseAbility", "ability", abilityId); }
    public void RequestBossBattle(int id) { Send("RequestBossBattle", "id", id); }
    public void RequestNPCBattle(int id) { Send("RequestNPCBattle", "id", id); }
    public void CollectItem(int id) { Send("CollectItem", "id", id); }
    public void GetTeamOfPlayer(int uid) { Send("GetTeamOfPlayer", "uid", uid); }
    public void ChallengePlayer(int uid) { Send("ChallengePlayer", "uid", uid); }

    public void LockTeam(int[] umids, int[] positions)
    {
        ISFSObject data = new SFSObject();
        // Monster ids and positions go as two separate int arrays. The server's reply is handled
        // by the LockTeam case, which calls LockSuccess or LockFail.
        data.PutIntArray("umids", umids);
        data.PutIntArray("positions", positions);
        Send("LockTeam", data);
    }

    public void UseItemInventory(int item, int umid, bool offchain)
    {
        ISFSObject data = new SFSObject();
        data.PutInt("item", item);
        data.PutInt("umid", umid);
        data.PutBool("offchain", offchain);
        Send("UseItemInventory", data);
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ISFSObject p = (ISFSObject)evt.Params["params"];
        // Every answer is logged by command before it is handled, and a command with no case is
        // dropped without a message.
        Debug.Log("server: " + cmd);

        switch (cmd)
        {
            case "LoginMMO":
                // The name is refreshed on every LoginMMO answer, even after the game has loaded.
                manager.playerName = p.GetUtfString("name");
                // Only the first answer loads the game; later logins come back from a battle.
                if (!gameLoaded)
                {
                    gameLoaded = true;
                    // Areas count from 1: area 2 reads areas[1].
                    int area = p.GetInt("area");
                    // Saved progress for this address is loaded before the area itself.
                    saveGameManager.LoadProgress(manager.ethAddress);
                    metamask.currArea = area;
                    manager.currentArea = areaManager.areas[area - 1].name;
                    areaManager.LoadGame(area);
                }
                break;
            case "GetAllMonsters":
                FillMonsters(manager.monsters, p);
                break;
            case "GetTeam":
                FillMonsters(manager.teamMonsters, p);
                break;
            case "GetTeamOfPlayer":
                // Another player's team goes into the same manager.teamMonsters list and replaces
                // the own team there. Only then is playerTeam told that the monsters have loaded.
                FillMonsters(manager.teamMonsters, p);
                playerTeam.HasLoadedMonsters();
                break;
            case "LockTeam":
                if (p.GetBool("success")) teamManager.LockSuccess(); else teamManager.LockFail();
                break;
            case "UnlockTeam":
                if (p.GetBool("success")) teamManager.UnlockSuccess(); else teamManager.UnlockFail();
                break;
            case "StartBattle":
                // The trainer name is stored before Reset is called; BattleUI.SetEnemyName reads
                // it from this field.
                battles.trainerName = p.GetUtfString("trainer");
                battles.Reset();
                break;
            case "SetupBattle":
                // Only the own side's monster id is remembered, and it is set before SetupBattle
                // runs, so the backpack calls in BattleUI use the new id.
                if (p.GetBool("me"))
                    battles.battleUI.curUmid = p.GetInt("umid");
                // An "abs" key selects the overload that takes abilities, team ids, health and XP.
                // Without it, only id, level, side and shiny are passed.
                if (p.ContainsKey("abs"))
                    battles.SetupBattle(p.GetInt("mid"), p.GetInt("level"), p.GetBool("me"), p.GetIntArray("abs"), p.GetIntArray("mons"),
                        p.GetInt("hp"), p.GetInt("maxHP"), p.GetInt("curXP"), p.GetInt("maxXP"), p.GetBool("shiny"));
                else
                    battles.SetupBattle(p.GetInt("mid"), p.GetInt("level"), p.GetBool("me"), p.GetBool("shiny"));
                break;
            case "SetControl":
                battles.SetControl(p.GetBool("me"));
                break;
            case "SetNewMonster":
                // Same rule as SetupBattle: curUmid changes only for the own side, and before the
                // new monster is shown.
                if (p.GetBool("me"))
                    battles.battleUI.curUmid = p.GetInt("umid");
                battles.SetNewMonster(p.GetInt("mid"), p.GetInt("hp"), p.GetInt("maxHP"), p.GetBool("me"), p.GetInt("level"), p.GetIntArray("abs"), p.GetBool("shiny"));
                break;
            case "DefeatMonster":
                battles.DefeatMonster(p.GetBool("meWon"), p.GetInt("exp"), p.GetBool("matchOver"));
                break;
            case "GameOver":
                battles.GameOver(p.GetInt("reason"));
                break;
            case "DoAbility":
                battles.DoAbility(p.GetInt("ability"), p.GetBool("me"), p.GetInt("dmg"), p.GetDouble("effectiveness"));
                break;
            case "UseItem":
                battles.UseItem(p.GetUtfString("item"), p.GetBool("me"), p.GetInt("effect"), p.GetInt("umid"), p.GetUtfString("target"));
                break;
            case "TryCatchMonster":
                battles.TryCatchMonster(p.GetUtfString("item"), p.GetInt("effect"));
                break;
            case "SetTimer":
                battles.SetTimer(p.GetUtfString("time"));
                break;
            case "SpawnNPC":
                // The clone comes from the prefab, so the prefab must carry a NetworkedNPC. The id
                // is set and registered before the sprite, position and defeat state are applied.
                NetworkedNPC npc = Instantiate(npcPrefab).GetComponent<NetworkedNPC>();
                npc.ID = p.GetInt("id");
                npcs[npc.ID] = npc;
                npc.SetSprite(p.GetInt("sprite"));
                npc.SetSpawnPosition(Position(p));
                npc.SetDefeatedStatus(p.GetBool("defeated"));
                break;
            case "NPCPosition":
                npcs[p.GetInt("id")].SetPosition(Position(p));
                break;
            case "NPCDefeated":
                npcs[p.GetInt("id")].SetDefeatedStatus(p.GetBool("defeated"));
                break;
            case "SpawnBoss":
                NetworkedBoss boss = Instantiate(bossPrefab).GetComponent<NetworkedBoss>();
                boss.ID = p.GetInt("id");
                bosses[boss.ID] = boss;
                boss.SetSprite(p.GetInt("sprite"));
                boss.SetSpawnPosition(Position(p));
                boss.SetDefeatedStatus(p.GetBool("defeated"));
                break;
            case "BossPosition":
                bosses[p.GetInt("id")].SetPosition(Position(p));
                break;
            case "BossDefeated":
                bosses[p.GetInt("id")].SetDefeatedStatus(p.GetBool("defeated"));
                break;
            case "SpawnItem":
                // Items are kept in no dictionary, so later messages cannot address them by id.
                Instantiate(itemPrefab).GetComponent<NetworkedItem>().Spawn(Position(p), p.GetBool("collectible"), p.GetInt("id"));
                break;
        }
    }

    private Vector3 Position(ISFSObject p)
    {
        // Only x and y are read: z is 0, and the doubles are narrowed to float.
        return new Vector3((float)p.GetDouble("x"), (float)p.GetDouble("y"));
    }

    /// <summary>
    /// Replaces the list with one GameObject holding a TeamMonster per monster sent.
    /// </summary>
    private void FillMonsters(List<GameObject> list, ISFSObject p)
    {
        // Old objects are destroyed and the list is cleared before refilling, so the list holds
        // exactly the monsters of the latest answer. Unity carries out Destroy later in the frame,
        // not at this call.
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i]);
        }
        list.Clear();

        ISFSArray sent = p.GetSFSArray("monsters");
        for (int i = 0; i < sent.Size(); i++)
        {
            ISFSObject m = sent.GetSFSObject(i);
            // Each new object enters the scene named after its UMID, and every monster field is
            // copied from the entry. The list keeps the server's order.
            GameObject obj = new GameObject("Monster " + m.GetInt("UMID"));
            TeamMonster mon = obj.AddComponent<TeamMonster>();
            mon.MID = m.GetInt("MID");
            mon.UMID = m.GetInt("UMID");
            mon.maxHP = m.GetInt("maxHP");
            mon.curHP = m.GetInt("curHP");
            mon.level = m.GetInt("level");
            mon.typeOne = m.GetInt("typeOne");
            mon.typeTwo = m.GetInt("typeTwo");
            mon.curXP = m.GetInt("curXP");
            mon.maxXP = m.GetInt("maxXP");
            mon.offchain = m.GetBool("offchain");
            mon.shiny = m.GetBool("shiny");
            list.Add(obj);
        }
    }
}
