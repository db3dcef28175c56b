using UnityEngine;

/// <summary>
/// The camera QR scanner; the flags say whether it reads an address or a signature.
/// </summary>
public class QRCodeScan : MonoBehaviour
{
    public bool publicKey;
    public bool signature;
}
