/*
 * Tests networked battles driven by faked server messages. Battle logs in, sends a two-monster
 * team, starts a battle and sets up both sides, with the player's starting XP chosen by the
 * caller. Each test then feeds server messages and runs frames so animations and timers finish. It
 * checks the UI text, the backpack, the music and the requests sent back. The long test follows
 * one battle from setup through attack, defeat, swap, item, level up and catch, and back to the
 * world.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// The player's monster 1 starts at 40 of 40 HP, with abilities at indices 1, 2, 0 and 4 and
    /// curXP out of 100; the enemy, monster 10, has 30 of 30 HP and one ability.
    /// </summary>
    internal static Game Battle(int curXP = 90)
    {
        var game = new Game();
        game.Run("server GetTeam " + Game.Monsters((1, 11, 40, 40, 5), (7, 13, 25, 50, 7)),
            "server StartBattle {\"trainer\":\"Brock\"}",
            "server SetupBattle {\"mid\":1,\"level\":5,\"me\":true,\"umid\":11,\"abs\":[1,2,0,4],\"mons\":[11,13],\"hp\":40,\"maxHP\":40,\"curXP\":" + curXP + ",\"maxXP\":100}",
            "server SetupBattle {\"mid\":10,\"level\":6,\"me\":false,\"abs\":[0],\"hp\":30,\"maxHP\":30}");
        return game;
    }

    [Fact]
    public void BattleRunsFromSetupThroughSwapItemDefeatsAndCatchBackToTheWorld()
    {
        var game = Battle();
        var ui = game.Get<BattleUI>();
        // After both setups the battle camera replaces the main one, and the inventory records
        // that a battle is on.
        Assert.True(ui.battle.battleScreen.activeSelf && ui.battleCam.enabled && !ui.mainCam.enabled);
        Assert.Equal(("Ash", "Brock", "HP 30/30"), (ui.playerName.text, ui.enemyName.text, ui.eMonHP.text));
        Assert.True(game.Get<InventoryManager>().inBattle);
        Assert.Equal(new[] { "Ember", "Bubble", "Tackle", "Spark" }, ui.abilityTexts.Select(t => t.text));
        // Ability buttons stay disabled until the server hands over control with SetControl.
        Assert.False(ui.abilityButtons[0].interactable);

        // UseAbility takes the button index, 1, and sends the ability id at that position of abs
        // [1,2,0,4], which is 2.
        game.Run("server SetControl {\"me\":true}", "call BattleUI.UseAbility 1");
        Assert.Equal("UseAbility {\"ability\":2}", Game.Requests().Last());
        // The damage shows only after the 40-frame animation: 30 minus 12 gives 18, and an
        // effectiveness of 2.0 reads as super effective.
        game.Run("server DoAbility {\"ability\":2,\"me\":true,\"dmg\":12,\"effectiveness\":2.0}");
        Assert.Equal("Monster1 used Bubble!", ui.statusText.text);
        Assert.Equal("HP 30/30", ui.eMonHP.text);
        game.Run("frames 40");
        Assert.Equal(("HP 18/30", "12 damage. It's super effective!"), (ui.eMonHP.text, ui.statusText.text));

        // A 50-damage hit on the 40 HP monster stops at 0, not below. Because the match is not
        // over, the backpack opens with its back button locked, which forces a swap.
        game.Run("server DoAbility {\"ability\":0,\"me\":false,\"dmg\":50,\"effectiveness\":0.5}", "frames 40",
            "server DefeatMonster {\"meWon\":false,\"exp\":0,\"matchOver\":false}");
        Assert.Equal("HP 0/40", ui.pMonHP.text);
        Assert.True(ui.backpack.gameObject.activeSelf && !ui.backpack.backBtn.interactable);
        // Slot 0 holds the fainted active monster, so selecting it leaves confirm disabled;
        // confirming slot 1 sends ChangeMonster with UMID 13.
        game.Run("call BackpackManager.SelectMonster 0");
        Assert.False(ui.backpack.confirmBtn.interactable);
        game.Run("call BackpackManager.SelectMonster 1", "call BackpackManager.ConfirmMonster");
        Assert.Equal("ChangeMonster {\"umid\":13}", Game.Requests().Last());

        // Once the server confirms, curUmid follows the new monster, and after 100 frames the
        // client reports that it is ready.
        game.Run("server SetNewMonster {\"mid\":7,\"hp\":25,\"maxHP\":50,\"me\":true,\"level\":7,\"abs\":[3],\"umid\":13}");
        Assert.Equal(("You sent Monster7 into battle!", 13), (ui.statusText.text, ui.curUmid));
        Assert.False(ui.backpack.gameObject.activeSelf);
        game.Run("frames 100");
        Assert.Equal("SendReady {}", Game.Requests().Last());

        // Monster 7 drops from 25 to 13 HP, and the potion's effect of 20 raises it to 33 of 50,
        // both on the battle bar and in backpack slot 1; the heal clip plays.
        game.Run("server DoAbility {\"ability\":0,\"me\":false,\"dmg\":12,\"effectiveness\":1.0}", "frames 40",
            "server UseItem {\"item\":\"Potion\",\"me\":true,\"effect\":20,\"umid\":13,\"target\":\"Monster7\"}");
        Assert.Equal(("HP 33/50", 33), (ui.pMonHP.text, ui.backpack.slots[1].hp));
        Assert.Equal("heal", ui.battle.musicManager.mscSource.clip.name);

        // curXP 90 plus 30 is 120, past maxXP 100, so the monster levels up; after the bar
        // animates, the remaining XP is 20 and the next threshold is 150.
        game.Run("server DefeatMonster {\"meWon\":true,\"exp\":30,\"matchOver\":false}", "frames 20");
        Assert.Equal("Your monster gained one level!", ui.statusText.text);
        game.Run("frames 200");
        Assert.Equal(("Waiting for network...", 150f, 20f), (ui.statusText.text, ui.xpBar.maxXP, ui.xpBar.XP));

        // An enemy swap leaves the player's curUmid at 13 and adds a second entry to
        // enemyMonsters; the SetTimer text is shown as given.
        game.Run("server SetNewMonster {\"mid\":12,\"hp\":35,\"maxHP\":35,\"me\":false,\"level\":6,\"abs\":[0]}", "server SetTimer {\"time\":\"0:25\"}");
        Assert.Equal(("Enemy sent Monster12 into battle!", "HP 35/35", "0:25", 13), (ui.statusText.text, ui.eMonHP.text, ui.timerText.text, ui.curUmid));
        Assert.Equal(2, ui.battle.enemyMonsters.Count);
        // Unlike effect 0 in a later test, which breaks free, effect 1 keeps the monster caught
        // until GameOver with reason 4 reports it.
        game.Run("server TryCatchMonster {\"item\":\"Orb\",\"effect\":1}");
        Assert.Equal("You threw a Orb!", ui.statusText.text);
        game.Run("frames 100", "server GameOver {\"reason\":4}");
        Assert.Equal("You caught the wild monster!", ui.statusText.text);
        // After the closing delay the world view returns, and the client asks again for its team,
        // login and monsters, in that order; 60 more frames bring the fade cutoff back to 0.
        game.Run("frames 130");
        Assert.False(ui.battle.battleScreen.activeSelf || ui.battleCam.enabled || game.Get<InventoryManager>().inBattle);
        Assert.True(ui.mainCam.enabled && ui.playerPanel.activeSelf && ui.mobileControls.activeSelf);
        Assert.Equal(new[] { "GetTeam {}", "LoginMMO {}", "GetAllMonsters {}" }, Game.Requests().Skip(Game.Requests().Length - 3));
        Assert.Equal("lobbyMusic", ui.battle.musicManager.lobbyMusicSource.clip.name);
        game.Run("frames 60");
        Assert.Equal(0f, ui.fader.transitionMaterial.GetFloat("_Cutoff"));
    }

    [Fact]
    public void ShortSetupWaitsForBothSidesAndANewBattleStartsFresh()
    {
        var game = new Game();
        // A setup for the enemy alone does not open the screen; it opens only once the player's
        // side is set up too.
        game.Run("server StartBattle {\"trainer\":\"Wild\"}", "server SetupBattle {\"mid\":3,\"level\":4,\"me\":false}");
        var battle = game.Get<NetworkedBattle>();
        Assert.False(battle.battleScreen.activeSelf);
        game.Run("server SetupBattle {\"mid\":2,\"level\":4,\"me\":true,\"umid\":5}");
        Assert.True(battle.battleScreen.activeSelf);
        // A setup without abs shows the monster index's abilities 1, 2, 0 and 4 on the buttons.
        Assert.Equal(new[] { 1, 2, 0, 4 }.Select(i => battle.monsterIndex.monsterAbilities[i].abilityName), battle.battleUI.abilityTexts.Select(t => t.text));

        // Forfeiting sends ForfeitBattle, and the next StartBattle empties myMonsters, so a single
        // player setup is again not enough to open the screen.
        game.Run("call NetworkedBattle.ForfeitBattle", "server StartBattle {\"trainer\":\"Wild\"}", "frames 1");
        Assert.Contains("ForfeitBattle {}", Game.Requests());
        Assert.Empty(battle.myMonsters);
        game.Run("server SetupBattle {\"mid\":2,\"level\":4,\"me\":true,\"umid\":5}");
        Assert.False(battle.battleScreen.activeSelf);
    }

    /// <summary>
    /// Reasons 1 and 2 say why the opponent is gone, 3 gets the catch-all text, and each battle
    /// closes after 125 frames.
    /// </summary>
    [Theory]
    [InlineData(1, "Your opponent left.")]
    [InlineData(2, "Your opponent forfeited.")]
    [InlineData(3, "CHECK THE LOG AND FIND OUT WHAT THE REASON WAS!")]
    public void GameOverTellsTheReasonThenEnds(int reason, string text)
    {
        var game = Battle();
        game.Run("server GameOver {\"reason\":" + reason + "}");
        Assert.Equal(text, game.Get<BattleUI>().statusText.text);
        game.Run("frames 125");
        Assert.False(game.Get<NetworkedBattle>().battleScreen.activeSelf);
    }

    [Fact]
    public void MatchOverDefeatsEndTheBattleAndABrokenDeviceFrees()
    {
        // Starting at 10 XP keeps the later win below maxXP, so no level up happens.
        var game = Battle(curXP: 10);
        var ui = game.Get<BattleUI>();
        // Effect 0 breaks free after the throw animation and plays the destroyed sound as a
        // one-shot.
        game.Run("server TryCatchMonster {\"item\":\"Orb\",\"effect\":0}", "frames 100");
        Assert.Equal("Oh no! Monster10 broke free!", ui.statusText.text);
        Assert.Contains(ui.battle.musicManager.ballDestroyedSound, ui.battle.musicManager.mscSource.oneShots);

        // 10 plus 20 is 30, under 100, so the threshold stays 100; with matchOver set, the battle
        // ends instead of waiting for another monster.
        game.Run("server DefeatMonster {\"meWon\":true,\"exp\":20,\"matchOver\":true}", "frames 100");
        Assert.Equal((100f, 30f), (ui.xpBar.maxXP, ui.xpBar.XP));
        Assert.Equal("You won the battle!", ui.statusText.text);
        game.Run("frames 125");
        Assert.False(ui.battle.battleScreen.activeSelf);

        var lost = Battle();
        // A loss with matchOver does not open the backpack for a swap, unlike the earlier loss
        // without it.
        lost.Run("server DefeatMonster {\"meWon\":false,\"exp\":0,\"matchOver\":true}");
        Assert.Equal("You lost the battle!", lost.Get<BattleUI>().statusText.text);
        Assert.False(lost.Get<BattleUI>().backpack.gameObject.activeSelf);
        lost.Run("frames 125");
        Assert.False(lost.Get<NetworkedBattle>().battleScreen.activeSelf);
    }

    [Fact]
    public void BackpackLocksTheActiveAndFaintedMonsters()
    {
        var game = new Game();
        // The team has slot 0 active at 40 of 40, slot 1 fainted at 0 of 30 and slot 2 at 25 of
        // 50; the last three of the six slots stay hidden.
        game.Run("server GetTeam " + Game.Monsters((1, 11, 40, 40, 5), (4, 12, 0, 30, 3), (7, 13, 25, 50, 7)),
            "server StartBattle {\"trainer\":\"Brock\"}", "server SetupBattle {\"mid\":1,\"level\":5,\"me\":true,\"umid\":11}",
            "server SetupBattle {\"mid\":10,\"level\":6,\"me\":false}", "call Backpack/GameObject.SetActive true");
        var backpack = game.Get<BackpackManager>();
        // Opened by hand rather than after a defeat, the backpack keeps its back button usable.
        Assert.Equal(new[] { true, true, true, false, false, false }, backpack.slots.Select(s => s.gameObject.activeSelf));
        Assert.True(backpack.backBtn.interactable);
        // The fainted monster's sprite is tinted opaque black.
        Assert.Equal(new Color(0, 0, 0, 1), backpack.slots[1].sprite.color);
        // Neither the active nor the fainted monster can be confirmed; selecting slot 2 records
        // its UMID, 13, as curSelection.
        game.Run("call BackpackManager.SelectMonster 0", "call BackpackManager.SelectMonster 1");
        Assert.False(backpack.confirmBtn.interactable);
        game.Run("call BackpackManager.SelectMonster 2");
        Assert.Equal(("Monster7", "(25/50)", 13), (backpack.slots[2].nameText.text, backpack.slots[2].hpText.text, backpack.curSelection));
        Assert.True(backpack.confirmBtn.interactable);
    }

    [Fact]
    public void ItemIsUsedOnTheChosenTeamMonster()
    {
        var game = new Game();
        // The JSON is written out by hand so monster 7 can carry offchain and shiny; those flags
        // reach the request and select the shiny front sprite.
        game.Run("server GetTeam {\"monsters\":[{\"MID\":1,\"UMID\":11,\"curHP\":10,\"maxHP\":40,\"level\":5},{\"MID\":7,\"UMID\":13,\"curHP\":5,\"maxHP\":50,\"level\":7,\"offchain\":true,\"shiny\":true}]}",
            "call UseItemPanel.SetupBackpack", "call UseItemPanel.Open 1");
        var panel = game.Get<UseItemPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(("Heals 50 HP", "item1"), (panel.curItemEffect.text, panel.curItemSprite.sprite.name));
        // Confirm stays off until a team monster is picked.
        Assert.False(panel.confirmBtn.interactable);
        // Selecting index 1 sends the item number given to Open, that monster's UMID and its
        // offchain flag.
        game.Run("call UseItemPanel.SelectMonster 1", "call UseItemPanel.ConfirmMonster");
        Assert.Equal("UseItemInventory {\"item\":1,\"umid\":13,\"offchain\":true}", Game.Requests().Last());
        Assert.Equal(("Monster7", "shinyFront7"), (panel.slots[1].nameText.text, panel.slots[1].sprite.sprite.name));
    }
}
