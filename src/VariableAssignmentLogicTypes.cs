/// <summary>
/// Five ways to assign a variable: set or increment by a value or another variable, or toggle.
/// </summary>
public enum VariableAssignmentLogicTypes
{
    SetToVal,
    SetToVar,
    IncrementByVal,
    IncrementByVar,
    Toggle
}
