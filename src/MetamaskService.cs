using UnityEngine;

/// <summary>
/// The wallet side of the game: the account held by the wallet of the hosting page, moves handed to
/// that page, and the client's move between areas.
/// </summary>
public class MetamaskService : MonoBehaviour
{
    public string currAccount;
    public bool isChampion;
    public int currArea;

    private AreaManager areaManager;
    private GameManager manager;

    void Awake()
    {
        areaManager = FindObjectOfType<AreaManager>();
        manager = FindObjectOfType<GameManager>();
        currAccount = WebPage.Account;
    }

    /// <summary>
    /// The hosting page sends the move to the wallet.
    /// </summary>
    public void MoveTrainerReact(int area)
    {
        WebPage.Call("MoveTrainer", currAccount, area);
    }

    public void MoveClient(int area)
    {
        manager.currentArea = areaManager.areas[area - 1].name;
        areaManager.LoadLevel(currArea, area);
        currArea = area;
    }
}
