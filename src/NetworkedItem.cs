/*
 * A world item placed by Spawn. On its first Collect it reports its ID to the server through
 * NetworkManager and hides spriteChild; the collected flag makes later clicks do nothing.
 */
using UnityEngine;

public class NetworkedItem : MonoBehaviour {

    public int ID;

    private NetworkManager networking;

    private tk2dSprite sprite;

    public GameObject spriteChild;

    private bool collected;

    public bool collectible = true;

    private void Awake() {
        networking = GameObject.FindObjectOfType<NetworkManager>();

        sprite = GetComponentInChildren<tk2dSprite>();
    }

    public void Spawn(Vector3 position, bool collectible, int id) {
        transform.position = position;
        this.collectible = collectible;

        ID = id;
    }

    public void Collect() {
        if(collected == true) {
            return;
        }

        collected = true;

        Debug.Log("clicked on item");
        networking.CollectItem(ID);
        spriteChild.SetActive(false);
    }
}
