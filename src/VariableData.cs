using UnityEngine;

/// <summary>
/// The asset name acts as the variable's ID, since StartWindow matches saved variableID against it,
/// so renaming the asset changes the ID.
/// </summary>
[CreateAssetMenu(menuName = "Custom/VariableData")]
public class VariableData : ScriptableObject
{
    // what type is our data?
    [SerializeField]
    VariableDataTypes dataType;
    public VariableDataTypes DataType
    {
        get { return this.dataType; }
    }

    // check this, then for each possible data type, fill in 
    // a default value. If this is not filled in, the variable will not get a default value.
    [SerializeField]
    bool hasDefaultValue;
    /// <summary>
    /// The default fields matter only when this is set. DataType decides which of the bool, int or
    /// string defaults applies.
    /// </summary>
    public bool HasDefaultValue
    {
        get { return this.hasDefaultValue; }
    }

    [SerializeField]
    bool defaultValueBool;
    public bool DefaultValueBool
    {
        get { return this.defaultValueBool; }
    }

    [SerializeField]
    int defaultValueInt;
    public int DefaultValueInt
    {
        get { return this.defaultValueInt; }
    }

    [SerializeField]
    string defaultValueString = string.Empty;
    public string DefaultValueString
    {
        get { return this.defaultValueString; }
    }






    // editor function.
    public void InternalSetDataType(VariableDataTypes t)
    {
        // Setters for editor tooling, since the serialized fields are private.
        this.dataType = t;
    }

    public void InternalSetHasDefaultValue(bool v)
    {
        this.hasDefaultValue = v;
    }

    public void InternalSetDefaultValueBool(bool v)
    {
        this.defaultValueBool = v;
    }

    public void InternalSetDefaultValueInt(int v)
    {
        this.defaultValueInt = v;
    }

    public void InternalSetDefaultValueString(string v)
    {
        this.defaultValueString = v;
    }
}
