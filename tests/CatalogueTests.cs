/*
 * Tests the monster dex, the detail view and the decoding of contract outputs. The dex test feeds
 * owned monsters, lays out and unlocks the 151 slots and selects some of them. The detail test
 * drives the scroll and the view from stored stats and from saved level and XP. The decoding test
 * ABI-encodes sample values and decodes them into TrainerDataDTO, MonsterDataDTO and Leaderboard.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Nethereum.ABI;
using Nethereum.ABI.FunctionEncoding;
using Nethereum.Hex.HexConvertors.Extensions;
using Xunit;
using Color = UnityEngine.Color;

public class CatalogueTests
{
    [Fact]
    public void DexLaysOut151DarkSlotsAndLightsOwnedAndDefaultOnes()
    {
        var game = new Game();
        game.Run("server GetAllMonsters " + Game.Monsters((1, 11, 40, 40, 5), (4, 12, 30, 30, 3), (151, 13, 50, 25, 7)));
        var dex = game.Get<MonsterDex>();
        Assert.Equal(151, dex.slots.Count);
        // Slot 7 sits two 224 steps right of x -448 and one step down from y 3246, which fits five
        // slots per row.
        Assert.Equal(new UnityEngine.Vector3(-448 + 224 * 2, 3246 - 224), dex.slots[7].transform.localPosition);
        Assert.Equal("151", dex.slots[150].number.text);
        // Every slot starts in the disabled colour before UnlockOwned runs; colours are compared
        // through ToString.
        Assert.All(dex.slots, s => Assert.Equal(dex.disabledC.ToString(), s.image.color.ToString()));
        Assert.Equal("unknown", dex.curName.text);

        game.Run("call MonsterDex.UnlockOwned");
        var lit = Enumerable.Range(0, 151).Where(i => dex.slots[i].owned).ToArray();
        // The lit slots are the owned MIDs 1, 4 and 151 at index MID minus one, plus the block
        // from 26 through 147, which is lit without being owned.
        Assert.Equal(new[] { 0, 3 }.Concat(Enumerable.Range(26, 122)).Concat(new[] { 150 }), lit);

        game.Run("call DexGrid/3/MonsterDexSlot.SelectSlot");
        // An owned slot shows its name, description and types. An unlit one shows unknown, the
        // capture hint and the disabled colour, and the earlier selection marker goes off.
        Assert.Equal(("Monster4", "Description of monster 4", "Grass"), (dex.curName.text, dex.curDesc.text, dex.curTypes.text));
        Assert.True(dex.slots[3].selectedSpr.enabled);
        game.Run("call DexGrid/1/MonsterDexSlot.SelectSlot");
        Assert.Equal(("unknown", "Capture this monster to get more information about it!"), (dex.curName.text, dex.curDesc.text));
        Assert.False(dex.slots[3].selectedSpr.enabled);
        Assert.Equal(dex.disabledC.ToString(), dex.curSpr.color.ToString());
    }

    [Fact]
    public void DetailsFollowTheSavedLevelAndXP()
    {
        var game = new Game();
        // With nothing saved, the view shows level 1, where these stats give hp 11, attack 5 and
        // 0% XP.
        game.Run("set MonsterScroll.data {\"MID\":4,\"UID\":77,\"Stats\":[20,30,40,50,60,70,0,0]}", "call MonsterScroll.UpdateScroll");
        var view = game.Get<MonsterDetailView>();
        Assert.Equal(("LV: 1", "11", "5", "0%"), (view.levelText.text, view.hp.text, view.attack.text, view.xpText.text));

        // Saved values are keyed by UID, here 77; after SetValues and Enter the same stats give hp
        // 80, attack 45 and speed 85 at level 50.
        UnityEngine.PlayerPrefs.SetInt("monster77_level", 50);
        UnityEngine.PlayerPrefs.SetInt("monster77_xp", 100);
        game.Run("call MonsterScroll.SetValues", "call MonsterDetailView.Enter");
        // 100 saved XP reads as half, both as 50% and as a fillAmount of 0.5.
        Assert.Equal(("LV: 50", "80", "45", "85", "50%", 0.5f), (view.levelText.text, view.hp.text, view.attack.text, view.speed.text, view.xpText.text, view.xpBar.fillAmount));
        // The hp bar's width equals the hp value, 80.
        Assert.Equal(80f, view.hpBar.rectTransform.sizeDelta.x);
        Assert.Equal("front4", view.image.sprite.name);
        Assert.True(view.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ContractOutputsDecodeIntoTheDTOs()
    {
        // Each case encodes the output tuple in field order, adds the 0x prefix and decodes it
        // back into the DTO.
        var abi = new ABIEncode();
        var decoder = new FunctionCallDecoder();
        string owner = "0x2c7536e3605d9c16a7a3d7b1898e529396a65c23";

        // The birth time comes back as a BigInteger, and the owner is compared in lower case so
        // the letter case of the decoded address does not matter.
        var trainer = decoder.DecodeFunctionOutput<TrainerDataDTO>(abi.GetABIEncoded(
            new ABIValue("int64", 1700000000), new ABIValue("string", "Gary"), new ABIValue("int16", 2), new ABIValue("address", owner)).ToHex(true));
        Assert.Equal((new BigInteger(1700000000), "Gary", 2, owner), (trainer.BirthTime, trainer.Username, trainer.CurrArea, trainer.Owner.ToLower()));

        // A fixed int8[8] array with a negative entry round-trips unchanged.
        var stats = new List<int> { 20, 30, 40, 50, 60, 70, 0, -1 };
        var monster = decoder.DecodeFunctionOutput<MonsterDataDTO>(abi.GetABIEncoded(new ABIValue("int64", 5), new ABIValue("int16", 1),
            new ABIValue("int8[8]", stats), new ABIValue("int16", 4), new ABIValue("bool", true), new ABIValue("int16", 77)).ToHex(true));
        Assert.Equal(stats, monster.Stats);
        Assert.Equal((1, 4, true, 77), (monster.Generation, monster.MID, monster.Tradeable, monster.UID));

        var players = new List<string> { owner, "0x00000000000000000000000000000000000000aa" };
        // A dynamic address array decodes in its original order.
        var board = decoder.DecodeFunctionOutput<Leaderboard>(abi.GetABIEncoded(new ABIValue("address[]", players)).ToHex(true));
        Assert.Equal(players, board.Players.Select(p => p.ToLower()));
    }
}
