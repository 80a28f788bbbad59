/*
 * Stacks stat-change floaters in vertical slots 0 to 10 above a base point. Each new one takes the
 * lowest free slot and bounces down into it. When its timer ends it slides left, frees its slot
 * and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloaterManager : MonoBehaviour
{
    [SerializeField]
    private Transform basePosition = null;

    [SerializeField]
    private Floater floaterPrefab = null;

    private List<Floater> currentFloaters = new List<Floater>();

    public void DoFloater(StatTypes statType, int amt)
    {
        var height = 10;

        // A slot is taken if any live floater's height is within 0.25 of it, and the lowest free
        // one wins: floaters at 0 and 1 give slot 2, and if 0 to 9 are all taken the new one
        // shares slot 10.
        for(var i = 10; i >= 0; i--)
        {
            var present = false;
            for(var j = 0; j < currentFloaters.Count; j++)
            {
                if(Mathf.Abs(currentFloaters[j].Height - i) <= 0.25f)
                {
                    present = true;
                    break;
                }
            }
            if (!present && i < height)
            {
                height = i;
            }
        }

        Floater f = Instantiate(floaterPrefab, basePosition.position + Vector3.up * 8f, Quaternion.identity);
        f.OnDismiss += FloaterDismissed;
        currentFloaters.Add(f);
        f.SetupAndStartTimer(statType, amt, height);
        // Higher slots also sit further back along z.
        Go.to(f.transform, 1f, new GoTweenConfig().position(basePosition.position + Vector3.up * f.Height + Vector3.back * f.Height).setEaseType(GoEaseType.BounceOut));
    }

    private void FloaterDismissed(Floater f)
    {
        StartCoroutine(FloaterDismissAsync(f));
    }

    private IEnumerator FloaterDismissAsync(Floater f)
    {
        Go.to(f.transform, 1f, new GoTweenConfig().position(f.transform.position + Vector3.left * 5f).setEaseType(GoEaseType.QuartIn));
        yield return new WaitForSeconds(0.5f);
        // The slot frees halfway through the slide so a new floater can claim it, and the object
        // is destroyed once the 1 s tween has ended.
        currentFloaters.Remove(f);
        yield return new WaitForSeconds(0.6f);
        Destroy(f.gameObject);
    }
}
