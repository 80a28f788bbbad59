/*
 * Tracks which input device the player used most recently (keyboard, mouse, an Xbox-named
 * controller or any other controller) and offers edge-triggered menu button queries that read both
 * keyboard keys and InControl's active device. Every frame, Update looks for controller buttons or
 * stick motion, relevant key presses, and mouse motion or clicks. Each detection, like every
 * successful button query, goes through UpdateControlType. That method sets cursor visibility,
 * records the pointer position and raises OnControlTypeChanged only when the type actually
 * changes. All state is static, so the queries work from anywhere, but switching on plain motion
 * needs a running instance.
 */
using UnityEngine;
using InControl;

public class ControlSystem : MonoBehaviour
{
    /// <summary>
    /// When true, every button query below returns false; the device detection in Update still
    /// runs.
    /// </summary>
    public static bool IsControlBlocked = false;

    #region Settings

    /// <summary>
    /// The raw kind of input just seen; UpdateControlType turns Controller into Xbox or PS by
    /// joystick name.
    /// </summary>
    public enum RecentActionType
    {
        Keyboard,
        Mouse,
        Controller
    }

    /// <summary>
    /// None is the starting value and also the result when a controller action finds no non-empty
    /// joystick name.
    /// </summary>
    public enum ControlType
    {
        None,
        Keyboard,
        Mouse,
        ControllerXBOX,
        ControllerPS
    }

    #endregion Settings.

    #region Variables

    // Events System.
    public static event System.Action<ControlType> OnControlTypeChanged;

    // cached current most used input device
    private static ControlType currentControlType = ControlType.None;

    // used to detect minimal mouse motion
    private static Vector3 mousePosWhenChangeToController = Vector3.zero;

    /// <summary>
    /// Only the first instance to wake is stored and kept across scene loads; IsReady reports
    /// whether one exists.
    /// </summary>
    private static ControlSystem instance;

    #endregion Variables.



    #region Properties

    public static bool IsReady
    {
        get { return instance != null; }
    }

    public static ControlType CurrentControlType
    {
        get { return currentControlType; }
    }

    #endregion Properties.

    #region Methods

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Update()
    {
        // Any face button, or either stick pushed past 0.1 of its range, counts as controller
        // activity this frame.
        var anyControllerAction = false;
        // Detect controller action
        if (InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.AnyButton || InputManager.ActiveDevice.LeftStick.Value.magnitude > 0.1f ||
                InputManager.ActiveDevice.RightStick.Value.magnitude > 0.1f)
            {
                anyControllerAction = true;
            }
        }

        // A controller only takes over from mouse, keyboard or None, so joystick names aren't
        // rescanned every frame while a controller type is already current.
        if (currentControlType == ControlType.Mouse || currentControlType == ControlType.Keyboard ||
            currentControlType == ControlType.None)
        {
            if (anyControllerAction)
            {
                UpdateControlType(RecentActionType.Controller);
            }
        }

        // Keyboard wins only on a fresh key press with no controller activity this frame and
        // neither mouse button held, so a key pressed while holding a mouse button doesn't switch
        // away.
        if (currentControlType != ControlType.Keyboard && !anyControllerAction && IsAnyRelevantKeyboardKeyDown() &&
            !Input.GetMouseButton(0) && !Input.GetMouseButton(1))
        {
            UpdateControlType(RecentActionType.Keyboard);
        }

