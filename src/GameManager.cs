using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player's account, name, area and monsters, and lets dialogues stop the player from
/// walking while they are open.
/// </summary>
public class GameManager : MonoBehaviour
{
    public List<GameObject> monsters;
    public List<GameObject> teamMonsters;
    public MonsterIndex monsterIndex;
    public string ethAddress;
    public string playerName;
    public string currentArea;

    private PlayerController player;

    void Awake()
    {
        player = FindObjectOfType<PlayerController>();
    }

    public void DisableControls()
    {
        player.canMove = false;
    }

    public void EnableControls()
    {
        player.canMove = true;
    }
}
