/*
 * Drives the game through the Play and Host helpers and checks ControlSystem from the outside. The
 * first test checks which control type is reported after each keyboard, mouse or controller input.
 * The second checks the main menu's selectedIndex and visibility as DPad and Action buttons work
 * it. The third checks that IsControlBlocked silences every button query until it is cleared.
 * Controller input is faked by naming the joysticks through Host and setting fields on
 * InputManager.ActiveDevice, then letting one frame or a few tenths of a second pass so the game
 * can read them.
 */
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// The control type follows the device in use, buttons answer from keyboard and controller.
/// </summary>
public class ControlTests
{
    /// <summary>
    /// Read anew on every access, so each assertion sees the menu as it is at that moment rather
    /// than a copy taken earlier.
    /// </summary>
    static MenuController Main
    {
        get { return Play.Get<MenuController>(Play.StartWindow, "mainMenu"); }
    }

    [Fact]
    public void ControlTypeFollowsTheLastDeviceUsed()
    {
        Play.Title();
        Play.Key(KeyCode.W);
        Assert.Equal(ControlSystem.ControlType.Keyboard, ControlSystem.CurrentControlType);

        // The joystick name must be set before the stick moves, because the test expects that name
        // to decide between the Xbox and PS control types.
        Host.SetJoystickNames("Xbox Wireless Controller");
        InputManager.ActiveDevice.LeftStick.Value = new Vector2(0f, 0.5f);
        Play.Seconds(Play.Frame);
        Assert.Equal(ControlSystem.ControlType.ControllerXBOX, ControlSystem.CurrentControlType);

        // A mouse move alone, with no click, must be enough to switch the type from the controller
        // back to Mouse.
        Host.MoveMouse(new Vector3(40f, 30f, 0f));
        Play.Seconds(Play.Frame);
        Assert.Equal(ControlSystem.ControlType.Mouse, ControlSystem.CurrentControlType);

        // The first entry is empty and only the second names the controller, so the test requires
        // blank joystick entries to be passed over when choosing the PS type.
        Host.SetJoystickNames("", "Wireless Controller");
        InputManager.ActiveDevice.Action2.WasPressed = true;
        Play.Seconds(Play.Frame);
        Assert.Equal(ControlSystem.ControlType.ControllerPS, ControlSystem.CurrentControlType);

        // A click counts as mouse use too and switches back from the controller.
        Host.Click();
        Play.Seconds(Play.Frame);
        Assert.Equal(ControlSystem.ControlType.Mouse, ControlSystem.CurrentControlType);
    }

    [Fact]
    public void ControllerWorksTheMenusAndThePromptShowsItsButtons()
    {
        Play.Title();
        Host.SetJoystickNames("Xbox Wireless Controller");
        // The menu starts at index 1, as the blocked-controls test shows, so one DPadDown must
        // land on index 2.
        InputManager.ActiveDevice.DPadDown.WasPressed = true;
        Play.Seconds(0.2f);
        Assert.Equal(2, Play.Get<int>(Main, "selectedIndex"));
        // Confirming the entry at index 2 hides the main menu, and Action2 then cancels back to
        // it.
        InputManager.ActiveDevice.Action1.WasPressed = true;
        Play.Seconds(0.2f);
        Assert.False(Main.gameObject.activeSelf);
        InputManager.ActiveDevice.Action2.WasPressed = true;
        Play.Seconds(0.2f);
        Assert.True(Main.gameObject.activeSelf);
        // Two confirms in a row, then time runs until Play.Asked reports a question waiting.
        InputManager.ActiveDevice.Action1.WasPressed = true;
        Play.Seconds(0.2f);
        InputManager.ActiveDevice.Action1.WasPressed = true;
        Play.Until(Play.Asked, true);

        ControlDependantObject prompt = Play.Get<Animator>(Play.Game, "promptAnimator").GetComponent<ControlDependantObject>();
        Assert.True(Play.Get<GameObject>(prompt, "keyboardModeObject").activeSelf);
        // Action3 must both answer the question, so Asked turns false, and switch the prompt from
        // its keyboard object to its Xbox object.
        InputManager.ActiveDevice.Action3.WasPressed = true;
        Play.Seconds(Play.Frame);
        Assert.False(Play.Asked());
        Assert.True(Play.Get<GameObject>(prompt, "xboxModeObject").activeSelf);
        Assert.False(Play.Get<GameObject>(prompt, "keyboardModeObject").activeSelf);
    }

    [Fact]
    public void BlockedControlsAreSilentAndEscapeQuits()
    {
        Play.Title();
        // While controls are blocked, neither the S key nor DPadDown may move the menu off index
        // 1, and every button query must return false.
        ControlSystem.IsControlBlocked = true;
        Play.Key(KeyCode.S);
        InputManager.ActiveDevice.DPadDown.WasPressed = true;
        Play.Seconds(Play.Frame);
        Assert.Equal(1, Play.Get<int>(Main, "selectedIndex"));
        Assert.False(ControlSystem.YesButtonDown() || ControlSystem.NoButtonDown() || ControlSystem.ContinueButtonDown() || ControlSystem.MenuConfirmButtonDown() || ControlSystem.MenuCancelButtonDown());

        ControlSystem.IsControlBlocked = false;
        // Once the block is lifted, the same key moves the selection on to 2.
        Play.Key(KeyCode.S);
        Assert.Equal(2, Play.Get<int>(Main, "selectedIndex"));
        Play.Key(KeyCode.Escape);
        Assert.True(Host.QuitRequested);
    }
}
