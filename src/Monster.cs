/*
 * Holds one monster's contract data, nickname, stats, types, IDs, shiny flag and abilities in
 * public fields that are set from outside; init changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{
    public MonsterDataDTO data;
    public string nickname;
    public int powerlevel;
    public int hp;
    public int attack;
    public int defense;
    public int spAttack;
    public int spDefense;
    public int speed;
    public int typeOne;
    public int typeTwo;
    public int mID;
    public bool shiny;

    //Abilities
    public List<Ability> abilities;

    public void init()
    {
        if (nickname == "") { }
    }
}
