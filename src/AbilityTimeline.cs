/*
 * Declares a Unity component whose class body is empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AbilityTimeline : MonoBehaviour
{
}
