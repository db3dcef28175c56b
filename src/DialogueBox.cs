using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialogue panel with its text and the continue hint.
/// </summary>
public class DialogueBox : MonoBehaviour
{
    public GameObject box;
    public Text dialogueText;
    public Text continueText;

    public void Show()
    {
        box.SetActive(true);
    }

    public void Hide()
    {
        box.SetActive(false);
    }
}
