/*
 * Declares a Unity component whose class body is empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


public class AbilitySlider : MonoBehaviour
{
    
}
