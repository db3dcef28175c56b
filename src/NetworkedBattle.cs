/*
 * Runs the client side of a networked monster battle. Network callbacks call SetupBattle once per
 * side. Each call spawns that side's monster prefab, fills in the battle UI and sets that side's
 * ready flag. When both flags are set, StartBattle hands the spawned monsters to battleManager,
 * picks a battleground and starts the battle UI. During the fight, SetNewMonster, DoAbility,
 * UseItem, DefeatMonster and SetControl pass server events on to battleUI. GameOver and
 * ForfeitBattle lead to EndBattle, which destroys the spawned objects, resets the UI, returns
 * cameras and music to the lobby and has the sibling NetworkManager log in and reload monsters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NetworkedBattle : MonoBehaviour {

    public BattleManager battleManager;
    public BattleUI battleUI;
    public GameManager manager;
    public GameObject battleScreen;
    public GameObject mainMenu;
    public MusicManager musicManager;
    public Sprite trainerSprite;
    public MonsterIndex monsterIndex;
    public List<int> monsterCount;

    public string trainerName = "Enemy Trainer";

    public string encounterText = "";

    /// <summary>
    /// Spawned instances for each side; StartBattle reads them and CleanUp destroys and empties
    /// both lists.
    /// </summary>
    public List<GameObject> myMonsters;
    public List<GameObject> enemyMonsters;

    bool setupDone = false;

    /// <summary>
    /// Set by the setup and swap calls for the matching side; the setup overloads call StartBattle
    /// only once both are true, and Reset clears them.
    /// </summary>
    bool meReady = false;
    bool enemyReady = false;

    /// <summary>
    /// Renderers whose sprite StartBattle replaces with the chosen battleground sprite.
    /// </summary>
    public List<SpriteRenderer> safeAreas;

    private void Awake() {
    }

    /// <summary>
    /// Returns to a fresh pre-battle state so the next pair of setup calls starts a new battle.
    /// </summary>
    public void Reset() {
        //remove monsters
        CleanUp();

        battleUI.ResetUI();
        meReady = false;
        enemyReady = false;
    }

    /// <summary>
    /// Runs two seconds after GameOver through Invoke by name, or at once from ForfeitBattle.
    /// </summary>
    public void EndBattle() {
        battleUI.networking.GetTeam();
        CleanUp();

        battleUI.ResetUI();
        battleUI.backpack.ResetBackpack();

        battleScreen.SetActive(false);

        musicManager.FadeIntoLobby();

        battleUI.battleCam.enabled = false;
        battleUI.mainCam.enabled = true;

        battleUI.fader.BattleExitCut();
        // GetComponent needs a NetworkManager on this same GameObject.
        GetComponent<NetworkManager>().LoginMMO();
        GetComponent<NetworkManager>().GetAllMonsters();
        battleUI.networking.inventoryManager.inBattle = false;

        battleUI.playerPanel.SetActive(true);
        battleUI.mobileControls.SetActive(true);
    }

    /// <summary>
    /// Monster IDs are 1-based: ID 3 loads monsterPrefabs[2]. This overload passes shiny only to
    /// the UI, and the local side gets a fixed ability list.
    /// </summary>
    public void SetupBattle(int monsterId, int level, bool myPlayer, bool shiny) {
        if (myPlayer) {
            //Load monster from prefab
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[monsterId - 1]);
            myMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = monsterId;

            meReady = true;
            battleUI.SetPlayerMonster(monsterId, level, shiny);
            battleUI.SetPlayername();

            

            //force abilities in multiplayer mode currently
            List<int> ab = new List<int> { 1, 2, 0, 4 };
            battleUI.SetAbilities(ab);

        } else {

            //Load monster from prefab
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[monsterId - 1]);
            enemyMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = monsterId;

            

            enemyReady = true;
            battleUI.SetEnemyMonster(monsterId, level, shiny);
            battleUI.SetEnemyName();
        }

        // Whichever side arrives second triggers StartBattle. Repeat calls for one side before the
        // other arrives each add another instance, and StartBattle registers all of them.
        if (meReady && enemyReady) {
            StartBattle();
        }
    }

    /// <summary>
    /// Same flow as the short overload. It also sets shiny on the Monster component and fills the
    /// health card from hp and maxHP. For the local side it also sets the XP bar and the abilities
    /// from abs. The bottom nav bar is hidden first.
    /// </summary>
    public void SetupBattle(int monsterId, int level, bool myPlayer, int[] abs, int[] mons, int hp, int maxHP, int curXP, int maxXP, bool shiny) {

        battleUI.botnavbar.SetActive(false);

        if (myPlayer) {

            //Load monster from prefab
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[monsterId - 1]);
            myMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = monsterId;
            mon.GetComponent<Monster>().shiny = shiny;

            meReady = true;
            battleUI.SetPlayerMonster(monsterId, level, shiny);
            battleUI.SetPlayername();

            //card info
            battleUI.pHealth.InitHealth(hp, maxHP);
            battleUI.xpBar.InitXP(curXP, maxXP);
            // For hp 35 and maxHP 50 this shows "HP 35/50".
            battleUI.pMonHP.text = "HP " + hp + "/" + maxHP;
            battleUI.SetHealth(hp, maxHP, true);


            List<int> _abs = new List<int>();

            // Copies the array into a List because SetAbilities takes a List<int>.
            for (int i = 0; i < abs.Length; i++) {
                _abs.Add(abs[i]);
            }

            battleUI.SetAbilities(_abs);

        } else {

            //Load monster from prefab
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[monsterId - 1]);
            enemyMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = monsterId;
            mon.GetComponent<Monster>().shiny = shiny;


            enemyReady = true;
            battleUI.SetEnemyMonster(monsterId, level, shiny);
            battleUI.SetEnemyName();

            //card info
            battleUI.SetHealth(hp, maxHP, false);
            battleUI.eHealth.InitHealth(hp, maxHP);
            battleUI.eMonHP.text = "HP " + hp + "/" + maxHP;

            battleUI.SetHealth(hp, maxHP, false);
        }

        if (meReady && enemyReady) {
            StartBattle();
        }
    }

    public void SetControl(bool myPlayer) {
        if (myPlayer) {
            battleUI.EnableControls();
        } else {
            battleUI.DisableControls();
        }
    }

    /// <summary>
    /// Spawns a replacement monster for one side mid-battle, then starts swapMonster. Earlier
    /// instances stay in the lists until CleanUp. StartBattle is not called here, so the new
    /// instance is not added to battleManager by this method.
    /// </summary>
    public void SetNewMonster(int mid, int hp, int maxhp, bool myMonster, int level, int[] abs, bool shiny) {
        if (myMonster) {
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[mid - 1]);
            myMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = mid;

            // Setting the flag here does not trigger StartBattle; only the setup overloads check
            // both flags.
            meReady = true;

            battleUI.SetPlayerMonster(mid, level, shiny);
            battleUI.pMonHP.text = "HP " + hp + "/" + maxhp;
            // The bar is reset before InitHealth, so the new monster's values replace the previous
            // one's.
            battleUI.pHealth.ResetBar();
            battleUI.pHealth.InitHealth(hp, maxhp);

            battleUI.SetHealth(hp, maxhp, true);

            battleUI.ResetUI();

            List<int> _abs = new List<int>();

            for (int i = 0; i < abs.Length; i++) {
                _abs.Add(abs[i]);
            }

            battleUI.SetAbilities(_abs);
        } else {
            GameObject mon = Instantiate(monsterIndex.monsterPrefabs[mid - 1]);
            enemyMonsters.Add(mon);
            mon.GetComponent<Monster>().mID = mid;

            enemyReady = true;

            battleUI.SetEnemyMonster(mid, level, shiny);
            battleUI.SetEnemyName();

            battleUI.ResetUI();

            battleUI.eHealth.ResetBar();
            battleUI.eHealth.InitHealth(hp, maxhp);
            battleUI.SetHealth(hp, maxhp, false);

            battleUI.eMonHP.text = "HP " + hp + "/" + maxhp;
        }

        StartCoroutine(swapMonster(myMonster, mid));
    }

    /// <summary>
    /// Shows who sent which monster and plays the swap sound. After 1.5 seconds it tells the server
    /// this client is ready and shows a waiting message.
    /// </summary>
    private IEnumerator swapMonster(bool myMonster, int mid) {
        if (myMonster) {
            // Names are indexed 1-based like the prefabs, so mid 3 reads monsterNames[2].
            battleUI.statusText.text = "You sent " + battleUI.monsterIndex.monsterNames[mid - 1] + " into battle!";
        } else {
            battleUI.statusText.text = "Enemy sent " + battleUI.monsterIndex.monsterNames[mid - 1] + " into battle!";
        }
        musicManager.PlayChangeMonsterSound();

        yield return new WaitForSeconds(1.5f);

        battleUI.networking.SendReady();
        battleUI.statusText.text = "Waiting for network...";
    }

    /// <summary>
    /// meWon chooses which side's monster the UI removes; only the enemy-kill path receives exp.
    /// </summary>
    public void DefeatMonster(bool meWon, int exp, bool matchOver) {
        if (meWon) {
            battleUI.KillEnemyMonster(exp, matchOver);
        } else {
            battleUI.KillPlayerMonster(matchOver);
        }
    }

    /// <summary>
    /// Reason 1 means the opponent left, 2 a forfeit, 4 a catch; any other code, including 3, shows
    /// the fallback text. Controls are disabled at once.
    /// </summary>
    public void GameOver(int reason) {

        battleUI.DisableControls();
        if(reason == 1) {
            battleUI.statusText.text = "Your opponent left.";
        } else if(reason == 2) {
            battleUI.statusText.text = "Your opponent forfeited.";
        } else if(reason == 4) {
            battleUI.statusText.text = "You caught the wild monster!";
        } else {
            battleUI.statusText.text = "CHECK THE LOG AND FIND OUT WHAT THE REASON WAS!";
        }

        // Invoke looks the method up by its string name, so renaming EndBattle breaks this call
        // without a compile error.
        Invoke("EndBattle", 2f);
    }

    public void DoAbility(int abilityId, bool myPlayer, int dmg, double effectiveness) {
        if (myPlayer) {
            battleUI.DoAbility(abilityId, true, dmg, effectiveness);
        } else {
            battleUI.DoAbility(abilityId, false, dmg, effectiveness);
        }
    }

    public void UseItem(string usedItem, bool myPlayer, int effect, int umid, string target) {
        if (myPlayer) {
            battleUI.PlayerUsedItem(usedItem, true, effect, umid, target);
        } else {
            battleUI.PlayerUsedItem(usedItem, false, effect, umid, target);
        }
    }

    /// <summary>
    /// Only plays the device throw in the UI; no outcome is decided here.
    /// </summary>
    public void TryCatchMonster(string usedItem, int effect) {
        battleUI.ThrowDevice(usedItem, effect);
    }

    /// <summary>
    /// Notifies the server, then tears down locally right away without the two-second delay
    /// GameOver uses.
    /// </summary>
    public void ForfeitBattle() {
        battleUI.networking.ForfeitBattle();
        EndBattle();
    }

    public void SetTimer(string curTime) {
        battleUI.SetTimer(curTime);
    }

    /// <summary>
    /// Unity's Destroy removes objects at the end of the frame. Clearing the lists immediately
    /// keeps later reads from seeing the doomed entries.
    /// </summary>
    private void CleanUp() {
        //despawn monsters
        for (int i = 0; i < myMonsters.Count; i++) {
            Destroy(myMonsters[i]);
        }
        myMonsters.Clear();

        for (int i = 0; i < enemyMonsters.Count; i++) {
            Destroy(enemyMonsters[i]);
        }
        enemyMonsters.Clear();
    }

    public void StartBattle() {
        //hide player panel
        battleUI.playerPanel.SetActive(false);

        //add monsters to each battle manager
        int battleground = UnityEngine.Random.Range(0, 4);

        for (int i = 0; i < safeAreas.Count; i++) {
            safeAreas[i].sprite = battleUI.monsterIndex.battlegroundSprites[battleground];
        }

        for (int i = 0; i < enemyMonsters.Count; i++) {
            battleManager.enemyMons.Add(enemyMonsters[i].GetComponent<Monster>());
            // Every enemy level is recorded as 10 here, whatever level setup received; the UI
            // already got the real level.
            battleManager.enemyMonsLevels.Add(10);
        }

        for (int i = 0; i < myMonsters.Count; i++) {
            battleManager.myMons.Add(myMonsters[i].GetComponent<Monster>());
        }



        battleManager.enemyCount = enemyMonsters.Count;

        // Every networked battle is flagged as a trainer battle and uses trainerSprite as the
        // enemy portrait.
        battleManager.isTrainer = true;
        battleManager.enemySprite.sprite = trainerSprite;

        battleManager.myName.text = manager.playerName;

        //start the battle
        battleUI.StartBattleCall();
    }
}
