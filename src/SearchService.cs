using UnityEngine;

/// <summary>
/// Asks the game server for a wild encounter in the area.
/// </summary>
public class SearchService : MonoBehaviour
{
    private NetworkManager networking;

    void Awake()
    {
        networking = FindObjectOfType<NetworkManager>();
    }

    public void SearchArea()
    {
        Debug.Log("searching for wild monsters");
        networking.SearchArea();
    }
}
