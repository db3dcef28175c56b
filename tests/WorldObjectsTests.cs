/*
 * Checks that server messages spawn, move and mark NPCs, items and a boss, and that clicking them
 * sends a request only while it still applies. Also checks that other trainers are placed on their
 * area's markers. Each test builds a fresh Game and drives it with scripted commands through Run.
 * Outgoing server requests are read back through Game.Requests(), and scene objects through
 * Engine.AllObjects or a path given to game.Get.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldObjectsTests
{
    [Fact]
    public void ServerSpawnsWalksAndDefeatsNPCsAndClicksAskForBattleHealOrCollect()
    {
        var game = new Game();
        game.Run("server SpawnNPC {\"id\":1,\"x\":64,\"y\":64,\"sprite\":3,\"defeated\":false}",
            "server SpawnNPC {\"id\":2,\"x\":128,\"y\":64,\"sprite\":5,\"defeated\":true}",
            "server SpawnItem {\"id\":9,\"x\":32,\"y\":32,\"collectible\":true}", "frames 30");
        var npcs = Engine.AllObjects().Select(g => g.GetComponent<NetworkedNPC>()).Where(n => n != null).ToList();
        Assert.Equal(new[] { 1, 2 }, npcs.Select(n => n.ID));
        // After 30 frames the second NPC sits exactly on its spawn coordinates, and its sprite
        // index 5 becomes the name "characters/5".
        Assert.Equal(new Vector3(128, 64), npcs[1].transform.position);
        Assert.Equal("characters/5", npcs[1].GetComponentInChildren<tk2dSprite>().spriteName);
        Assert.Equal(1f, npcs[0].GetComponentInChildren<tk2dSprite>().color.a);
        Assert.True(npcs[0].defeatedSymbol.activeSelf);
        Assert.False(npcs[1].defeatedSymbol.activeSelf);

        game.Run("server NPCPosition {\"id\":1,\"x\":32,\"y\":64}", "frames 10");
        var animator = npcs[0].GetComponentInChildren<tk2dSpriteAnimator>();
        // Moving from x 64 to x 32 goes left, so the side walk plays with x scale -1; the check
        // runs after 10 frames, while the walk is still under way.
        Assert.Equal(("Walk_side", -1f), (animator.clipName, npcs[0].GetComponentInChildren<tk2dSprite>().scale.x));
        // The first 60 frames let the leftward walk finish before the new target raises y from 64
        // to 100, which picks the back-facing clip.
        game.Run("frames 60", "server NPCPosition {\"id\":1,\"x\":32,\"y\":100}", "frames 10");
        Assert.Equal("Walk_back", animator.clipName);
        game.Run("frames 80");
        // 80 more frames are enough to reach the target, and the animator stops once there.
        Assert.Equal(new Vector3(32, 100), npcs[0].transform.position);
        Assert.False(animator.isPlaying);

        game.Run("call NPC(Clone)/NetworkedNPC.interact", "call NPC(Clone)/NetworkedNPC.heal");
        // Skip keeps only the last two requests: the battle request carries the NPC id and the
        // heal request has an empty body.
        Assert.Equal(new[] { "RequestNPCBattle {\"id\":1}", "RequestHeal {}" }, Game.Requests().Skip(Game.Requests().Length - 2));
        game.Run("server NPCDefeated {\"id\":1,\"defeated\":true}", "call NPC(Clone)/NetworkedNPC.interact");
        // Once the NPC is defeated, interact adds no battle request, so the heal request is still
        // the last one sent.
        Assert.Equal("RequestHeal {}", Game.Requests().Last());
        game.Run("enter NPC(Clone)/NPCDialog", "call MobileControl.PressContinueButton");
        Assert.Equal("NPC: You already beat me.", game.Get<DialogueBox>().dialogueText.text);

        // Collecting twice must send CollectItem only once, and the item's sprite object is
        // hidden.
        game.Run("call Item(Clone)/NetworkedItem.Collect", "call Item(Clone)/NetworkedItem.Collect");
        Assert.Single(Game.Requests(), r => r == "CollectItem {\"id\":9}");
        Assert.False(game.Get<GameObject>("Item(Clone)/Sprite/GameObject").activeSelf);
    }

    [Fact]
    public void BossIsAskedForUntilDefeated()
    {
        var game = new Game();
        // Going from y 300 to y 280 moves downward, which selects the front-facing walk within 5
        // frames.
        game.Run("server SpawnBoss {\"id\":7,\"x\":300,\"y\":300,\"defeated\":false}", "server BossPosition {\"id\":7,\"x\":300,\"y\":280}", "frames 5");
        Assert.Equal("Walk_front", game.Get<tk2dSpriteAnimator>("Boss(Clone)/Sprite/tk2dSpriteAnimator").clipName);
        game.Run("call Boss(Clone)/NetworkedBoss.interact", "server BossDefeated {\"id\":7,\"defeated\":true}", "call Boss(Clone)/NetworkedBoss.interact");
        // Only the interact before BossDefeated sends a request; the one after it adds nothing.
        Assert.Single(Game.Requests(), r => r == "RequestBossBattle {\"id\":7}");
    }

    [Fact]
    public void TrainersTakeTheirAreasNextPositionSkippingTheOwnAccount()
    {
        var game = new Game();
        // Builds an AddOtherTrainer call whose JSON uses the given account as both Username and
        // Owner.
        string Trainer(string owner, int area) => "call TrainerManager.AddOtherTrainer {\"BirthTime\":1,\"Username\":\"" + owner + "\",\"CurrArea\":" + area + ",\"Owner\":\"" + owner + "\"}";
        // The last trainer is the session's own account in upper case, and it never enters
        // otherTrainers, so the owner match ignores case.
        string output = game.Run(Trainer("0xa1", 1), Trainer("0xa2", 1), Trainer("0xb1", 2), Trainer("0xc1", 3), Trainer(Session.DefaultAccount.ToUpper(), 1));
        var trainers = game.Get<TrainerManager>();
        Assert.Equal(new[] { "0xa1", "0xa2", "0xb1", "0xc1" }, trainers.otherTrainers.Select(t => t.GetComponent<OtherTrainer>().data.Owner));
        // Area 1 hands out markers in order, (50,50) then (82,50), area 2 starts at (50,850), and
        // the area 3 trainer keeps the zero position.
        Assert.Equal(new[] { new Vector3(50, 50), new Vector3(82, 50), new Vector3(50, 850), Vector3.zero }, trainers.otherTrainers.Select(t => t.transform.position));
        Assert.Contains("0xa1 added", output);
        Assert.False(trainers.trainerPositionsArea1[0].activeSelf);

        // Re-adding 0xa2 in the same area leaves the list unchanged, while 0xa1 arriving with area
        // 2 drops out of the list after one frame.
        game.Run(Trainer("0xa2", 1), Trainer("0xa1", 2), "frames 1");
        Assert.Equal(new[] { "0xa2", "0xb1", "0xc1" }, trainers.otherTrainers.Select(t => t.GetComponent<OtherTrainer>().data.Owner));
        // After the last marker the first one, freed by 0xa1, is handed out again.
        game.Run(Trainer("0xa3", 1));
        Assert.Equal(new Vector3(50, 50), trainers.otherTrainers.Last().transform.position);
    }
}
