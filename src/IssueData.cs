using UnityEngine;

/// <summary>
/// One issue a character brings: when it may be drawn, the intro, and the yes and no branches.
/// </summary>
[CreateAssetMenu(menuName = "Custom/IssueData")]
public class IssueData : ScriptableObject
{
    [SerializeField]
    IssuePriorityLevels priority;

    [SerializeField]
    ConditionList conditions;

    [SerializeField]
    bool onlyAskOnce;

    [SerializeField]
    CharacterData characterData;

    [SerializeField]
    IssueDialog issueIntroDialog;

    /// <summary>
    /// False for an issue that only tells something: no yes/no prompt follows the intro.
    /// </summary>
    [SerializeField]
    bool endsInQuestion = true;

    [SerializeField]
    IssueDialog issueYesDialog;

    [SerializeField]
    IssueDialog issueNoDialog;

    public IssuePriorityLevels Priority
    {
        get { return this.priority; }
    }

    public ConditionList Conditions
    {
        get { return this.conditions; }
    }

    public bool OnlyAskOnce
    {
        get { return this.onlyAskOnce; }
    }

    public CharacterData CharacterData
    {
        get { return this.characterData; }
    }

    public IssueDialog IssueIntroDialog
    {
        get { return this.issueIntroDialog; }
    }

    public bool EndsInQuestion
    {
        get { return this.endsInQuestion; }
    }

    public IssueDialog IssueYesDialog
    {
        get { return this.issueYesDialog; }
    }

    public IssueDialog IssueNoDialog
    {
        get { return this.issueNoDialog; }
    }
}
