/*
 * Plays the game's music and sound effects through several AudioSources. lobbyMusicSource carries
 * the lobby, matchmaking and MMO clips, battleMusicSource the battle music, and mscSource the
 * effects and the looping XP sound. Scene changes run as coroutines, and each FadeInto or FadeOut
 * method calls StopFades first, so a new transition cancels any running one. StartXPSound must be
 * matched by StopXPSound, because the rising-pitch loop runs until xpGain is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicManager : MonoBehaviour
{
    public AudioSource lobbyMusicSource;
    public AudioSource battleMusicSource;
    public AudioSource UI;
    public AudioSource mscSource;
    public AudioClip lobbyMusic;
    public AudioClip matchmakingMusic;
    public AudioClip battleMusic;
    public AudioClip mmoMusic;
    public AudioClip teamUnlockSound;
    public AudioClip teamLockedSound;
    public AudioClip monsterDefeatSound;
    public AudioClip xpBarSound;
    public AudioClip levelUpSound;
    public AudioClip changeMonsterSound;
    public AudioClip battleWonSound;
    public AudioClip doorOpenSound;
    public AudioClip JumpSound;
    public AudioClip throwBallSound;
    public AudioClip ballDestroyedSound;
    public AudioClip catchMonsterSound;
    public AudioClip nextDialogueSound;
    public AudioClip pickupItemSound;
    public AudioClip healSound;
    public AudioSource transitionSource;
    /// <summary>
    /// changeVolume applies these volumes, and maxMusicVolume is also the level at which fades
    /// stop.
    /// </summary>
    public float maxAbilityVolume = 0.05f;
    public float maxMusicVolume = 0.08f;
    public float fadeSpeed = 1f;
    public float maxXPPitch = 1.2f;
    /// <summary>
    /// Keeps XPPitch looping while true; StopXPSound and StopFades clear it.
    /// </summary>
    private bool transitioning;
    private bool xpGain;

    public void PlayUIClick()
    {
        UI.Play();
    }

    public void PlayMonsterDefeat()
    {
        mscSource.PlayOneShot(monsterDefeatSound);
    }

    public void PlayBattleWin()
    {
        battleMusicSource.Stop();
        // Stop ends the battle clip, then the win sound plays as a one-shot on the same source.
        battleMusicSource.PlayOneShot(battleWonSound);
    }

    public void FadeIntoBattle()
    {
        StopFades();
        StartCoroutine("FadeBattle");
    }

    public void changeVolume()
    {
        // Sets every source straight to its maximum volume, undoing any partial fade.
        lobbyMusicSource.volume = maxMusicVolume;
        battleMusicSource.volume = maxMusicVolume;
        transitionSource.volume = maxMusicVolume;
        mscSource.volume = maxAbilityVolume;
        UI.volume = maxAbilityVolume;
    }

    public void FadeIntoMMO()
    {
        StopFades();
        StartCoroutine("FadeMMO");
    }

    public void PlayMatchmakingMusic()
    {
        lobbyMusicSource.clip = matchmakingMusic;
        lobbyMusicSource.Play();
    }

    public void PlayXPSound(float xp)
    {
    }

    public void StopXPSound(bool levelUp)
    {
        // Clearing the flag ends the XPPitch loop at its next check, which then stops the sound
        // and resets the pitch. levelUp is not used.
        xpGain = false;
    }

    public void PlayHealSound()
    {
        // Swapping the clip and calling Play replaces whatever clip mscSource was playing.
        mscSource.clip = healSound;
        mscSource.Play();
    }

    public void PlayLevelUp()
    {
        mscSource.PlayOneShot(levelUpSound);
    }

    public void StartXPSound()
    {
        xpGain = true;
        StartCoroutine(XPPitch());
    }

    public void PlayChangeMonsterSound()
    {
        mscSource.PlayOneShot(changeMonsterSound);
    }

    public void FadeIntoLobby()
    {
        StopFades();
        // The switch is immediate, with no fade: battle music stops and the lobby clip restarts at
        // full music volume.
        battleMusicSource.Stop();
        lobbyMusicSource.clip = lobbyMusic;
        lobbyMusicSource.volume = maxMusicVolume;
        lobbyMusicSource.Play();
    }

    public void FadeIntoMatchmaking()
    {
        StopFades();
        // The same source is passed twice, so it fades to silence and is then stopped and reset
        // before PlayMatchmakingMusic swaps its clip.
        StartCoroutine(FadeWithTransition(lobbyMusicSource, lobbyMusicSource));
    }

    public void FadeOutLobby()
    {
        StopFades();
        // Crossfades from the lobby music into mscSource, which plays whatever clip it holds at
        // that moment.
        StartCoroutine(FadeMusic(lobbyMusicSource, mscSource));
    }

    public void PlayTeamUnlockSound()
    {
        mscSource.PlayOneShot(teamUnlockSound);
    }

    public void PlayTeamLockedSound()
    {
        mscSource.PlayOneShot(teamLockedSound);
    }

    public void PlayDoor()
    {
        mscSource.PlayOneShot(doorOpenSound);
    }

    public void PlayJump()
    {
        mscSource.PlayOneShot(JumpSound);
    }

    public void PlayThrowBall()
    {
        mscSource.PlayOneShot(throwBallSound);
    }

    public void PlayBallDestroyed()
    {
        mscSource.PlayOneShot(ballDestroyedSound);
    }

    public void PlayCatchMonster()
    {
        mscSource.PlayOneShot(catchMonsterSound);
    }

    public void PlayNextDialogueSound()
    {
        mscSource.PlayOneShot(nextDialogueSound);
    }

    public void PlayPickupItemSound()
    {
        mscSource.PlayOneShot(pickupItemSound);
    }

    /// <summary>
    /// Stops every coroutine. XPPitch, the only one that loops mscSource, is among them, so its
    /// sound is stopped and the source reset here as XPPitch would.
    /// </summary>
    private void StopFades()
    {
        StopAllCoroutines();
        if (mscSource.loop)
        {
            xpGain = false;
            mscSource.Stop();
            mscSource.loop = false;
            mscSource.pitch = 1f;
        }
    }

    private IEnumerator XPPitch()
    {
        mscSource.pitch = 1f;
        mscSource.loop = true;
        mscSource.clip = xpBarSound;
        mscSource.Play();

        while (xpGain)
        {
            // Pitch rises by 0.005 per frame up to maxXPPitch. For example, 40 frames take it
            // from 1.0 to 1.2.
            mscSource.pitch = System.Math.Min(mscSource.pitch + 0.005f, maxXPPitch);
            yield return new WaitForEndOfFrame();
        }

        // Reached once xpGain is false; the source goes back to non-looping playback at normal
        // pitch.
        mscSource.Stop();

        mscSource.loop = false;

        mscSource.pitch = 1f;

        yield return null;
    }

    private IEnumerator FadeBattle()
    {
        lobbyMusicSource.Stop();
        transitionSource.Play();
        // Battle music starts 2.5 seconds before the transition clip ends, so a 6-second clip
        // gives a 3.5-second wait.
        yield return new WaitForSeconds(transitionSource.clip.length - 2.5f);
        battleMusicSource.volume = maxMusicVolume;
        battleMusicSource.Play();
    }

    private IEnumerator FadeMMO()
    {
        lobbyMusicSource.Stop();
        lobbyMusicSource.clip = mmoMusic;
        lobbyMusicSource.Play();
        yield return null;
    }

    private IEnumerator FadeMusic(AudioSource source1, AudioSource source2)
    {
        source2.Play();
        // Every 0.1 real seconds, unaffected by time scale, each volume moves by 0.003 ×
        // fadeSpeed. From 0 with fadeSpeed 1, it takes 27 steps (about 2.7 s) to reach 0.08, after
        // which both volumes snap to their exact end values.
        while (source2.volume < maxMusicVolume)
        {
            source1.volume = source1.volume - 0.003f * fadeSpeed;
            source2.volume = source2.volume + 0.003f * fadeSpeed;

            yield return new WaitForSecondsRealtime(0.1f);
        }
        source2.volume = maxMusicVolume;
        source1.volume = 0;
        source1.Stop();
    }

    private IEnumerator FadeWithTransition(AudioSource source1, AudioSource source2)
    {
        transitionSource.Play();
        // Volume drops by 0.01 × fadeSpeed each frame until it is silent; from 0.08 that takes
        // about 8 frames, while the transition sound keeps playing.
        while (source1.volume > 0)
        {
            source1.volume = source1.volume - 0.01f * fadeSpeed;

            yield return null;
        }
        // Matchmaking music starts 2 seconds after the fade reaches silence.
        yield return new WaitForSeconds(2f);
        source2.Stop();
        source2.volume = maxMusicVolume;
        PlayMatchmakingMusic();
    }

}
