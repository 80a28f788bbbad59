using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CitySegmentDisplay : MonoBehaviour
{
	[SerializeField]
	private Image imageToWipe;
	[SerializeField]
	private Transform coverupImage;
	[SerializeField]
	private Transform coverupMinPosition;
	[SerializeField]
	private Transform coverupMaxPosition;

	//How many people it takes to completely tear down the wall completely
	[SerializeField]
	private int populationToCompleteAt = 250;
	//At what population does it start rolling back
	[SerializeField]
	private int populationToBeginShowing;

	private float currentAmt;

	private bool isFirst = true;

	private void Awake()
	{
		// Start fully covered, before any population event arrives.
		coverupImage.position = coverupMinPosition.position;
	}

	private void OnEnable()
	{
		// Removed again in OnDisable so repeated enables never stack handlers.
		Game.Instance.OnStatChanged += StatChanged;
	}

	private void OnDisable()
	{
		Game.Instance.OnStatChanged -= StatChanged;
	}

	private void StatChanged(StatTypes type, int amt)
	{
		if (type == StatTypes.Population)
		{
			var amountComplete = 0.0f;
			if (amt > populationToBeginShowing)
			{
				// Example: begin at 100, complete at 250, population 175 gives 0.5. If both
				// thresholds are equal, the float division gives infinity, which is clamped to 1.
				amountComplete = (float)(amt - populationToBeginShowing) / (populationToCompleteAt - populationToBeginShowing);
				if (amountComplete > 1)
				{
					amountComplete = 1;
				}
			}
			SetPercentageComplete(amountComplete);
		}
	}

	private void SetPercentageComplete(float amt)
	{
		// Only one lerp may drive currentAmt at a time.
		StopAllCoroutines();
		StartCoroutine(LerpToPercentageComplete(amt));
	}

	private IEnumerator LerpToPercentageComplete(float targ)
	{
		//If this is true, its the first update, so set it instantly
		var speed = isFirst ? 10.0f : 1.0f / 25;
		//If it's first, it can't be anymore
		while (Mathf.Abs(currentAmt - targ) > 0.001f || isFirst)
		{
			// isFirst forces at least one pass, so the first update is drawn even if already at
			// the target. Speed 10 reaches any value within 0.1 s; later speed 1/25 takes 25 s for
			// a full wipe.
			isFirst = false;
			if (currentAmt < targ)
			{
				currentAmt = Mathf.Min(targ, currentAmt + Time.deltaTime * speed);
			}
			if (currentAmt > targ)
			{
				currentAmt = Mathf.Max(targ, currentAmt - Time.deltaTime * speed);
			}
			imageToWipe.fillAmount = currentAmt;
			coverupImage.position = Vector3.Lerp(coverupMinPosition.position, coverupMaxPosition.position, currentAmt);
			// The cover is hidden when nearly empty or nearly full.
			coverupImage.gameObject.SetActive(currentAmt > 0.01f && currentAmt < 0.99f);

			yield return null;
		}
	}
}
