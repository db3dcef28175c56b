/*
 * Shows other players' trainers in the world from the trainer records it is passed. Awake hides
 * the position markers for areas 1 and 2 and counts them. AddOtherTrainer then ignores the local
 * player's own record, removes a known trainer whose area has changed, and spawns unknown trainers
 * at the next marker of their area.
 */
using System.Collections.Generic;
using UnityEngine;
using Nethereum.JsonRpc.UnityClient;


public class TrainerManager : MonoBehaviour
{
    GameManager manager;
    public List<GameObject> otherTrainers;

    public List<GameObject> trainerPositionsArea1;
    public List<GameObject> trainerPositionsArea2;
    public List<GameObject> trainerPrefabs;
    /// <summary>
    /// These counts equal the marker list sizes and are the modulus for the rotating position
    /// indexes.
    /// </summary>
    int maxPositionsArea1;
    int maxPositionsArea2;
    int curPosIndexArea1;
    int curPosIndexArea2;

    /// <summary>
    /// At least one marker per area is needed. With none, the first trainer placed in that area
    /// fails on the list index.
    /// </summary>
    private void Awake()
    {
        manager = FindObjectOfType<GameManager>();
        for (int i = 0; i < trainerPositionsArea1.Count; i++)
        {
            trainerPositionsArea1[i].SetActive(false);
            maxPositionsArea1++;
        }

        for (int i = 0; i < trainerPositionsArea2.Count; i++)
        {
            trainerPositionsArea2[i].SetActive(false);
            maxPositionsArea2++;
        }
    }
    /// <summary>
    /// Addresses are compared case-insensitively to skip the local player, but known trainers are
    /// matched on the exact Owner string.
    /// </summary>
    public void AddOtherTrainer(TrainerDataDTO trainerData)
    {
        if (manager.ethAddress.ToLower() == trainerData.Owner.ToLower())
        {
            return;
        }
        bool trainerExists = false;
        GameObject tempTrainer = null;
        for (int i = 0; i < otherTrainers.Count; i++)
        {
            if(otherTrainers[i].GetComponent<OtherTrainer>().data.Owner == trainerData.Owner)
            {
                trainerExists = true;
                tempTrainer = otherTrainers[i];
                break;
            }
        }

        if (trainerExists)
        {
            // A trainer that moved areas is only destroyed here. It is spawned again, in its new
            // area, the next time its record arrives. A known trainer in the same area is left
            // unchanged.
            if (tempTrainer.GetComponent<OtherTrainer>().data.CurrArea != trainerData.CurrArea)
            {
                otherTrainers.Remove(tempTrainer);
                Destroy(tempTrainer);
                return;
            }
        }
        else
        {
            // Every trainer uses the first prefab.
            GameObject newTrainer = Instantiate(trainerPrefabs[0]);
            newTrainer.GetComponent<OtherTrainer>().data = trainerData;

            // Positions are handed out in order, starting again at the first marker after the
            // last. Trainers in other areas keep the prefab's position.
            if (newTrainer.GetComponent<OtherTrainer>().data.CurrArea == 1)
            {
                newTrainer.transform.position = trainerPositionsArea1[curPosIndexArea1].transform.position;
                curPosIndexArea1 = (curPosIndexArea1 + 1) % maxPositionsArea1;
            }
            else if (newTrainer.GetComponent<OtherTrainer>().data.CurrArea == 2)
            {
                newTrainer.transform.position = trainerPositionsArea2[curPosIndexArea2].transform.position;
                curPosIndexArea2 = (curPosIndexArea2 + 1) % maxPositionsArea2;
            }

            Debug.Log(trainerData.Username + " added");
            otherTrainers.Add(newTrainer);
        }
    }
    
}
