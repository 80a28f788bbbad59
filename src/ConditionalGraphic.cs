#region Using Statements

using UnityEngine;

#endregion

/// <summary>
/// Shows or hides a graphic when the condition result flips, optionally flying it in along a curve.
/// </summary>
public class ConditionalGraphic : MonoBehaviour
{
	#region Variables

	#region Inspector

	//Conditions to show the graphic
	[SerializeField]
	private ConditionList conditions;
	//Graphic to enable or disable
	[SerializeField]
	private GameObject graphicToControl;
	//Animate in with curve
	[SerializeField]
	private Transform animateFromPosition;
	//Animate in with curve
	[SerializeField]
	private float animationCurveHeight = 3.0f;

	#endregion

	//Where the graphic ends (animates from specific spot to here)
	private Vector3 intendedGraphicPosition;

	//The spline to take it to the spot
	private GoSpline splineAnimation;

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
	/// Called when the Monobehaviour is instantiated
	/// </summary>
	private void Awake()
	{
		// Captured before any tween moves the graphic; this is the end point of every fly-in.
		intendedGraphicPosition = graphicToControl.transform.position;
		if (animateFromPosition != null)
		{
			var path = MakePositionPath();
			// The path is built once, so later moves of either point don't affect it.
			splineAnimation = new GoSpline(path, false);
		}
	}

	/// <summary>
	/// Called right before the first frame of the script's lifespan
	/// </summary>
	private void Start()
	{
		// Forces the current state without animation, even when it matches lastState.
		ReEvaluate(true);
	}

	private Vector3[] MakePositionPath()
	{
		if (Application.isPlaying)
		{
			// The middle point is the midpoint raised by animationCurveHeight. Example: from
			// (0,0,0) to (4,0,0) with height 3 gives (2,3,0).
			return new[]{
				animateFromPosition.position,
				(animateFromPosition.position + intendedGraphicPosition)/2f + Vector3.up * animationCurveHeight,
				intendedGraphicPosition
			};
		}
		if (graphicToControl != null)
		{
			return new[]{
				animateFromPosition.position,
				(animateFromPosition.position + intendedGraphicPosition)/2f + Vector3.up * animationCurveHeight,
				graphicToControl.transform.position
			};
		}
		return new[]{
			animateFromPosition.position,
			(animateFromPosition.position + intendedGraphicPosition)/2f + Vector3.up * animationCurveHeight,
			intendedGraphicPosition
		};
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

	private void ReEvaluate(bool forceInstant = false)
	{
		var thisState = Game.Instance.VariableSystem.Evaluate(conditions);
		if (thisState != lastState || forceInstant)
		{
			if (thisState)
			{
				if (!forceInstant)
				{
					if (animateFromPosition != null)
					{
						Go.killAllTweensWithTarget(graphicToControl.transform);

						// Moved to the start before enabling so it never appears at its end
						// position first.
						graphicToControl.transform.position = animateFromPosition.position;
						//Enable
						graphicToControl.SetActive(thisState);
						// Takes 0.8 s at constant speed along the spline.
						Go.to(graphicToControl.transform, 0.8f, new GoTweenConfig().positionPath(splineAnimation).setEaseType(GoEaseType.Linear));
					}
					else
					{
						graphicToControl.transform.position = intendedGraphicPosition;
						//Enable
						graphicToControl.SetActive(thisState);
					}
				}
				else
				{
					graphicToControl.transform.position = intendedGraphicPosition;
					//Enable
					graphicToControl.SetActive(thisState);
				}
			}
			else
			{
				// Hiding is always instant, with no tween.
				graphicToControl.SetActive(thisState);
			}
			lastState = thisState;
		}
	}
}
