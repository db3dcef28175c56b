/*
 * Tests the team editor and the view of another player's team. Editor loads five owned monsters
 * and a three-monster team, opens the builder and waits a frame; CardIn reads the UMID of the card
 * in a slot. The tests drag cards by calling begin-drag, drop and end-drag in that order, toggle
 * the lock and answer it as the server would. They also show, replace, challenge and close another
 * player's team.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TeamTests
{
    /// <summary>
    /// Five owned monsters, and a team of three of them given in slot order.
    /// </summary>
    static readonly string all = Game.Monsters((1, 11, 40, 40, 5), (4, 12, 30, 30, 3), (7, 13, 50, 25, 7), (25, 14, 20, 20, 2), (150, 15, 90, 90, 30));
    static readonly string team = Game.Monsters((1, 11, 40, 40, 5), (7, 13, 50, 25, 7), (150, 15, 90, 90, 30));

    /// <summary>
    /// Each slot's card is reached by path: the slot name, then Card.
    /// </summary>
    static int CardIn(Game game, string slot) => game.Get<TeamDragHandler>(slot + "/Card/TeamDragHandler").umid;

    static Game Editor()
    {
        var game = new Game();
        game.Run("server GetAllMonsters " + all, "server GetTeam " + team, "call TeamBuilder/GameObject.SetActive true", "frames 1");
        return game;
    }

    [Fact]
    public void EditorPlacesTheTeamDragsSwapsAndLocksWithTheServersAnswer()
    {
        var game = Editor();
        // The team fills slots 0 to 2 in the order sent, and tempMons keeps all five owned
        // monsters.
        Assert.Equal(new[] { 11, 13, 15 }, new[] { 0, 1, 2 }.Select(i => CardIn(game, "TeamSlot" + i)));
        Assert.Equal(5, game.Get<TeamManager>().tempMons.Count);
        // The card shows level 7 and the front sprite for MID 7.
        Assert.Equal(("7", "front7"), (game.Get<TeamDragHandler>("TeamSlot1/Card/TeamDragHandler").lvlText.text, game.Get<UnityEngine.UI.Image>("TeamSlot1/Card/Image").sprite.name));

        // Monster 12 onto the empty fourth slot, then the fourth slot's card onto the first slot.
        game.Run("call Available/1/Card/TeamDragHandler.OnBeginDrag 0,0", "call TeamSlot3/TeamSlot.OnDrop 0,0", "call TeamSlot3/Card/TeamDragHandler.OnEndDrag 0,0");
        Assert.Equal(12, CardIn(game, "TeamSlot3"));
        game.Run("call TeamSlot3/Card/TeamDragHandler.OnBeginDrag 0,0", "call TeamSlot0/TeamSlot.OnDrop 0,0", "call TeamSlot0/Card/TeamDragHandler.OnEndDrag 0,0");
        // Dropping onto an occupied slot swaps the cards: 12 moves to slot 0 and 11 takes its
        // place in slot 3.
        Assert.Equal(12, CardIn(game, "TeamSlot0"));
        Assert.Equal(11, CardIn(game, "TeamSlot3"));

        var manager = game.Get<TeamManager>();
        // The team starts locked, so the first toggle asks to unlock and disables the lock button
        // until the answer arrives.
        game.Run("call TeamManager.ChangeLock");
        Assert.Equal("UnlockTeam {}", Game.Requests().Last());
        Assert.False(manager.selectionLock.interactable);
        // A failed answer keeps the lock and re-enables the button; a successful one unlocks and
        // shows the unlocked sprite.
        game.Run("server UnlockTeam {\"success\":false}");
        Assert.True(manager.isLocked && manager.selectionLock.interactable);
        game.Run("call TeamManager.ChangeLock", "server UnlockTeam {\"success\":true}");
        Assert.False(manager.isLocked);
        Assert.Equal("unlocked", manager.selectionLock.image.sprite.name);

        game.Run("call TeamManager.ChangeLock");
        // Locking sends all six slots in order, with -1 for the empty ones: 12, 13, 15 and 11
        // after the swap. Back stays disabled while the request is pending.
        Assert.Equal("LockTeam {\"umids\":[12,13,15,11,-1,-1],\"positions\":[0,1,2,3,4,5]}", Game.Requests().Last());
        Assert.False(manager.backButton.interactable);
        // A failed lock leaves the team unlocked; only success locks it and shows the lock panel.
        game.Run("server LockTeam {\"success\":false}");
        Assert.False(manager.isLocked);
        game.Run("call TeamManager.ChangeLock", "server LockTeam {\"success\":true}");
        Assert.True(manager.isLocked && manager.lockPanel.activeSelf && manager.backButton.interactable);
    }

    [Fact]
    public void CardDroppedOutsideASlotGoesBack()
    {
        var game = Editor();
        var card = game.Get<TeamDragHandler>("TeamSlot0/Card/TeamDragHandler");
        Vector3 start = card.transform.position;
        // Dragging moves the card to the pointer position.
        game.Run("call TeamSlot0/Card/TeamDragHandler.OnBeginDrag 0,0", "call TeamSlot0/Card/TeamDragHandler.OnDrag 500,500");
        Assert.Equal(new Vector3(500, 500), card.transform.position);
        // Ending the drag outside any slot puts the card back where it started and clears the
        // static draggedItem.
        game.Run("call TeamSlot0/Card/TeamDragHandler.OnEndDrag 500,500");
        Assert.Equal(start, card.transform.position);
        Assert.Null(TeamDragHandler.draggedItem);
    }

    [Fact]
    public void BackAfterAChangeAbortsAndClosingAsksForTheTeamAgain()
    {
        var game = Editor();
        // Going back with no edits sends no abort, empties the available list and asks for the
        // team again.
        game.Run("call TeamManager.GoBack", "frames 1");
        Assert.DoesNotContain(Game.Requests(), r => r.StartsWith("AbortTeamEdit"));
        Assert.Empty(game.Get<Transform>("Available/Transform").Cast<Transform>());
        Assert.Equal("GetTeam {}", Game.Requests().Last());

        // In menu mode, going back after an unlock sends AbortTeamEdit; the team counts as locked
        // again and the tutorial panel shows.
        game.Run("server GetTeam " + team, "call TeamBuilder/GameObject.SetActive true", "frames 1", "call TeamManager.SetMenuMode true",
            "call TeamManager.ChangeLock", "server UnlockTeam {\"success\":true}", "call TeamManager.GoBack");
        Assert.Contains("AbortTeamEdit {}", Game.Requests());
        Assert.True(game.Get<TeamManager>().isLocked);
        Assert.True(game.Get<TeamManager>().tutorialPanel.activeSelf);
    }

    [Fact]
    public void AnotherPlayersTeamIsShownChallengedAndClosed()
    {
        var game = new Game();
        // Show takes a user id and a display name, and requests that player's team by uid.
        game.Run("call NetworkedPlayerTeam.Show 42 Misty", "frames 1");
        Assert.Equal("GetTeamOfPlayer {\"uid\":42}", Game.Requests().Last());
        Assert.Equal("Misty", game.Get<NetworkedPlayerTeam>().displayName.text);

        // Two monsters fill slots 0 and 1 in order.
        game.Run("server GetTeamOfPlayer " + Game.Monsters((120, 71, 60, 60, 20), (121, 72, 32, 64, 22)));
        var first = game.Get<TeamDragHandler>("OtherTeamSlots/Slot0/Card/TeamDragHandler");
        Assert.Equal(71, first.umid);
        Assert.Equal(72, game.Get<TeamDragHandler>("OtherTeamSlots/Slot1/Card/TeamDragHandler").umid);
        // The XP bar shows XP (200 of 100), not HP (60 of 60).
        Assert.Equal(600f, first.xpBar.bar.rectTransform.sizeDelta.x);
        // The health bar at 32 of 64 is 150 wide, so a full bar is 300; XP of 200 against 100
        // gives twice that, 600, with no cap.
        Assert.Equal(150f, game.Get<TeamDragHandler>("OtherTeamSlots/Slot1/Card/TeamDragHandler").healthBar.bar.rectTransform.sizeDelta.x);

        // A second team shown in the open view replaces the first.
        game.Run("call NetworkedPlayerTeam.Show 43 Brock", "server GetTeamOfPlayer " + Game.Monsters((3, 81, 40, 40, 5)));
        // The old cards are removed: slot 0 holds only the new card and slot 1 is empty.
        Assert.Equal((1, 81), (game.Get<Transform>("OtherTeamSlots/Slot0/Transform").childCount, game.Get<TeamDragHandler>("OtherTeamSlots/Slot0/Card/TeamDragHandler").umid));
        Assert.Equal(0, game.Get<Transform>("OtherTeamSlots/Slot1/Transform").childCount);

        // The challenge goes to the uid shown last, 43.
        game.Run("call NetworkedPlayerTeam.ChallengePlayer");
        Assert.Equal("ChallengePlayer {\"uid\":43}", Game.Requests().Last());
        // Closing the view clears the slots and asks for the player's own team again.
        game.Run("call OtherTeam/GameObject.SetActive false", "frames 1");
        Assert.Equal(0, game.Get<Transform>("OtherTeamSlots/Slot0/Transform").childCount);
        Assert.Equal("GetTeam {}", Game.Requests().Last());
    }
}
