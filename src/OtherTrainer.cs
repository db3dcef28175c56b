using UnityEngine;

/// <summary>
/// Another player's trainer in the world, placed from its contract data.
/// </summary>
public class OtherTrainer : MonoBehaviour
{
    public TrainerDataDTO data;
}
