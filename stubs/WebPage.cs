// Stand-in for the web page that hosts the game and talks to the wallet: a call out to the page is
// printed, and the account that the wallet holds is a setting.
using UnityEngine;

public static class WebPage
{
    /// <summary>The account that the wallet holds.</summary>
    public static string Account = "";

    public static void Call(string function, params object[] args)
    {
        Debug.Log("page: " + function + "(" + string.Join(", ", args) + ")");
    }
}
