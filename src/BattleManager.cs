/*
 * Holds the state of a fight: enemy and player monster lists with their counts, turn and win
 * flags, and the trainer-encounter UI elements. Awake resolves the scene's shared managers by
 * type, which Unity runs before any Start method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattleManager : MonoBehaviour
{
    private MonsterIndex monsterIndex;
    private PlayerController player;
    public GameManager manager;
    private SaveGameManager saveGameManager;
    private SoundManager soundManager;

    public FadeScreen fader;
    public AbilityManager abilityManager;

    [Header("Monster Management")]
    public int uID;
    public List<Monster> enemyMons;
    public List<Monster> myMons;

    public List<int> enemyMonsLevels;
    


    public int enemyCount;  
    public int myCount;

    public bool isTrainer;

    /// <summary>
    /// Starts true, so the player acts first.
    /// </summary>
    private bool isPlayerTurn = true;
    private int numMonstersFainted;

    private bool hasWon;

    //Trainer UI
    [Header("Trainer UI")]
    public Text enemyName;
    public Image enemySprite;
    public Text encounterText;
    public List<Image> enemyMonHolders;
    public List<Image> playerMonHolders;
    public Text myName;

    private bool isGym;

    void Awake()
    {
        monsterIndex = FindObjectOfType<MonsterIndex>();
        player = FindObjectOfType<PlayerController>();
        manager = FindObjectOfType<GameManager>();
        saveGameManager = FindObjectOfType<SaveGameManager>();
        soundManager = FindObjectOfType<SoundManager>();
    }


   
}
