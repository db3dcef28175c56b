/*
 * Turns on-screen touch controls into PlayerController input and button state. While the joystick
 * is held, Update moves the knob to the first touch, clamped to a circle around its rest position.
 * It then releases all four directions and presses the one chosen by the knob's angle. The
 * interact and continue buttons set flags that other code polls through IsInteractButtonDown and
 * IsContinueButtonDown, and pressing continue also advances the active dialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MobileControl : MonoBehaviour
{
    private bool isInteractButtonDown = false;
    private bool isContinueButtonDown = false;
    public Button InteractButton;

    private bool joystickClicked;
    public GameObject joystick;
    public GameObject up, right, down, left;

    /// <summary>
    /// These two are only compared with each other: directions are pressed only while joyMaxRadius
    /// exceeds joyMinRadius.
    /// </summary>
    public float joyMinRadius;
    public float joyMaxRadius;

    /// <summary>
    /// The knob's rest position, captured in Start. The clamp circle and the direction angle are
    /// both measured from it.
    /// </summary>
    private Vector2 joystickNullPosition;

    private PlayerController playerController;
    private DialogHandler dialogHandler;
    private SoundManager soundManager;

    void Awake()
    {
        soundManager = FindObjectOfType<SoundManager>();
        playerController = FindObjectOfType<PlayerController>();
        dialogHandler = FindObjectOfType<DialogHandler>();
    }

    void Start()
    {
        isInteractButtonDown = false;
        isContinueButtonDown = false;
        joystickNullPosition = joystick.transform.position;
    }

    void Update()
    {
        //Joystick movement control
        if (joystickClicked)
        {
            // Uses the first touch; GetTouch needs at least one active touch while joystickClicked
            // is set.
            Vector2 curTouchPos = Input.GetTouch(0).position;

            //determine if finger position is in defined circle from null position
            float upPositionY = up.transform.position.y + up.GetComponent<RectTransform>().sizeDelta.y / 2;
            float downPositionY = down.transform.position.y - down.GetComponent<RectTransform>().sizeDelta.y / 2;
            // The radius is half the span from the top edge of the up arrow to the bottom edge of
            // the down arrow. For example, up at y 300 and down at y 100, each 40 high, give (320
            // - 80) / 2 = 120.
            float moveRadius = (upPositionY - downPositionY) / 2;

            if (Vector2.Distance(joystickNullPosition, curTouchPos) > moveRadius)
            {
                Vector2 joystickDirection = curTouchPos - joystickNullPosition;
                // Shortens the offset to length moveRadius. A touch 200 units away with radius 120
                // is scaled by 0.6 and lands 120 units out in the same direction.
                joystickDirection *= moveRadius / Vector2.Distance(joystickNullPosition, curTouchPos);
                curTouchPos = joystickNullPosition + joystickDirection;
            }
            joystick.transform.position = curTouchPos;

            //multiple button press fix
            playerController.UpUp();
            playerController.RightUp();
            playerController.DownUp();
            playerController.LeftUp();

            //button press depending on direction
            float angle = Mathf.Atan2(joystick.transform.position.y - joystickNullPosition.y, joystick.transform.position.x - joystickNullPosition.x) * 180.0f / Mathf.PI;
            if (joyMaxRadius > joyMinRadius)
            {
                // Between -45 and 45 is right, 45 to 135 is up, -45 to -135 is down, and beyond
                // ±135 is left. Exactly 45 or 135 counts as up, exactly -45 or -135 as down, and 0
                // as right.
                if (angle > 0.0f)
                {
                    if (angle < 45.0f)
                    {
                        playerController.RightDown();
                    }
                    else if (angle > 135.0f)
                    {
                        playerController.LeftDown();
                    }
                    else
                    {
                        playerController.UpDown();
                    }
                }
                else
                {
                    if (angle < -135.0f)
                    {
                        playerController.LeftDown();
                    }
                    else if (angle > -45.0f)
                    {
                        playerController.RightDown();
                    }
                    else
                    {
                        playerController.DownDown();
                    }
                }
            }
        }
        //teleport to null position if not touched
        else
        {
            // When the joystick is not held, the knob snaps back to rest.
            joystick.transform.position = joystickNullPosition;
        }
    }

    public void OnPressJoystick()
    {
        joystickClicked = true;
    }

    public void OnReleaseJoystick()
    {
        joystickClicked = false;
        // Every direction is released here because Update stops releasing them once
        // joystickClicked is false.
        playerController.UpUp();
        playerController.RightUp();
        playerController.DownUp();
        playerController.LeftUp();
    }

    public void PressInteractButton()
    {
        isInteractButtonDown = true;
        // The flag is set even when the button is not interactable; only the sound depends on
        // that.
        if(InteractButton.interactable)
            soundManager.interact.Play();
    }

    public void ReleaseInteractButton()
    {
        isInteractButtonDown = false;
    }

    public bool IsInteractButtonDown()
    {
        return isInteractButtonDown;
    }

    public void PressContinueButton()
    {
        isContinueButtonDown = true;
        // The active dialog, if there is one, advances at the moment of the press.
        if (dialogHandler.activeDialog != null)
        {
            dialogHandler.activeDialog.next();
        }
    }

    public void ReleaseContinueButton()
    {
        isContinueButtonDown = false;
    }

    public bool IsContinueButtonDown()
    {
        return isContinueButtonDown;
    }

    public void ActivateInteractButton()
    {
        InteractButton.interactable = true;
    }

    public void DeactivateInteractButton()
    {
        InteractButton.interactable = false;
    }
}
