/*
 * ScriptableObject asset for one ability: its id, text, damage and the ordered actions
 * AbilityManager plays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class Ability : ScriptableObject
{
    public int abilityID;
    public string abilityName="";

    public string description = "";

    public int damage = 5;

    public List<Action> actions;

}
