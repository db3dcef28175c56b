// Stand-in for the Android runtime permissions plug-in (AndroidPermissionsManager and its
// callback). The person holding the phone is a setting: Answer says whether a request is granted.
// The answer arrives on a later frame, as the device's dialog does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidPermissionCallback
{
    internal readonly Action<string> granted, denied;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        granted = onGrantedCallback;
        denied = onDeniedCallback;
    }
}

public static class AndroidPermissionsManager
{
    /// <summary>Whether the device's user grants the next requests.</summary>
    public static bool Answer;
    public static readonly HashSet<string> Granted = new HashSet<string>();

    public static bool IsPermissionGranted(string permissionName) => Granted.Contains(permissionName);

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        Debug.Log("device: asks for " + string.Join(", ", permissionNames));
        Engine.Post(() =>
        {
            foreach (var p in permissionNames)
            {
                if (Answer) { Granted.Add(p); callback.granted(p); }
                else callback.denied(p);
            }
        });
    }
}
