using System;
using UnityEngine;

/// <summary>
/// Moves a selection over its active buttons with the menu keys, presses the selected one on
/// confirm, and raises OnMenuCancelled on cancel.
/// </summary>
public class MenuController : MonoBehaviour
{
    [SerializeField]
    private MenuButton[] buttons = null;

    private int selectedIndex;

    public Action<MenuController> OnMenuCancelled;

    private void OnEnable()
    {
        selectedIndex = -1;
        Move(1);
    }

    private void Update()
    {
        if (ControlSystem.MenuUpButtonDown())
        {
            Game.Instance.PlayMenuMove();
            Move(-1);
        }
        else if (ControlSystem.MenuDownButtonDown())
        {
            Game.Instance.PlayMenuMove();
            Move(1);
        }
        else if (ControlSystem.MenuConfirmButtonDown())
        {
            if (selectedIndex >= 0)
            {
                Game.Instance.PlayMenuConfirm();
                buttons[selectedIndex].Press();
            }
        }
        else if (ControlSystem.MenuCancelButtonDown())
        {
            Game.Instance.PlayMenuCancel();

            if (OnMenuCancelled != null)
            {
                OnMenuCancelled(this);
            }
        }
    }

    /// <summary>
    /// Steps to the next active button in the direction, wrapping round.
    /// </summary>
    private void Move(int direction)
    {
        for (int step = 1; step <= buttons.Length; step++)
        {
            int index = ((selectedIndex + direction * step) % buttons.Length + buttons.Length) % buttons.Length;

            if (buttons[index].gameObject.activeSelf)
            {
                selectedIndex = index;
                break;
            }
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetSelected(i == selectedIndex);
        }
    }
}
