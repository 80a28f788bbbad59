#region Using Statements

using UnityEngine;

#endregion

/// <summary>
/// Shows only the prompt object that matches the current control device.
/// </summary>
public class ControlDependantObject : MonoBehaviour
{
	#region Variables

	#region Inspector

	//Enable if Keyboard is being used
	[SerializeField]
	private GameObject keyboardModeObject;

	//Enable if XBOX is being used
	[SerializeField]
	private GameObject xboxModeObject;

	//Enable if PlayStation is being used
	[SerializeField]
	private GameObject psModeObject;

	//Enable ONLY if Mouse is being used
	[SerializeField]
	private GameObject customMouseModeObject;

	//IF TRUE, Mouse uses keyboard controls on the GUI. If false, needs mouse only object above assigned
	[SerializeField]
	private bool useKeyboardGraphicsInMouseMode = true;

	#endregion

	#endregion

	#region Monobehaviours

	/// <summary>
	/// Called right before the first frame of the script's lifespan
	/// </summary>
	private void Start()
	{
		UpdateState();
	}

	/// <summary>
	/// Called whenever the object is enabled
	/// </summary>
	private void OnEnable()
	{
		ControlSystem.OnControlTypeChanged += ControlSystem_OnControlTypeChanged;
		// Events are missed while disabled, so the state is refreshed on each enable.
		UpdateState();
	}

	/// <summary>
	/// Called whenever the object is disabled
	/// </summary>
	private void OnDisable()
	{
		ControlSystem.OnControlTypeChanged -= ControlSystem_OnControlTypeChanged;
	}

	#endregion

	private void ControlSystem_OnControlTypeChanged(ControlSystem.ControlType obj)
	{
		UpdateState();
	}

	private void UpdateState()
	{
		// && binds tighter than ||, so Mouse counts only when useKeyboardGraphicsInMouseMode is
		// set. None also shows keyboard.
		keyboardModeObject.SetActive(ControlSystem.CurrentControlType == ControlSystem.ControlType.None || ControlSystem.CurrentControlType == ControlSystem.ControlType.Keyboard || ControlSystem.CurrentControlType == ControlSystem.ControlType.Mouse && useKeyboardGraphicsInMouseMode);
		xboxModeObject.SetActive(ControlSystem.CurrentControlType == ControlSystem.ControlType.ControllerXBOX);
		psModeObject.SetActive(ControlSystem.CurrentControlType == ControlSystem.ControlType.ControllerPS);
		// customMouseModeObject is only touched when the flag is false, so it may be left
		// unassigned otherwise.
		if (!useKeyboardGraphicsInMouseMode)
		{
			customMouseModeObject.SetActive(ControlSystem.CurrentControlType == ControlSystem.ControlType.Mouse);
		}
	}
}
