/*
 * One cell of the MonsterDex grid. SelectSlot turns the shown 1-based number back into the slot's
 * index, so the number text must stay as MonsterDex set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterDexSlot : MonoBehaviour
{
    public MonsterDex monsterDex;
    public Image image;
    public Text number;
    public Image selectedSpr, clickableSpr;

    public bool owned = false;

    public void Select()
    {
        selectedSpr.enabled = true;
    }

    public void Deselect()
    {
        selectedSpr.enabled = false;
    }

    public void SelectSlot()
    {
        monsterDex.SelectSlot(int.Parse(number.text) - 1);
    }

}
