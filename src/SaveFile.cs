using System;

/// <summary>
/// Everything an autosave keeps, as JsonUtility writes it. Issues, results and variables are kept
/// by asset name; stats by the name of their StatTypes value.
/// </summary>
[Serializable]
public class SaveFile
{
    [Serializable]
    public class StatStateSave
    {
        public string statType;
        public int amount;
        public int dailyChange;
    }

    [Serializable]
    public class VariableStateSave
    {
        public string variableID;
        public bool wasSet;
        public bool vBool;
        public int vInt;
        public string vStr;
    }

    public string gameVersionString;
    public int saveFileVersion;

    public int dayNum;
    public int issuesCompletedToday;

    public string[] oneShotIssuesSeen;
    public string[] recentIssues;
    public string[] currentPossibleIssues;
    public string[] resultsAlreadySeen;

    /// <summary>
    /// Empty when no follow-up was pending.
    /// </summary>
    public string queuedFollowupIssue;

    public StatStateSave[] statStates;
    public VariableStateSave[] variableStates;
}
