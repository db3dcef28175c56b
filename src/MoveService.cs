/*
 * Lets the player pick an area in a dropdown and asks MetamaskService to move the trainer there.
 * UpdateArea copies dropdown values 0 to 2 into area and leaves it unchanged for any other value,
 * and MoveTo sends the current area.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveService : MonoBehaviour
{
    public MetamaskService web3;
    public Button moveButton;
    public Dropdown areaDrop;
    public int area = 0;
    void Awake()
    {
        web3 = FindObjectOfType<MetamaskService>();
        area = 0;
    }

    public void MoveTo()
    {
        Debug.Log("move to area: " + web3.currAccount + " " + area);
        web3.MoveTrainerReact(area);
    }

    public void UpdateArea()
    {
        if(areaDrop.value == 0)
        {
            area = 0;
        } else if (areaDrop.value == 1)
        {
            area = 1;
        } else if (areaDrop.value == 2)
        {
            area = 2;
        }
    }
}
