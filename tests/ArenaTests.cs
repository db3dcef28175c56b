/*
 * Tests the arena master's dialogue. Approach starts a game, optionally gives the player one
 * monster from the server, enters the arena guy's trigger and presses E. The tests step the
 * dialogue with Space and frames, set the guy's hasSigned and step4 flags to simulate the player's
 * choice, and check when the player can move again.
 */
using Xunit;

public class ArenaTests
{
    static Game Approach(bool withMonsters)
    {
        var game = new Game();
        // Without this reply the player owns no monsters, and the dialogue takes the hint branch.
        if (withMonsters) game.Run("server GetAllMonsters " + Game.Monsters((1, 11, 40, 40, 5)));
        game.Run("enter ArenaGuy", "key E");
        return game;
    }

    [Fact]
    public void DialogueStepsToTheSelectionAndEndsSigned()
    {
        var game = Approach(true);
        var box = game.Get<DialogueBox>();
        Assert.StartsWith("Arena Master: Want to try a real challenge?", box.dialogueText.text);
        Assert.False(game.Get<PlayerController>().canMove);
        Assert.False(game.Get<ArenaGuy>().infoCloud.enabled);

        // Each Space advances one line, and a frame runs before the new text is checked.
        game.Run("key Space", "frames 1");
        Assert.StartsWith("Arena Master: Select one of the players", box.dialogueText.text);
        game.Run("key Space", "frames 1");
        Assert.Equal("Arena Master: [Waiting for selection]", box.dialogueText.text);
        Assert.True(game.Get<ArenaManager>().arenaPanel.activeSelf);

        // step4 together with hasSigned ends on the battle line; closing it sets step1 to false
        // and frees the player.
        game.Run("set ArenaGuy.hasSigned true", "set ArenaGuy.step4 true", "frames 1");
        Assert.Equal("Arena Master: Let the battle begin!", box.dialogueText.text);
        Assert.Equal("Press SPACE to Start", box.continueText.text);
        game.Run("key Space");
        Assert.False(box.box.activeSelf);
        Assert.True(game.Get<PlayerController>().canMove);
        Assert.False(game.Get<ArenaGuy>().step1);

        game.Run("call ArenaManager.HideSelection");
        Assert.False(game.Get<ArenaManager>().arenaPanel.activeSelf);
    }

    [Fact]
    public void DeclinedSignatureStartsOverNextVisit()
    {
        var game = Approach(true);
        // step4 without hasSigned counts as a declined signature: the closing line differs and
        // step1 is true again, so the next visit starts from the beginning.
        game.Run("key Space", "key Space", "frames 1", "set ArenaGuy.step4 true", "frames 1");
        Assert.StartsWith("Arena Master: Just come back", game.Get<DialogueBox>().dialogueText.text);
        game.Run("key Space");
        Assert.True(game.Get<ArenaGuy>().step1);
        Assert.True(game.Get<PlayerController>().canMove);
    }

    [Fact]
    public void PlayerWithoutMonstersGetsOneHintThatSpaceCloses()
    {
        var game = Approach(false);
        Assert.StartsWith("Arena Master: Once you have at least one", game.Get<DialogueBox>().dialogueText.text);
        game.Run("key Space");
        Assert.False(game.Get<DialogueBox>().box.activeSelf);
        Assert.True(game.Get<PlayerController>().canMove);

        // Pressing E again while still inside does not reopen the box; leaving and re-entering the
        // trigger does.
        game.Run("key E");
        Assert.False(game.Get<DialogueBox>().box.activeSelf);
        game.Run("exit ArenaGuy", "enter ArenaGuy", "key E");
        Assert.True(game.Get<DialogueBox>().box.activeSelf);
    }
}
