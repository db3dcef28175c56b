using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World sounds: each area's music, the area entry sound and the interact sound.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource music;
    public List<AudioClip> areaMusic;
    public AudioSource enterArea;
    public AudioSource interact;

    public void StopMusic()
    {
        music.Stop();
    }

    /// <summary>
    /// Areas are numbered from 1.
    /// </summary>
    public void PlayMusic(int area)
    {
        music.clip = areaMusic[area - 1];
        music.Play();
    }
}
