using UnityEngine;

/// <summary>
/// Knows the dialogue that the continue button moves on.
/// </summary>
public class DialogHandler : MonoBehaviour
{
    public NPCDialog activeDialog;
}
