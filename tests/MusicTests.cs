/*
 * Tests the music manager's XP sound, its fades between lobby, battle, matchmaking and world
 * music, and its volume setting, by calling its methods and running frames.
 */
using UnityEngine;
using Xunit;

public class MusicTests
{
    [Fact]
    public void XPPitchRisesUntilStoppedAndFadesSwitchTheSources()
    {
        var game = new Game();
        var music = game.Get<MusicManager>();
        game.Run("call MusicManager.StartXPSound", "frames 10");
        Assert.True(music.mscSource.loop && music.mscSource.isPlaying);
        // StopXPSound and FadeIntoBattle both reset the rising XP sound to pitch 1, with no loop
        // and nothing playing.
        Assert.InRange(music.mscSource.pitch, 1.045f, 1.06f);
        game.Run("call MusicManager.StopXPSound false", "frames 2");
        Assert.Equal((1f, false, false), (music.mscSource.pitch, music.mscSource.loop, music.mscSource.isPlaying));
        game.Run("call MusicManager.StartXPSound", "frames 10", "call MusicManager.FadeIntoBattle");
        Assert.Equal((1f, false, false), (music.mscSource.pitch, music.mscSource.loop, music.mscSource.isPlaying));

        // Twenty frames into the fade the transition clip plays; by forty the battle music has
        // started at the 0.08 level.
        game.Run("call MusicManager.FadeIntoBattle", "frames 20");
        Assert.True(music.transitionSource.isPlaying && !music.battleMusicSource.isPlaying);
        game.Run("frames 20");
        Assert.True(music.battleMusicSource.isPlaying);
        Assert.Equal(0.08f, music.battleMusicSource.volume);

        // A win stops the battle music and plays battleWonSound as a one-shot on that source.
        game.Run("call MusicManager.PlayBattleWin");
        Assert.False(music.battleMusicSource.isPlaying);
        Assert.Contains(music.battleWonSound, music.battleMusicSource.oneShots);

        // Fading to matchmaking right after the lobby fade lowers the lobby source, then swaps its
        // clip and brings it back to 0.08.
        game.Run("call MusicManager.FadeIntoLobby", "call MusicManager.FadeIntoMatchmaking", "frames 5");
        Assert.True(music.lobbyMusicSource.volume < 0.08f);
        game.Run("frames 130");
        Assert.Equal(("matchmakingMusic", 0.08f), (music.lobbyMusicSource.clip.name, music.lobbyMusicSource.volume));

        // mscSource is muted first, so the 0.08 afterwards shows that fading out the lobby
        // restores it.
        music.mscSource.volume = 0;
        game.Run("call MusicManager.FadeOutLobby", "frames 1000");
        Assert.Equal((0f, false, 0.08f), (music.lobbyMusicSource.volume, music.lobbyMusicSource.isPlaying, music.mscSource.volume));

        // changeVolume sets UI to 0.05, while the music sources stay at 0.08.
        game.Run("call MusicManager.FadeIntoMMO", "frames 1", "call MusicManager.changeVolume");
        Assert.Equal(("mmoMusic", 0.08f, 0.05f), (music.lobbyMusicSource.clip.name, music.lobbyMusicSource.volume, music.UI.volume));
        Assert.Equal(0.08f, music.battleMusicSource.volume);
    }
}