        // The pointer must move at least 10 pixels from where it was at the last non-mouse switch.
        // UpdateControlType records that position on each such switch, so a still mouse can't undo
        // a switch made earlier this frame. At start the recorded position is the origin, so a
        // pointer at (400, 300) switches to Mouse on the first frame.
        if (currentControlType != ControlType.Mouse)
        {
            if (Vector3.Distance(Input.mousePosition, mousePosWhenChangeToController) >= 10f)
            {
                UpdateControlType(RecentActionType.Mouse);
            }

            // A fresh left or right click switches to Mouse even if the pointer hasn't moved.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                UpdateControlType(RecentActionType.Mouse);
            }
        }
    }

    //! Will update current most used input device
    private static void UpdateControlType(RecentActionType recentActionType)
    {
        var newControlType = ControlType.None;
        if (recentActionType == RecentActionType.Controller)
        {
            // find controller type
            var devices = Input.GetJoystickNames();

            // Each non-empty name overwrites the result, so the last one decides: ["", "Xbox
            // Controller"] gives ControllerXBOX, while a name without "xbox" in any casing gives
            // ControllerPS.
            for (var i = 0; i < devices.Length; ++i)
            {
                string actualDevice = devices[i].Trim();

                if (actualDevice != string.Empty)
                {
                    if (actualDevice.ToLower().Contains("xbox")) // case of Xbox
                    {
                        newControlType = ControlType.ControllerXBOX;
                    }
                    else // else PS4
                    {
                        newControlType = ControlType.ControllerPS;
                    }
                }
            }
        }
        else if (recentActionType == RecentActionType.Keyboard)
        {
            newControlType = ControlType.Keyboard;
        }
        else if (recentActionType == RecentActionType.Mouse)
        {
            newControlType = ControlType.Mouse;
        }

        // Any non-mouse result, None included, hides the cursor and resets the baseline for
        // Update's 10-pixel motion check.
        if (newControlType != ControlType.Mouse)
        {
            mousePosWhenChangeToController = Input.mousePosition;
            Cursor.visible = false;
        }
        else
        {
            Cursor.visible = true;
        }

        // The event fires only on a real change, while cursor visibility above is reapplied on
        // every call.
        if (newControlType != currentControlType)
        {
            currentControlType = newControlType;

            Debug.Log("ControlType changed to " + currentControlType);

            if (OnControlTypeChanged != null)
            {
                OnControlTypeChanged(currentControlType);
            }
        }
    }

    #endregion Methods.

    #region Button Methods

    /// <summary>
    /// GetKeyDown and WasPressed are true only in the frame of the press, so each query reports a
    /// press once. Keyboard is checked first, so a key and a controller press in the same frame
    /// report Keyboard.
    /// </summary>
    public static bool YesButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.Action3.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Action2 is also the controller cancel button, so one press satisfies both NoButtonDown and
    /// MenuCancelButtonDown that frame.
    /// </summary>
    public static bool NoButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.Action2.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    public static bool MenuUpButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.DPadUp.WasPressed || InputManager.ActiveDevice.LeftStickUp.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    public static bool MenuDownButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.DPadDown.WasPressed || InputManager.ActiveDevice.LeftStickDown.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Y is shared with YesButtonDown and ContinueButtonDown, so one Y press answers true to all
    /// three in the same frame.
    /// </summary>
    public static bool MenuConfirmButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.KeypadEnter) ||
            Input.GetKeyDown(KeyCode.Return))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.Action1.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    public static bool MenuCancelButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.N) || Input.GetKeyDown(KeyCode.Backspace))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.Action2.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Accepts most keys used by the other queries, but on a controller only Action1.
    /// </summary>
    public static bool ContinueButtonDown()
    {
        if (IsControlBlocked)
        {
            return false;
        }

        if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.N) ||
            Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.DownArrow) ||
            Input.GetKeyDown(KeyCode.UpArrow))
        {
            UpdateControlType(RecentActionType.Keyboard);

            return true;
        }
        else if (InputManager.ActiveDevice.Action1.WasPressed)
        {
            UpdateControlType(RecentActionType.Controller);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Covers exactly the union of keys read by the queries above; a key added to a query must be
    /// added here too, or Update won't switch to Keyboard on it.
    /// </summary>
    public static bool IsAnyRelevantKeyboardKeyDown()
    {
        return Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.N) ||
                Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.DownArrow) ||
                Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.KeypadEnter) ||
                Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S);
    }

    #endregion
}
