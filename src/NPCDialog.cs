using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lines of an NPC or the boss. In range it becomes the active dialogue; each next() shows the
/// following line in the dialogue box and the last one closes it.
/// </summary>
public class NPCDialog : MonoBehaviour
{
    public List<string> lines;
    public List<string> defeatedLines;

    private List<string> current;
    private int index = -1;
    private DialogHandler handler;
    private DialogueBox dialogueBox;
    private GameManager manager;

    void Awake()
    {
        handler = FindObjectOfType<DialogHandler>();
        dialogueBox = FindObjectOfType<DialogueBox>();
        manager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Picks the lines for the defeated status and starts them over.
    /// </summary>
    public void Setup()
    {
        NetworkedNPC npc = GetComponent<NetworkedNPC>();
        bool defeated = npc ? npc.defeated : GetComponent<NetworkedBoss>().defeated;
        current = defeated ? defeatedLines : lines;
        index = -1;
    }

    public void next()
    {
        index++;
        if (index < current.Count)
        {
            manager.DisableControls();
            dialogueBox.dialogueText.text = current[index];
            dialogueBox.Show();
        }
        else
        {
            index = -1;
            dialogueBox.Hide();
            manager.EnableControls();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
            handler.activeDialog = this;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player" && handler.activeDialog == this)
            handler.activeDialog = null;
    }
}
