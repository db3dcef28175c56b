/*
 * Runs an arena NPC's conversation. A 2D trigger tracks whether the Player-tagged object is
 * nearby, pressing E opens the shared dialogue box and locks player controls, and SPACE advances a
 * chain of boolean step flags. Update rewrites the dialogue text every frame from whichever flag
 * is set. The selection step hands off to arenaManager.ShowSelection, and the public step4 and
 * hasSigned fields decide how the conversation closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ArenaGuy : MonoBehaviour
{
    public bool isHannah;
    public bool isGrey;
    public bool isSatoshi;

    private GameManager manager;
    private OtherTrainer me;
    private DialogueBox dialogueBox;
    private InventoryManager inventory;
    private MetamaskService metamask;
    public ArenaManager arenaManager;

    private bool inRange;
    private bool interacting;
    private bool step2;
    private bool step3;
    public bool step4;
    private bool step5;
    private bool step6;
    private bool step7;
    private bool step8;
    private bool finishedDialogue;
    private bool dialogue;
    private bool setupDone;

    public bool hasAetherian;
    private bool hasMonsters;

    public bool hasSigned;
    public bool willFail;
    

    public SpriteRenderer infoCloud;

    /// <summary>
    /// Looks up scene objects by type, so each of these components must exist in the scene for the
    /// later calls through them to work.
    /// </summary>
    void Awake()
    {
        manager = FindObjectOfType<GameManager>();
        dialogueBox = FindObjectOfType<DialogueBox>();
        inventory = FindObjectOfType<InventoryManager>();
        metamask = FindObjectOfType<MetamaskService>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            if(!inRange)
            {
                inRange = true;
                infoCloud.enabled = true;
                // Monster ownership is sampled only on entering range, so a team change made while
                // standing inside the trigger is not seen until the player leaves and re-enters.
                if(manager.monsters.Count == 0)
                {
                    hasMonsters = false;
                }
                else
                {
                    hasMonsters = true;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            if(inRange)
            {
                inRange = false;
                infoCloud.enabled = false;
            }
        }
    }

    /// <summary>
    /// step1 starts true so a fresh conversation opens at the greeting, and it is set back to true
    /// when a conversation ends without a signature.
    /// </summary>
    public bool step1 = true;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.E))
        {
            if(inRange && !interacting)
            {
                interacting = true;
                manager.DisableControls();
                // Clearing inRange stops E from reopening the box mid-conversation; it also means
                // that after the talk ends, the player must leave and re-enter the trigger before
                // E works again.
                inRange = false;
                infoCloud.enabled = false;

                if(hasMonsters)
                {
                    if(step1 && hasMonsters)
                    {
                        dialogueBox.dialogueText.text = "Arena Master: Want to try a real challenge? Battle your friends (or strangers) and find out if you can beat them!";
                    }
                }
                else
                {
                    if(step1 && !hasMonsters)
                    {
                        dialogueBox.dialogueText.text = "Arena Master: Once you have at least one ChainMonster you can come back and battle against your friends (or strangers).";
                    }
                }
                dialogueBox.Show();
            }
        }
        else if(Input.GetKeyDown(KeyCode.Space))
        {
            if(interacting && step5)
            {
                dialogueBox.Hide();
                manager.EnableControls();
                interacting = false;
            }

            // This is in the else branch of the E check, so one frame's E press never also counts
            // as SPACE. Without monsters the talk ends here at step1, and because interacting is
            // cleared first, the step block below is skipped and step1 stays true.
            if(interacting && step1 && !hasMonsters)
            {
                dialogueBox.Hide();
                manager.EnableControls();
                interacting = false;
            }
        }

        // Runs every frame while talking, and the flags are tested in order, so an earlier flag
        // wins if several are set at once.
        if(interacting)
        {
            if(step1 && hasMonsters && !metamask.isChampion && !willFail)
            {
                dialogueBox.dialogueText.text = "Arena Master: Want to try a real challenge? Battle your friends (or strangers) and find out if you can beat them!";
            }
            else if(step2)
            {
                dialogueBox.dialogueText.text = "Arena Master: Select one of the players from the leaderboard or enter the Ethereum address from one of your friends!";
            }
            else if(step3)
            {
                dialogueBox.dialogueText.text = "Arena Master: [Waiting for selection]";
                // ShowSelection runs only once because step3 is cleared in the same frame; after
                // that no branch matches and the box waits until step4 is set.
                arenaManager.ShowSelection();
                step3 = false;
            }
            else if(hasSigned && step4)
            {
                dialogueBox.dialogueText.text = "Arena Master: Let the battle begin!";
                dialogueBox.continueText.text = "Press SPACE to Start";
            }
            else if(!hasSigned && step4)
            {
                dialogueBox.dialogueText.text = "Arena Master: Just come back if you ever want to challenge your friends for a battle. ";
                dialogueBox.continueText.text = "Press SPACE to Continue";
            }

            // The text block above runs before this check, so the text for a newly set step
            // appears on the frame after the press that set it.
            if(Input.GetKeyDown(KeyCode.Space))
            {
                if(step1)
                {
                    step1 = false;
                    step2 = true;
                }
                else if(step2)
                {
                    step2 = false;
                    step3 = true;
                    dialogueBox.continueText.text = "[Waiting for selection]";
                }
                else if(step3)
                {
                    step3 = false;
                }
                else if(step4)
                {
                    // Ends the conversation: a signed challenge leaves finishedDialogue set, while
                    // an unsigned one rewinds to step1 so the greeting shows next time.
                    step4 = false;
                    dialogueBox.Hide();
                    manager.EnableControls();
                    interacting = false;
                    step5 = false;
                    finishedDialogue = true;
                    if(!hasSigned)
                    {
                        step1 = true;
                        finishedDialogue = false;
                    }
                }
                else if(finishedDialogue)
                {
                    dialogueBox.Hide();
                    manager.EnableControls();
                    interacting = false;
                }
            }
        }
    }
}
