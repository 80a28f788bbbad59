using UnityEngine;
using System.Collections.Generic;
using GameJolt.API;

/// <summary>
/// The TrophyManager checks each TrophyState whenever checkVariableBasedTrophies is pinged. If the
/// TrophyInfoData's ConditionList evaluates to true, it will fire and contact GameJolt's API. We also
/// store whether or not the trophy has fired.
/// </summary>
public class TrophyManager
{
    /// <summary>
    /// One state per TrophyInfoData asset.
    /// </summary>
    List<TrophyInfoState> trophyStates;

    public TrophyManager()
    {
        this.trophyStates = new List<TrophyInfoState>();

        // Loads every TrophyInfoData placed under a Resources folder, and only those. Completion
        // flags start false for each new TrophyManager.
        TrophyInfoData[] items = Resources.LoadAll<TrophyInfoData>(string.Empty);
        for (int i = 0; i < items.Length; i++) 
        {
            this.trophyStates.Add(new TrophyInfoState(items[i]));
        }
    }

    // call this when an issue completes. all of our CheckForIssueCompleteTrophies will only fire if the issue matches and the triggerMode is
    // OnIssueComplete
    public void CheckForIssueCompleteTrophies(IssueData issue)
    {
        // Both checks can run over every trophy, because each state returns early when its trigger
        // mode doesn't match.
        if (this.trophyStates != null)
        {
            for (int i = 0; i < this.trophyStates.Count; i++) 
            {
                this.trophyStates[i].CheckForIssueCompleteTrophies(issue);
            }
        }
    }

    // call this when we need to check if the variables in the system result in a trophy being earned.
    public void CheckForVariableBasedTrophies(VariableSystem variableSystem)
    {
        if (this.trophyStates != null)
        {
            for (int i = 0; i < this.trophyStates.Count; i++) 
            {
                this.trophyStates[i].CheckForVariableBasedTrophies(variableSystem);
            }
        }
    }
}


/// <summary>
/// Keeps track of a trophy's state and interacts with GameJolt's API when we want to make
/// attempts to unlock these trophies.
/// </summary>
public class TrophyInfoState 
{
    // the asset that holds our base data for this trophy.
    TrophyInfoData data;

    // has this fired yet? Don't want to fire it twice.
    bool hasBeenCompleted;

    public TrophyInfoState(TrophyInfoData _data)
    {
        this.data = _data;

        this.hasBeenCompleted = false;
    }

    // call this to check if the trophy should fire based on a completed issue.
    // the trophy's data must have an issue set in it. In order for the trophy to fire, the TriggerMode must be
    // OnIssueComplete and the issue passed into here must be that specific issue.
    public void CheckForIssueCompleteTrophies(IssueData issue)
    {
        // Trophies in the other trigger mode ignore this check.
        if (this.data.TriggerMode != TrophyInfoData.TrophyTriggerMode.OnIssueComplete)
        {
            return;
        }

        if (!this.hasBeenCompleted)
        {
            // Compares asset references. A null issue matches a trophy that has no issue set.
            if (issue == this.data.IssueToCompleteOn)
            {
                // fire event here.
                if (this.data.GamejoltTrophyID != -1)
                {
                    Trophies.Unlock(this.data.GamejoltTrophyID, (success) =>
                    {
                        if (success)
                        {
                            Debug.Log("Achievement success: " + data.TrophyTitle);
                        }
                        else
                        {
                            Debug.Log("Something went wrong:" + data.TrophyTitle);
                        }
                    });
                }

                // Marked completed straight away, before the unlock reply arrives and whatever the
                // result, so this state never sends the unlock again.
                this.hasBeenCompleted = true;
            }
        }
    }

    // call this to check if the trophy should fire based on the current state of the variable system.
    // the trophy's data must have a valid conditionlist set to it. In order for the trophy to fire, the TriggerMode must be
    // ConditionList and the VariableSystem passed into here must return true on a call to Evaluate with the condition list set for this trophy.
    public void CheckForVariableBasedTrophies(VariableSystem variableSystem)
    {
        if (this.data.TriggerMode != TrophyInfoData.TrophyTriggerMode.ConditionList)
        {
            return;
        }

        // don't need to keep checking if we already won this!
        if (!this.hasBeenCompleted)
        {
            // Conditions are re-evaluated on every check until the trophy is earned.
            if (variableSystem.Evaluate(this.data.Conditions))
            {
                // fire event here.
                if (this.data.GamejoltTrophyID != -1)
                {
                    Trophies.Unlock(this.data.GamejoltTrophyID, (success) =>
                    {
                        if (success)
                        {
                            Debug.Log("Achievement success: " + data.TrophyTitle);
                        }
                        else
                        {
                            Debug.Log("Something went wrong:" + data.TrophyTitle);
                        }
                    });
                }

                this.hasBeenCompleted = true;
            }
        }
    }
}
