/*
 * Links a wallet address to a save slot by having the player enter or scan the address, then enter
 * or scan a signature of msgToVerifiy, and checking that the signature recovers to that address.
 * SpawnCamera and SpawnSigScanner first get camera access on Android, then spawn a QR scanner set
 * up for the address or the signature. The pKey and signatureScan flags they set tell
 * CheckIOSPermissions which scanner to spawn. ContinueInputPublicKey stores the address, and
 * VerifyOwnership must run after it: it compares the recovered address with providedAddress before
 * saving into the first free slot of 2 and 3.
 */
using System;
using System.Numerics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Nethereum.ABI;
using Nethereum.RPC.Eth.DTOs;
using Nethereum.Signer;
using Nethereum.Util;
using Newtonsoft.Json;

using Nethereum.Contracts;
// System.Numerics also holds a Vector3 and a Quaternion; these are the engine's.
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

public class MobileAccountControl : MonoBehaviour
{
    /// <summary>
    /// VerifyOwnership recovers the signer from a signature over exactly this text, so changing it
    /// makes signatures made for the old text fail.
    /// </summary>
    public string msgToVerifiy = "ChainMonsters";

    private const string CAMERA_PERMISSION = "android.permission.CAMERA";

    public GameObject QRCodeControl;
    public Transform QRCodeControlParent;
    public GameObject ErrorNoPermissionsPanel;

    public GameObject InputPanel;
    private GameObject Scanner;

    private MetamaskService MetamaskService;

    private SaveGameManager saveManager;

    public InputField InputPublicKey;
    /// <summary>
    /// Set by ContinueInputPublicKey and read by VerifyOwnership, which saves it together with the
    /// signature when the two match.
    /// </summary>
    public string providedAddress;
    public InputField InputSignature;
    /// <summary>
    /// Records which scanner the last Spawn call asked for, so CheckIOSPermissions can spawn the
    /// same kind.
    /// </summary>
    private bool pKey;
    private bool signatureScan;

    private void Awake()
    {
        MetamaskService = FindObjectOfType<MetamaskService>();
        saveManager = FindObjectOfType<SaveGameManager>();
    }

    private void Start()
    {
        
    }

    private void Update()
    {
      
    }

    public void SpawnCamera()
    {
        pKey = true;
        signatureScan = false;
        // Without permission a request is sent. If the check below still finds none, the error
        // panel is shown, and a later grant runs the callback that spawns the scanner and hides
        // that panel. A denial does nothing further.
        if (!CheckAndroidPermissions())
        {
            AndroidPermissionsManager.RequestPermission(
                new string[] { CAMERA_PERMISSION },
                new AndroidPermissionCallback(

                    (grantedPermission) =>
                    {
                        this._SpawnCamera("public key");
                        ErrorNoPermissionsPanel.SetActive(false);
                    },
                    (deniedPermission) =>
                    {
                       
                    }
                    )
                );
        }

        if (CheckAndroidPermissions())
        {
            this._SpawnCamera("public key");
        }
        else
        {
            ShowErrorNoPermissionsPanel();
        }
    }

    public void SpawnSigScanner()
    {
        pKey = false;
        signatureScan = true;

        if (!CheckAndroidPermissions())
        {
            AndroidPermissionsManager.RequestPermission(
                new string[] { CAMERA_PERMISSION },
                new AndroidPermissionCallback(

                    (grantedPermission) =>
                    {
                        this._SpawnCamera("signature");
                        ErrorNoPermissionsPanel.SetActive(false);
                    },
                    (deniedPermission) =>
                    {
                       
                    }
                    )
                );
        }

        if (CheckAndroidPermissions())
        {
            this._SpawnCamera("signature");
        }
        else
        {
            ShowErrorNoPermissionsPanel();
        }
    }

