/*
 * Shows the player's wealth as a pile of coin objects, one coin per five units of wealth, rounded
 * up. Awake gathers the coin children, hides them and orders them from lowest to highest.
 * StatChanged records each new wealth value and starts CoinUpdateLoop when no loop is running. The
 * loop shows or hides one coin per step until its index matches the wealth, dropping new coins
 * with a tween unless the update is instant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WealthDisplay : MonoBehaviour
{
	[SerializeField] private Transform coinList;
	[SerializeField] private AudioClip coinImpactSound;
	
	private List<Transform> coinTransforms = new List<Transform>();
	private List<Vector3> coinPositions = new List<Vector3>();
	private int currentWealth = 0;
	/// <summary>
	/// Stays true until the first loop finishes, so the first wealth value is shown without
	/// animation.
	/// </summary>
	private bool firstSet = true;
	private int wealthPerCoin = 5;
	
	/// <summary>
	/// Index of the highest coin the loop has reached, kept between 0 and the last index.
	/// </summary>
	private int coinIndex = 0;
	private bool isUpdatingCoins = false;
	
	private void Awake()
	{
		// GetComponentsInChildren returns coinList itself, so it is removed. Sorting by local
		// height makes index 0 the bottom coin, and the saved world positions let a coin snap back
		// before a new tween.
		coinTransforms.AddRange( coinList.GetComponentsInChildren<Transform>() );
		coinTransforms.Remove( coinList.transform );		
		for (int i = 0; i < coinTransforms.Count; i++)
			coinTransforms[i].gameObject.SetActive(false);
		
		coinTransforms = coinTransforms.OrderBy(x => x.localPosition.y).ToList();

		for (int i = 0; i < coinTransforms.Count; i++)
			coinPositions.Add(coinTransforms[i].position);
	}
	
	void OnEnable()
	{
		Game.Instance.OnStatChanged += StatChanged;
	}
	
	void OnDisable()
	{
		Game.Instance.OnStatChanged -= StatChanged;
		// Disabling stops a running loop, so the next wealth change starts a new one.
		isUpdatingCoins = false;
	}
	
	private void StatChanged(StatTypes type, int amt)
	{
		if (type == StatTypes.Wealth)
		{
			currentWealth = amt;
			
			// A running loop recomputes its target after each step, so it picks up this value
			// without a second coroutine.
			if (isUpdatingCoins == false)
			{
				isUpdatingCoins = true;
				StartCoroutine( CoinUpdateLoop(firstSet) );
			}
		}
	}
	
	private IEnumerator CoinUpdateLoop(bool instant)
	{
		// Wealth 12 gives ceil(2.4) = 3 coins and target index 2; wealth 0 gives -1, clamped up to
		// index 0.
		int desiredVisibleCoins = Mathf.CeilToInt( (float)currentWealth / wealthPerCoin );
		int desiredCoinIndex = Mathf.Clamp(desiredVisibleCoins-1, 0, coinTransforms.Count-1);
		
		while (coinIndex != desiredCoinIndex)
		{
			if (desiredCoinIndex > coinIndex)
			{
				if (coinIndex >= 0 && coinIndex < coinTransforms.Count-1)
				{
					coinTransforms[coinIndex].gameObject.SetActive(true);
				}
				
				// Going from index 0 to 2 takes two steps. Each step drops the next coin from 20
				// units above with a 2 s bounce, and the impact sound plays 0.7 to 0.8 s later.
				coinIndex++; // increment if we want to add.
				
				float dropHeight = 20f;
				if (coinIndex <= coinTransforms.Count-1)
				{
					Go.killAllTweensWithTarget( coinTransforms[coinIndex] );
					coinTransforms[coinIndex].position = coinPositions[coinIndex];
					coinTransforms[coinIndex].gameObject.SetActive(true);
					coinTransforms[coinIndex].localEulerAngles = Vector3.forward * Random.Range(-30f, 30f);
					if (instant == false)
					{
						coinTransforms[coinIndex].localPosition += (Vector3.up * dropHeight);
						Go.to(coinTransforms[coinIndex], 2f, 
							new GoTweenConfig().localPosition(coinTransforms[coinIndex].localPosition - (Vector3.up * dropHeight)).setEaseType(GoEaseType.BounceOut)
							);
						Invoke("CoinImpact", Random.Range(0.7f, 0.8f));
					}
				}
				
				if (coinIndex > coinTransforms.Count-1)
					coinIndex = coinTransforms.Count-1;
			}
			else if (desiredCoinIndex < coinIndex)
			{
				if (coinIndex >= 0 && coinIndex <= coinTransforms.Count-1)
				{
					Go.killAllTweensWithTarget( coinTransforms[coinIndex] );
					coinTransforms[coinIndex].position = coinPositions[coinIndex];
					coinTransforms[coinIndex].gameObject.SetActive(false);
				}
				
				coinIndex--; // decrement if we want to remove
				
				if (desiredCoinIndex == 0 && coinIndex == 0)
				{
					Go.killAllTweensWithTarget( coinTransforms[coinIndex] );
					coinTransforms[coinIndex].position = coinPositions[coinIndex];
					coinTransforms[coinIndex].gameObject.SetActive(false);
				}
				
				if (coinIndex < 0)
					coinIndex = 0;
			}
			
			if (instant == false)
				yield return new WaitForSeconds(0.05f);
			
			desiredVisibleCoins = Mathf.CeilToInt( (float)currentWealth / wealthPerCoin );
			desiredCoinIndex = Mathf.Clamp(desiredVisibleCoins-1, 0, coinTransforms.Count-1);
		}
		
		firstSet = false;
		isUpdatingCoins = false;
	}
	
	void CoinImpact()
	{
		AudioManager.Instance.PlaySound2D(coinImpactSound, 2f, Random.Range(1f, 1.15f));
	}
}
