using UnityEngine;

/// <summary>
/// The item store.
/// </summary>
public class StoreManager : MonoBehaviour
{
}
