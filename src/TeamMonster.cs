/*
 * Unity component that only holds one monster's stats and flags as public fields.
 */
using UnityEngine;

public class TeamMonster : MonoBehaviour
{
	public int MID;	
	public int UMID;
	public int maxHP;	
	public int curHP;
	public int level;
	public int typeOne;
	public int typeTwo;
	public int curXP;
	public int maxXP;
	public bool offchain;
	public bool shiny;
}