    private void _SpawnCamera(string usecase)
    {
        Scanner = Instantiate(QRCodeControl, Vector3.zero, Quaternion.identity);
        // Passing false for worldPositionStays keeps the scanner at the parent's local origin
        // rather than at its world position.
        Scanner.transform.SetParent(QRCodeControlParent, false);

        // Any other usecase string leaves the QRCodeScan flags as the prefab has them.
        if (usecase == "public key")
        {
            Scanner.GetComponent<QRCodeScan>().publicKey = true;
        }
        else if (usecase == "signature")
        {
            Scanner.GetComponent<QRCodeScan>().publicKey = false;
            Scanner.GetComponent<QRCodeScan>().signature = true;
        }
    }

    private void ShowErrorNoPermissionsPanel()
    {
        ErrorNoPermissionsPanel.SetActive(true);
    }

    public void ContinueInputPublicKey()
    {
        string input = InputPublicKey.text;

        // A non-empty input is stored without any format check. Empty input hides the signature
        // input's parent and shows an error.
        if (input != null && !input.Equals(""))
        {
            providedAddress = input;

        }
        else
        {
            InputSignature.transform.parent.gameObject.SetActive(false);
            FindObjectOfType<DynErrorDialog>().ShowErrorPanel("Please enter valid Ethereum/TRON address.");
        }
    }

    public void VerifyOwnership()
    {
        string signedHash = InputSignature.text;

        string hashFromSig;
        try
        {
            // Nethereum wraps the UTF-8 message in the Ethereum signed-message prefix, hashes it
            // and recovers the signer's address from the signature.
            hashFromSig = new EthereumMessageSigner().EncodeUTF8AndEcRecover(msgToVerifiy, signedHash);
        }
        catch (Exception)
        {
            // A malformed signature throws, and a failed recovery can yield null. Both become "",
            // which is never taken as a match, so they fall through to the mismatch error.
            hashFromSig = "";
        }
        if (hashFromSig == null)
        {
            hashFromSig = "";
        }

        // The comparison ignores case, so the mixed-case checksummed form and the lowercase form
        // of one address match.
        if (hashFromSig != "" && providedAddress.ToLower() == (hashFromSig.ToLower()))
        {
            Debug.Log("account successfully verified!");
            // The slot is chosen by its displayed text: slot 2 if it reads NO ACCOUNT, otherwise
            // slot 3. LoadAccounts then refreshes what the slots show.
            if(saveManager.slot2.text == "NO ACCOUNT")
            {
                saveManager.SaveAccount(2,providedAddress,signedHash);
                saveManager.LoadAccounts();
                InputPublicKey.text = "";
            }
            else if(saveManager.slot3.text == "NO ACCOUNT")
            {
                saveManager.SaveAccount(3, providedAddress, signedHash);
                saveManager.LoadAccounts();
                InputPublicKey.text = "";
            }
            else
            {
                FindObjectOfType<DynErrorDialog>().ShowErrorPanel("All slots are in use; please delete one to save a new one.");
            }
        }
        else
        {
            FindObjectOfType<DynErrorDialog>().ShowErrorPanel("Signature did not match imported account. Please try again!");
        }
    }

    private bool CheckAndroidPermissions()
    {

        // Off Android no runtime camera permission is checked, so every other platform counts as
        // granted.
        if (Application.platform != RuntimePlatform.Android)
        {
            return true;
        }

        return AndroidPermissionsManager.IsPermissionGranted(CAMERA_PERMISSION);
    }


    private void CheckIOSPermissions(string permissionWasGranted)
    {
        Debug.Log("Callback.permissionWasGranted = " + permissionWasGranted);
        // Only the exact string "true" spawns a scanner; any other value shows the error panel.
        if (permissionWasGranted == "true")
        {
            if (pKey)
                this._SpawnCamera("public key");
            else if (signatureScan)
                this._SpawnCamera("signature");
        }
        else
        {
            ShowErrorNoPermissionsPanel();
        }
    }
}
