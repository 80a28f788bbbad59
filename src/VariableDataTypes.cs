/// <summary>
/// The three kinds of data a variable can hold: bool, int and string.
/// </summary>
public enum VariableDataTypes
{
    Bool,
    Int,
    String
}
