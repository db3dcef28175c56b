using UnityEngine;

/// <summary>
/// The player's items; knows whether a battle is running.
/// </summary>
public class InventoryManager : MonoBehaviour
{
    public bool inBattle;
}
