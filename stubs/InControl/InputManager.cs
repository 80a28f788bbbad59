// Stand-in for InControl, the controller input library. No controller is attached here: every control
// is idle unless the host sets it for the next frame.
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        public bool WasPressed;
    }

    public class TwoAxisInputControl
    {
        public Vector2 Value;
    }

    public class InputDevice
    {
        public InputControl Action1 = new InputControl();
        public InputControl Action2 = new InputControl();
        public InputControl Action3 = new InputControl();
        public InputControl DPadUp = new InputControl();
        public InputControl DPadDown = new InputControl();
        public InputControl LeftStickUp = new InputControl();
        public InputControl LeftStickDown = new InputControl();
        public TwoAxisInputControl LeftStick = new TwoAxisInputControl();
        public TwoAxisInputControl RightStick = new TwoAxisInputControl();

        public bool AnyButton
        {
            get { return Action1.WasPressed || Action2.WasPressed || Action3.WasPressed || DPadUp.WasPressed || DPadDown.WasPressed; }
        }
    }

    public static class InputManager
    {
        /// <summary>
        /// Never null; the host replaces it with an idle device after each frame.
        /// </summary>
        public static InputDevice ActiveDevice = new InputDevice();
    }
}
