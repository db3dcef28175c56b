using UnityEngine;

/// <summary>
/// Networked trainer component with no behaviour of its own.
/// </summary>
public class NetworkedTrainer : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
