using UnityEngine;
using GameJolt.API;

/// <summary>
/// Stores asset-based data for a Trophy in the game. When a Trophy is pinged, we check this Trophy's
/// trigger settings and, if it is earned, unlock it through the GameJolt API.
/// </summary>
[CreateAssetMenu]
public class TrophyInfoData : ScriptableObject
{

    /// <summary>
    /// ConditionList evaluates the conditions against variables. OnIssueComplete matches one
    /// specific issue.
    /// </summary>
    public enum TrophyTriggerMode
    {
        ConditionList,
        OnIssueComplete
    }

    [SerializeField]
    string trophyTitle = string.Empty;
    public string TrophyTitle
    {
        get { return this.trophyTitle; }
    }

    // this is the ID we use in GameJolt's API
    [SerializeField]
    int gamejoltTrophyID = -1;
    public int GamejoltTrophyID
    {
        get { return this.gamejoltTrophyID; }
    }

    // This is how we determine WHEN the Trophy represented by this object should fire.
    [SerializeField]
    TrophyTriggerMode triggerMode;
    public TrophyTriggerMode TriggerMode
    {
        get { return this.triggerMode; }
    }

    // tthe condition list to evaluate to determine if the trophy was earned or not, if the TrophyTriggerMode is set to ConditionList.
    [SerializeField]
    ConditionList conditions;
    public ConditionList Conditions
    {
        get { return this.conditions; }
    }

    // if TriggerMode is OnIssueComplete, this is the issue that will need to complete to trigger this.
    [SerializeField]
    IssueData issueToCompleteOn;
    public IssueData IssueToCompleteOn
    {
        get { return this.issueToCompleteOn; }
    }








    // Editor stuff
    public void EditorSetTrophyTitle(string t)
    {
        this.trophyTitle = t;
    }

    /// <summary>
    /// The fields are private, so editor tooling writes them through these setters.
    /// </summary>
    public void EditorSetGameJoltID(int id)
    {
        this.gamejoltTrophyID = id;
    }

    public void EditorSetTriggerMode(TrophyTriggerMode m)
    {
        this.triggerMode = m;
    }

    public void EditorSetIssueToCompleteOn(IssueData d)
    {
        this.issueToCompleteOn = d;
    }
}
