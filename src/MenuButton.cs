using System;
using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// A button of the menus and of the mouse prompts. OnPressed is raised by a tap or click on its
/// object, and by its MenuController.
/// </summary>
public class MenuButton : MonoBehaviour
{
    [SerializeField]
    private GameObject highlight = null;

    public Action<MenuButton> OnPressed;

    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
    }

    private void OnDisable()
    {
        EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
    }

    private void EasyTouch_On_SimpleTap(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            Press();
        }
    }

    public void Press()
    {
        if (OnPressed != null)
        {
            OnPressed(this);
        }
    }

    public void SetSelected(bool selected)
    {
        highlight.SetActive(selected);
    }
}
