/*
 * Moves the player into an area when a game loads or an area exit is taken. Both entry points stop
 * the music and place the player and its start tile at a spawn point. They then pick the tile map,
 * save progress, re-enable every area trigger, start that area's music, play the entry sound and
 * show the current area name. LoadGame prefers saved coordinates, while LoadLevel picks the spawn
 * by the area the player came from. Only ids 1, 2 and 3 move the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AreaManager : MonoBehaviour
{
    private GameObject playerObj;
    /// <summary>
    /// Spawn points: 0..2 are default entries for areas 1..3, 3 is area 1 reached from area 2, and
    /// 4 is area 2 reached from area 3.
    /// </summary>
    public List<GameObject> areas;
    public List<AreaTrigger> areaTrigger;
    private GameObject curArea;

    public List<Collider2D> cameraBounds;
    /// <summary>
    /// Area 1 uses index 0; areas 2 and 3 both use index 1.
    /// </summary>
    public List<tk2dTileMap> tileMaps;

    PlayerController playerC;

    private SaveGameManager saveGameManager;
    private GameManager manager;
    private SoundManager soundManager;

    public Text areaText;

    /// <summary>
    /// Needs a GameObject tagged Player carrying a PlayerController; the managers are the first of
    /// each type found in the scene.
    /// </summary>
    private void Awake()
    {
        playerObj = GameObject.FindWithTag("Player");
        playerC = playerObj.GetComponent<PlayerController>();
        saveGameManager = FindObjectOfType<SaveGameManager>();
        manager = FindObjectOfType<GameManager>();
        soundManager = FindObjectOfType<SoundManager>();
    }

    public void enterHouse(string test)
    {
    }

    /// <summary>
    /// id selects area 1..3. Any other id skips placement, saving and music start, but the music is
    /// still stopped, the entry sound plays and the text is set.
    /// </summary>
    public void LoadGame(int id)
    {

        soundManager.StopMusic();
        if (id == 1)
        {

            // Saved coordinates take priority over the area's spawn point; z is 0.
            if (saveGameManager.usingSaveData)
            {
                playerObj.transform.position = new Vector3(saveGameManager.curX, saveGameManager.curY);
                playerC.SetStartTile(new Vector3(saveGameManager.curX, saveGameManager.curY));
            }
            else
            {
                playerObj.transform.position = areas[0].transform.position;
                playerC.SetStartTile(areas[0].transform.position);
            }
            // The map switches whether or not save data was used.
            playerC.curMap = tileMaps[0];
            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            // Triggers are re-enabled on every load, so area exits work again.
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(1);

        }
        else if (id == 2)
        {
            if (saveGameManager.usingSaveData)
            {
                playerObj.transform.position = new Vector3(saveGameManager.curX, saveGameManager.curY);
                playerC.SetStartTile(new Vector3(saveGameManager.curX, saveGameManager.curY));
            }
            else
            {
                playerObj.transform.position = areas[1].transform.position;
                playerC.SetStartTile(areas[1].transform.position);
            }
            playerC.curMap = tileMaps[1];

            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(2);
        }
        else if (id == 3)
        {
            Debug.Log("Sanity check...");

            if (saveGameManager.usingSaveData)
            {
                playerObj.transform.position = new Vector3(saveGameManager.curX, saveGameManager.curY);
                playerC.SetStartTile(new Vector3(saveGameManager.curX, saveGameManager.curY));
            }
            else
            {
                playerObj.transform.position = areas[2].transform.position;
                playerC.SetStartTile(areas[2].transform.position);
            }
            playerC.curMap = tileMaps[1];

            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(3);
        }
        // Runs for every id, unmatched ones included.
        soundManager.enterArea.Play();

        //set up text
        areaText.text = manager.currentArea;
    }

    /// <summary>
    /// oldAreaId matters only when entering area 1 from area 2 or area 2 from area 3; entering area
    /// 3 ignores both origin and saved data.
    /// </summary>
    public void LoadLevel(int oldAreaId, int nextId)
    {
        soundManager.StopMusic();
        if (nextId == 1)
        {
            if (oldAreaId == 2)
            {
                playerObj.transform.position = areas[3].transform.position;
                playerC.SetStartTile(areas[3].transform.position);
            }
            else
            {
                playerObj.transform.position = areas[0].transform.position;
                playerC.SetStartTile(areas[0].transform.position);
            }

           
            playerC.curMap = tileMaps[0];
            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(1);
        }
        else if (nextId == 2)
        {
            if (oldAreaId == 3)
            {
                playerObj.transform.position = areas[4].transform.position;
                playerC.SetStartTile(areas[4].transform.position);
            }
            else
            {
                playerObj.transform.position = areas[1].transform.position;
                playerC.SetStartTile(areas[1].transform.position);
            }
            playerC.curMap = tileMaps[1];

            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(2);
        }
        else if (nextId == 3)
        {
            Debug.Log("Sanity check...");
            playerObj.transform.position = areas[2].transform.position;
            playerC.SetStartTile(areas[2].transform.position);
            playerC.curMap = tileMaps[1];

            //save game
            saveGameManager.SaveProgress(manager.ethAddress);
            for (int i = 0; i < areaTrigger.Count; i++)
            {
                areaTrigger[i].isActive = true;
            }
            //update music here
            soundManager.PlayMusic(3);
        }
        soundManager.enterArea.Play();

        //set up text
        areaText.text = manager.currentArea;
    }
}
