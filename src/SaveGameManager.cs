using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the player's position per account, the imported accounts of slots 2 and 3 and the saved
/// level and XP of each monster in PlayerPrefs.
/// </summary>
public class SaveGameManager : MonoBehaviour
{
    public bool usingSaveData;
    public float curX;
    public float curY;
    public Text slot2;
    public Text slot3;

    private GameObject player;

    void Awake()
    {
        player = GameObject.FindWithTag("Player");
    }

    void Start()
    {
        LoadAccounts();
    }

    /// <summary>
    /// Reads the saved position of this account; without one, usingSaveData stays false.
    /// </summary>
    public void LoadProgress(string address)
    {
        usingSaveData = PlayerPrefs.HasKey(address + "_x");
        curX = PlayerPrefs.GetFloat(address + "_x");
        curY = PlayerPrefs.GetFloat(address + "_y");
    }

    public void SaveProgress(string address)
    {
        PlayerPrefs.SetFloat(address + "_x", player.transform.position.x);
        PlayerPrefs.SetFloat(address + "_y", player.transform.position.y);
        PlayerPrefs.Save();
        Debug.Log("progress saved for " + address + " at " + player.transform.position);
    }

    public void SaveAccount(int slot, string address, string signature)
    {
        PlayerPrefs.SetString("account" + slot, address);
        PlayerPrefs.SetString("signature" + slot, signature);
        PlayerPrefs.Save();
    }

    public void LoadAccounts()
    {
        slot2.text = PlayerPrefs.GetString("account2", "NO ACCOUNT");
        slot3.text = PlayerPrefs.GetString("account3", "NO ACCOUNT");
    }

    public int GetMonsterXP(int uid)
    {
        return PlayerPrefs.GetInt("monster" + uid + "_xp", 0);
    }

    /// <summary>
    /// The saved level of the monster; 1 when none is saved.
    /// </summary>
    public int GetMonsterData(int uid)
    {
        return PlayerPrefs.GetInt("monster" + uid + "_level", 1);
    }
}
