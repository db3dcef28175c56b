/*
 * Area exit zone: when an object tagged Player enters while isActive is set, it asks the web3
 * service found in Awake to move the client to nextAreaId.
 */
using UnityEngine;

public class AreaTrigger : MonoBehaviour
{
    MetamaskService web3;
    public int curAreaId;
    public int nextAreaId;
    public bool isActive = true;
    private void Awake()
    {
        web3 = FindObjectOfType<MetamaskService>();
    }

    public void Leave()
    {
        Debug.Log("leaving area to: " + nextAreaId);
        web3.MoveClient(nextAreaId);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            if(isActive)
                Leave();
        }
    }
}
