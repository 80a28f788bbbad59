#region Using Statements

using UnityEngine;

#endregion

public class AspectRatioPin : MonoBehaviour
{
	private enum PinSide
	{
		Left,
		Right
	}

	#region Variables

	#region Inspector

	//The camera that's checking its aspect ratio, either for orthographic or perspective, doesn't matter
	[SerializeField]
	private Camera cameraToCheckFrom;

	//Left or Right
	[SerializeField]
	private PinSide sideToPinTo;

	//Minimum X position this will get pinned to (to maintain proper HUD alignment)
	[SerializeField]
	private float minXPos = -9f;

	//Maximum position this will get pinned to
	[SerializeField]
	private float maxXPos = 9f;

	#endregion

	#endregion

	#region Monobehaviours

	/// <summary>
	/// Called every frame
	/// </summary>
	private void Update()
	{
		// orthographicSize is half the visible height, so the full height doubles it. Example:
		// size 5 at 16:9 gives height 10, width about 17.78, edges at ±8.89.
		var height = 2.0f * cameraToCheckFrom.orthographicSize;
		var width = height * cameraToCheckFrom.aspect;

		var xPos = transform.position.x;
		if (sideToPinTo == PinSide.Left)
		{
			//Pin to left
			xPos = -width / 2;
		}
		else if (sideToPinTo == PinSide.Right)
		{
			//Pin to right
			xPos = width / 2;
		}

		//Clamp it to min/max
		xPos = Mathf.Clamp(xPos, minXPos, maxXPos);

		// Only x is pinned; y and z keep whatever they already were.
		transform.position = new Vector3(xPos, transform.position.y, transform.position.z);
	}

	/// <summary>
	/// Called when the Monobehaviour will be drawn in the Scene view
	/// </summary>
	private void OnDrawGizmos()
	{
		//Draw a gizmo so that we can visually see the pinned position
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position - Vector3.up, transform.position + Vector3.up);
	}

	#endregion
}
