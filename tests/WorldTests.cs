/*
 * Checks joystick walking, dialogue blocking movement, the interact button, area exits and login
 * placement, the area move menu, wild grass searches, and the water and screen transition effects.
 * Every test starts a fresh Game, and most of them read the player's place through PlayerPosition.
 * Some tests use Game(login: false) so they can send LoginMMO themselves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static Vector3 PlayerPosition(Game game) => game.Get<Transform>("Player/Transform").position;

    [Fact]
    public void JoystickWalksEachDirectionTileByTileAndSnapsBackOnRelease()
    {
        var game = new Game();
        // A touch at (200,400) lies straight above the joystick centre (200,200), so the player
        // walks up while x stays 0, covering more than one 16-unit tile in 30 frames.
        game.Run("call MobileControl.OnPressJoystick", "touch 200 400", "frames 30");
        Assert.True(PlayerPosition(game).x == 0 && PlayerPosition(game).y > 16);
        game.Run("touch 400 200", "frames 30");
        // y must be exactly 32 after turning right, so the upward walk ends on a tile boundary
        // before the new direction takes over.
        Assert.True(PlayerPosition(game).x > 16 && PlayerPosition(game).y == 32);
        // The down and left walks last as long as the up and right ones, so the player is back on
        // the origin once the joystick is released.
        game.Run("touch 200 0", "frames 30", "touch 0 200", "frames 30");
        game.Run("call MobileControl.OnReleaseJoystick", "untouch", "frames 30");
        Assert.Equal(new Vector3(0, 0), PlayerPosition(game));
        // On release the joystick object returns to its centre at (200,200).
        Assert.Equal(new Vector3(200, 200), game.Get<GameObject>("Joystick/GameObject").transform.position);
    }

    [Fact]
    public void JoystickSectorsPickOneDirection()
    {
        var game = new Game();
        game.Run("call MobileControl.OnPressJoystick");
        // Just above the right axis is right, just below the up-left diagonal is left.
        foreach (var (touch, step) in new[] { ("260 201", new Vector3(16, 0)), ("100 199", new Vector3(-16, 0)), ("201 100", new Vector3(0, -16)) })
        {
            // Each touch sits just off an axis from the centre (200,200). (260,201) is one unit
            // above the right axis and gives a step of +16 x. (100,199) gives -16 x. (201,100)
            // gives -16 y.
            Vector3 start = PlayerPosition(game);
            // Releasing after 5 frames and waiting 20 lets exactly one tile step finish, and the
            // joystick is pressed again so the next case starts held.
            game.Run("touch " + touch, "frames 5", "call MobileControl.OnReleaseJoystick", "frames 20", "call MobileControl.OnPressJoystick");
            Assert.Equal(start + step, PlayerPosition(game));
        }
    }

    [Fact]
    public void OpenDialogueStopsWalkingUntilItCloses()
    {
        var game = new Game();
        // Entering the NPC trigger and pressing continue opens the dialogue, and the joystick
        // touch that follows must leave the player at zero.
        game.Run("server SpawnNPC {\"id\":1,\"x\":64,\"y\":64,\"defeated\":false}", "enter NPC(Clone)/NPCDialog",
            "call MobileControl.PressContinueButton", "call MobileControl.OnPressJoystick", "touch 200 400", "frames 30");
        Assert.Equal("NPC: Care for a battle?", game.Get<DialogueBox>().dialogueText.text);
        Assert.Equal(Vector3.zero, PlayerPosition(game));

        // Two more continues close the box, and the joystick that is still held then moves the
        // player.
        game.Run("call MobileControl.PressContinueButton", "call MobileControl.PressContinueButton", "frames 30");
        Assert.False(game.Get<GameObject>("Box/GameObject").activeSelf);
        Assert.NotEqual(Vector3.zero, PlayerPosition(game));
    }

    [Fact]
    public void InteractButtonSoundsOnlyWhileInteractable()
    {
        var game = new Game();
        // With the button deactivated, a press plays no sound.
        game.Run("call MobileControl.DeactivateInteractButton", "call MobileControl.PressInteractButton");
        Assert.False(game.Get<SoundManager>().interact.isPlaying);
        game.Run("call MobileControl.ActivateInteractButton", "call MobileControl.PressInteractButton");
        Assert.True(game.Get<SoundManager>().interact.isPlaying);
        Assert.True(game.Get<MobileControl>().IsInteractButtonDown());
    }

    [Fact]
    public void ExitsMovePlayerToTheEntranceOfTheAreaLeft()
    {
        var game = new Game(login: false);
        // Logs into area 2 with the cave exit disabled, so the test can see the town exit activate
        // it again.
        game.Run("server LoginMMO {\"area\":2,\"name\":\"Ash\"}", "set ExitCaveToForest/AreaTrigger.isActive false");
        // Leaving Forest for Town sets the entrance position, the area name, the music, the map
        // and the triggers all in one step.
        game.Run("enter ExitForestToTown/AreaTrigger");
        Assert.Equal(new Vector3(0, 400), PlayerPosition(game));
        Assert.Equal("Town", game.Get<AreaManager>().areaText.text);
        Assert.Equal("area1Music", game.Get<SoundManager>().music.clip.name);
        Assert.True(game.Get<AreaTrigger>("ExitCaveToForest/AreaTrigger").isActive);
        Assert.Equal("TileMap1", game.Get<PlayerController>().curMap.name);

        // MoveClient 3 puts the client in the cave first; the exit then places the player at the
        // forest entrance and saves x under the account key plus "_x".
        game.Run("call MetamaskService.MoveClient 3", "enter ExitCaveToForest/AreaTrigger");
        Assert.Equal(new Vector3(400, 800), PlayerPosition(game));
        Assert.Equal("Forest", game.Get<AreaManager>().areaText.text);
        Assert.Equal(400f, PlayerPrefs.GetFloat(Session.DefaultAccount + "_x"));

        // An inactive trigger leaves the player where it was.
        game.Run("set ExitForestToTown/AreaTrigger.isActive false", "enter ExitForestToTown/AreaTrigger");
        Assert.Equal(new Vector3(400, 800), PlayerPosition(game));
    }

    [Fact]
    public void LoadGamePrefersSavedCoordinates()
    {
        var game = new Game(login: false);
        // Saved coordinates set before login take priority over the area's default position.
        PlayerPrefs.SetFloat(Session.DefaultAccount + "_x", 48);
        PlayerPrefs.SetFloat(Session.DefaultAccount + "_y", 816);
        game.Run("server LoginMMO {\"area\":3,\"name\":\"Ash\"}", "frames 5");
        Assert.Equal(new Vector3(48, 816), PlayerPosition(game));
        Assert.Equal("Cave", game.Get<AreaManager>().areaText.text);
        Assert.True(game.Get<AudioSource>("EnterArea/AudioSource").isPlaying);

        var fresh = new Game(login: false);
        // After the second LoginMMO, the cave default (800,800) and area 3 music from the first
        // login are still in place.
        fresh.Run("server LoginMMO {\"area\":3,\"name\":\"Ash\"}", "server LoginMMO {\"area\":1,\"name\":\"Ash\"}");
        Assert.Equal(new Vector3(800, 800), PlayerPosition(fresh));
        Assert.Equal("area3Music", fresh.Get<SoundManager>().music.clip.name);
    }

    [Fact]
    public void MoveMenuHandsTheChosenAreaToThePage()
    {
        var game = new Game();
        string output = game.Run("set AreaDrop/Dropdown.value 2", "call MoveService.UpdateArea", "call MoveService.MoveTo",
            "set AreaDrop/Dropdown.value 3", "call MoveService.UpdateArea", "call MoveService.MoveTo");
        // The count compares whole trimmed output lines, and both MoveTo calls must print a line
        // for area 2.
        Assert.Equal(2, output.Split('\n').Count(l => l.Trim() == "page: MoveTrainer(" + Session.DefaultAccount + ", 2)"));
    }

    [Fact]
    public void GrassSearchesOnceTheCounterIsReached()
    {
        var game = new Game();
        // With the counter set to 3, two stays send no SearchArea request, and two more stays send
        // two.
        game.Run("set WildGrass.counter 3", "stay WildGrass", "stay WildGrass");
        Assert.DoesNotContain(Game.Requests(), r => r.StartsWith("SearchArea"));
        game.Run("stay WildGrass", "stay WildGrass");
        Assert.Equal(2, Game.Requests().Count(r => r.StartsWith("SearchArea")));
        // A new game's counter starts somewhere between 5 and 29.
        Assert.InRange(new Game().Get<WildGrass>().counter, 5, 29);
    }

    [Fact]
    public void WaterPlaysEachWaveInTurnAndTheScreenBlitsThroughTheTransition()
    {
        var game = new Game();
        var waves = game.Get<WaterFlow>().anims;
        // Only the first wave plays at start; the other two begin within 30 frames, and each has
        // played a second time 340 frames later.
        Assert.Equal(new[] { 1, 0, 0 }, waves.Select(w => w.plays));
        game.Run("frames 30");
        Assert.Equal(new[] { 1, 1, 1 }, waves.Select(w => w.plays));
        game.Run("frames 340");
        Assert.Equal(new[] { 2, 2, 2 }, waves.Select(w => w.plays));

        Assert.Equal("Transition", Engine.screen.blitMaterial.name);
        game.Run("call FadeScreen.BattleExitCut", "frames 30");
        // BattleExitCut brings _Cutoff to about half after 30 frames and to 0 after 70.
        Assert.InRange(game.Get<FadeScreen>().transitionMaterial.GetFloat("_Cutoff"), 0.4f, 0.6f);
        game.Run("frames 40");
        Assert.Equal(0f, game.Get<FadeScreen>().transitionMaterial.GetFloat("_Cutoff"));
    }
}
