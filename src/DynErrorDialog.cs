using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An error panel with a message set by its caller.
/// </summary>
public class DynErrorDialog : MonoBehaviour
{
    public GameObject errorPanel;
    public Text errorText;

    public void ShowErrorPanel(string text)
    {
        Debug.Log("error: " + text);
        errorText.text = text;
        errorPanel.SetActive(true);
    }
}
