/*
 * Starts a search of the area after the player has stood in this grass for a random number of
 * physics steps. The threshold is picked once per object in Start, and triggerCount is not reset
 * here. So once the threshold is reached, every later step inside the grass searches again.
 */
using UnityEngine;

public class WildGrass : MonoBehaviour
{
    SearchService searchService;
    public int counter;
    int triggerCount;

    private void Awake()
    {
        searchService = FindObjectOfType<SearchService>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The integer overload excludes the upper bound, giving 5 to 29.
        counter = Random.Range(5, 30);
    }

    public void Trigger()
    {
        triggerCount++;
        if (triggerCount >= counter)
        {
            searchService.SearchArea();
        }
    }

    /// <summary>
    /// Runs on each physics step while a collider tagged Player overlaps this trigger.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            Trigger();
        }
    }
}
