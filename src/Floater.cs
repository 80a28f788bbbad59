/*
 * A popup showing a stat's icon and signed amount. It counts down four seconds and then raises
 * OnDismiss with itself. It never moves or destroys itself; its listener does that, and Height
 * holds the slot it was placed in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Floater : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer = null;

    [SerializeField]
    private TMPro.TextMeshPro textMesh = null;

    private float height;
    private float lifetimeRemaining;

    public System.Action<Floater> OnDismiss;


    public float Height
    {
        get { return height; }
    }
    public void SetHeight(float ht)
    {
        height = ht;
    }

    public float LifetimeRemaining
    {
        get { return lifetimeRemaining; }
    }

    public void SetupAndStartTimer(StatTypes statType, int amt, float ht)
    {
        height = ht;
        spriteRenderer.sprite = Game.Instance.FindStatSystem(statType).Icon;
        // Zero falls into the red branch and shows "0"; positives get a plus, such as a black
        // "+5".
        if(amt > 0)
        {
            textMesh.color = Color.black;
            textMesh.text = "+" + amt;
        }
        else
        {
            textMesh.color = Color.red;
            textMesh.text = amt.ToString();
        }

        lifetimeRemaining = 4f;

        StartCoroutine(RunTimerAsync());
    }

    private IEnumerator RunTimerAsync()
    {
        while(lifetimeRemaining > 0f)
        {
            lifetimeRemaining -= Time.deltaTime;

            yield return null;
        }

        if (OnDismiss != null)
        {
            OnDismiss(this);
        }
    }

}
