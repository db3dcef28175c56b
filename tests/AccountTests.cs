/*
 * Tests for importing an account by address and signed message. Signed makes a fresh key and signs
 * the message the control expects. Import types the address, continues, types the signature and
 * verifies, then returns the printed output. The tests fill the save slots, check that bad
 * signatures and an empty address show errors, and check when the QR scanner spawns on and off
 * Android.
 */
using Nethereum.Signer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Each call generates a new random key, so every result is a distinct address whose signature
    /// fits only that address and that message.
    /// </summary>
    static (string address, string signature) Signed(string message)
    {
        var key = EthECKey.GenerateKey();
        return (key.GetPublicAddress(), new EthereumMessageSigner().EncodeUTF8AndSign(message, key));
    }

    /// <summary>
    /// All four commands run in one Run call, so the returned text holds the output of both steps;
    /// with an empty address the signature panel stays closed, as the second test shows.
    /// </summary>
    static string Import(Game game, string address, string signature) =>
        game.Run("set PublicKey/InputField.text " + address, "call MobileAccountControl.ContinueInputPublicKey",
            "set Signature/InputField.text " + signature, "call MobileAccountControl.VerifyOwnership");

    [Fact]
    public void SignedAccountsFillSlotTwoThenThreeThenRefuse()
    {
        var game = new Game();
        var save = game.Get<SaveGameManager>();
        // Imports fill slot two, then slot three, and both start as NO ACCOUNT.
        Assert.Equal("NO ACCOUNT", save.slot2.text);
        var first = Signed(game.Get<MobileAccountControl>().msgToVerifiy);
        Import(game, first.address, first.signature);
        Assert.Equal(first.address, save.slot2.text);
        Assert.Equal("NO ACCOUNT", save.slot3.text);
        // A successful import clears the address field, so the next import starts empty.
        Assert.Equal("", game.Get<InputField>("PublicKey/InputField").text);

        var second = Signed(game.Get<MobileAccountControl>().msgToVerifiy);
        // A lower-case address still verifies against a signature made for the mixed-case one, and
        // the slot keeps the text as typed.
        Import(game, second.address.ToLower(), second.signature);
        Assert.Equal(second.address.ToLower(), save.slot3.text);

        var third = Signed(game.Get<MobileAccountControl>().msgToVerifiy);
        // With slots two and three taken, the third import is refused, and the stored account2
        // value is still the first address.
        string output = Import(game, third.address, third.signature);
        Assert.Contains("error: All slots are in use", output);
        Assert.Equal(first.address, PlayerPrefs.GetString("account2"));
    }

    [Fact]
    public void WrongOrMalformedSignatureAndEmptyAddressShowErrors()
    {
        var game = new Game();
        var owner = Signed(game.Get<MobileAccountControl>().msgToVerifiy);
        var other = Signed(game.Get<MobileAccountControl>().msgToVerifiy);
        // A signature from another key and a malformed one both give the same mismatch error, and
        // no slot is filled.
        Assert.Contains("error: Signature did not match", Import(game, owner.address, other.signature));
        Assert.Contains("error: Signature did not match", Import(game, owner.address, "0x1234"));
        Assert.Equal("NO ACCOUNT", game.Get<SaveGameManager>().slot2.text);

        // The address is set to nothing, so validation fails before the signature panel opens, and
        // the error dialog shows instead.
        string output = game.Run("set PublicKey/InputField.text", "call MobileAccountControl.ContinueInputPublicKey");
        Assert.Contains("error: Please enter valid Ethereum/TRON address.", output);
        Assert.False(game.Get<GameObject>("SignaturePanel/GameObject").activeSelf);
        Assert.True(game.Get<DynErrorDialog>().errorPanel.activeSelf);
    }

    [Fact]
    public void ScannerOpensAtOnceOffAndroidAndAfterTheGrantOnAndroid()
    {
        var game = new Game();
        var parent = game.Get<MobileAccountControl>().QRCodeControlParent;
        // Off Android the signature scanner spawns at once as the first child under
        // QRCodeControlParent, flagged for signature and not for public key.
        game.Run("call MobileAccountControl.SpawnSigScanner");
        var scan = parent.GetChild(0).gameObject.GetComponent<QRCodeScan>();
        Assert.True(scan.signature && !scan.publicKey);

        // On Android with the permission refused, two frames pass and no scanner is added; the
        // no-permissions panel shows instead.
        game.Run("set Application.platform Android", "set AndroidPermissionsManager.Answer false", "call MobileAccountControl.SpawnCamera", "frames 2");
        Assert.Equal(1, parent.childCount);
        Assert.True(game.Get<MobileAccountControl>().ErrorNoPermissionsPanel.activeSelf);

        // Once the permission is granted the request is printed, but the scanner appears only a
        // frame later, and the error panel is hidden again.
        string output = game.Run("set AndroidPermissionsManager.Answer true", "call MobileAccountControl.SpawnCamera");
        Assert.Contains("device: asks for android.permission.CAMERA", output);
        Assert.Equal(1, parent.childCount);
        game.Run("frames 1");
        Assert.Equal(2, parent.childCount);
        Assert.True(parent.GetChild(1).gameObject.GetComponent<QRCodeScan>().publicKey);
        Assert.False(game.Get<MobileAccountControl>().ErrorNoPermissionsPanel.activeSelf);

        // With the permission already granted, the next spawn adds a child at once, with no extra
        // frame.
        game.Run("call MobileAccountControl.SpawnCamera");
        Assert.Equal(3, parent.childCount);
    }
}
