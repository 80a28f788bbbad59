/*
 * Serializable parts of an issue's dialog: a stat effect, a dialog, and a single text line.
 * Game.RunDialogAsync applies a dialog's StatResults one by one, then evaluates VariableResults,
 * then queues FollowupIssue when it is set. The Internal setters write the private serialized
 * fields directly, without checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IssueStatEffect
{
    [SerializeField]
    StatTypes statType;

    /// <summary>
    /// A signed amount: Game.ChangeStat plays the gain sound above zero and the loss sound below,
    /// and does nothing extra at zero.
    /// </summary>
    [SerializeField]
    int changeAmount;

    public StatTypes StatType
    {
        get
        {
            return statType;
        }
    }

    public int ChangeAmount
    {
        get
        {
            return changeAmount;
        }
    }

    public void InternalSetStatType(StatTypes t)
    {
        statType = t;
    }

    public void InternalSetChangeAmount(int amt)
    {
        changeAmount = amt;
    }
}

[Serializable]
public class IssueDialog
{
    /// <summary>
    /// When set, it replaces any follow-up queued earlier in the same issue; null keeps the earlier
    /// one.
    /// </summary>
    [SerializeField]
    IssueData followupIssue;

    [SerializeField]
    List<IssueDialogLine> lines = new List<IssueDialogLine>();

    [SerializeField]
    List<IssueStatEffect> statResults = new List<IssueStatEffect>();

    [SerializeField]
    VariableAssignmentList variableResults;

    public List<IssueDialogLine> Lines
    {
        get
        {
            return lines;
        }
    }

    public List<IssueStatEffect> StatResults
    {
        get
        {
            return statResults;
        }
    }

    public IssueData FollowupIssue
    {
        get
        {
            return followupIssue;
        }
    }

    public VariableAssignmentList VariableResults
    {
        get
        {
            return variableResults;
        }
    }

    public void InternalSetFollowupIssue(IssueData issue)
    {
        followupIssue = issue;
    }
}

[Serializable]
public class IssueDialogLine
{
    [SerializeField]
    string dialogText = string.Empty;

    public string DialogText
    {
        get
        {
            return dialogText;
        }
    }

    public void InternalSetDialogText(string d)
    {
        dialogText = d;
    }
}
