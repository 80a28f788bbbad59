/*
 * Shows one stat as a number that counts toward each new value. Either an OnStatChanged event for
 * the chosen stat or a SetValue call stores trueValue, stops any running count and starts
 * SetValueAsync.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class StatDisplay : MonoBehaviour 
{
	[SerializeField]
	StatTypes statToListenTo = StatTypes.Happiness;

	// i kind of prefer these to be serialized.
	[SerializeField]
	TextMeshPro textDisplay;
	[SerializeField]
	SpriteRenderer iconRenderer;

	private int lastAmount;

	protected int trueValue;

	void OnEnable()
	{
		Game.Instance.OnStatChanged += this.StatChanged;
	}

	void OnDisable()
	{
		Game.Instance.OnStatChanged -= this.StatChanged;
	}

	void Awake()
	{
		iconRenderer.sprite = Game.Instance.FindStatSystem(statToListenTo).Icon;
	}

	// listens for changed from Game
	// only cares if it's the stat i'm looking for obvs.
	void StatChanged(StatTypes type, int newAmount)
	{
		if (type == statToListenTo)
		{
			trueValue = newAmount;

			StopAllCoroutines();
			StartCoroutine(SetValueAsync(newAmount));
		}
	}

	public virtual void SetValue(int amt)
	{
		trueValue = amt;

		StopAllCoroutines();
		StartCoroutine(SetValueAsync(amt));
	}

	IEnumerator SetValueAsync(int amt)
	{
		int thisAmt = lastAmount;
		// Stored as the target right away, so an interrupted count restarts from the previous
		// target rather than from the number on screen.
		lastAmount = amt;
		
		// Each step closes half the remaining gap, rounded down, until within 2, then the exact
		// value is written; from 0 to 100 it shows 50, 75, 87, 93, 96, 98, then 100.
		while (Mathf.Abs(thisAmt - amt) > 2)
		{
			if (thisAmt < amt)
			{
				thisAmt += (amt - thisAmt)/2;
			}
			
			if (thisAmt > amt)
			{
				thisAmt -= (thisAmt - amt)/2;
			}

			textDisplay.text = thisAmt.ToString();
			textDisplay.color = thisAmt >= 0 ? Color.black : Color.red;
			
			yield return new WaitForSeconds(0.05f);
		}
		
		yield return null;
		
		textDisplay.text = amt.ToString();
		textDisplay.color = amt >= 0 ? Color.black : Color.red;
	}

}
