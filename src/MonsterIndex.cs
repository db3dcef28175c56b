/*
 * Holds public lists of monster prefabs, sprites, names, descriptions, types, abilities and
 * battleground sprites on a MonoBehaviour, so Unity serializes them and they can be filled in the
 * Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterIndex : MonoBehaviour
{
    public List<GameObject> monsterPrefabs;
    public List<Sprite> monsterSprites;
    public List<Sprite> shinyMonsterSprites;
    public List<string> monsterNames;
    public List<string> monsterDescriptions;
    public List<Sprite> backSprites;
    public List<Sprite> shinyBackSprites;
    public List<string> monsterTypes;
    public List<Ability> monsterAbilities;
    public List<Sprite> battlegroundSprites;
    void Awake(){
    }
}
