/// <summary>
/// How a ConditionList combines its conditions.
/// </summary>
public enum ConditionListLogicTypes
{
    AllTrue,
    AnyTrue
}

/// <summary>
/// What a Condition compares: a variable, the day number or a stat.
/// </summary>
public enum ConditionCompareTypes
{
    Variable,
    DayNum,
    StatType
}

public enum ConditionLogicTypes
{
    EQ,
    NE,
    GT,
    GTE,
    LT,
    LTE
}
