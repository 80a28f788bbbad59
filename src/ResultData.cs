using UnityEngine;

/// <summary>
/// A line of news for the end of the day, shown once when its conditions hold.
/// </summary>
[CreateAssetMenu(menuName = "Custom/ResultData")]
public class ResultData : ScriptableObject
{
    [SerializeField]
    ConditionList conditions;

    [SerializeField]
    string resultText = string.Empty;

    public ConditionList Conditions
    {
        get { return this.conditions; }
    }

    public string ResultText
    {
        get { return this.resultText; }
    }
}
