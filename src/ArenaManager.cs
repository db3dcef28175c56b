/*
 * Unity component that keeps references to arena scene objects and a string list, with two methods
 * that show or hide the selection panel.
 */
using System.Runtime.Hosting;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class ArenaManager : MonoBehaviour
{
    public ArenaGuy arenaGuy;
	public GameObject arenaCrowd;
	[Header("GUI")]
	public GameObject arenaPanel;

    public List<string> topTen;

    /// <summary>
    /// Needs arenaPanel assigned before calling; HideSelection undoes this.
    /// </summary>
    public void ShowSelection(){
        arenaPanel.SetActive(true);
    }

    public void HideSelection(){
        arenaPanel.SetActive(false);
    }

}
