#region Using Statements

using UnityEngine;

#endregion

/// <summary>
/// Plays one clip each time the condition result flips, not on every state change.
/// </summary>
public class ConditionalAnimation : MonoBehaviour
{
	#region Variables

	#region Inspector

	//Conditions to animate
	[SerializeField]
	private ConditionList conditions;
	//Animation to play based off of
	[SerializeField]
	private Animation animationToControl;
	//Progress animation when condition becomes true
	[SerializeField]
	private AnimationClip clipWhenBecomesTrue;
	//Progress animation when condition becomes false
	[SerializeField]
	private AnimationClip clipWhenBecomesFalse;

	#endregion

	//Last state (if condition is satisfied in last check or not)
	private bool lastState = false;

	#endregion

	#region Properties

	public ConditionList Conditions
	{
		get { return conditions; }
	}

	#endregion

	#region Monobehaviours

	/// <summary>
	/// Called right before the first frame of the script's lifespan
	/// </summary>
	private void Start()
	{
		// lastState starts false, so nothing plays at start unless the condition is already true.
		ReEvaluate();
	}

	/// <summary>
	/// Called whenever the object is enabled
	/// </summary>
	private void OnEnable()
	{
		Game.Instance.OnGameStateChanged += StateChanged;
	}

	/// <summary>
	/// Called whenever the object is disabled
	/// </summary>
	private void OnDisable()
	{
		Game.Instance.OnGameStateChanged -= StateChanged;
	}

	#endregion

	private void StateChanged()
	{
		ReEvaluate();
	}

	private void ReEvaluate()
	{
		var thisState = Game.Instance.VariableSystem.Evaluate(conditions);
		if (thisState != lastState)
		{
			animationToControl.Stop();
			// Play() plays the assigned default clip, so the clip must be set before it.
			animationToControl.clip = thisState ? clipWhenBecomesTrue : clipWhenBecomesFalse;
			animationToControl.Play();

			lastState = thisState;
		}
	}
}
