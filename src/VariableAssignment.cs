/*
 * Holds serializable data describing variable assignments: a list wrapper, plus entries that each
 * name a target VariableData, an assignment type, and one value slot per kind (bool, int, string
 * and another VariableData). Nothing here applies an assignment; other code reads the getters, and
 * the Internal setters are the only way to change the fields from code.
 */
using UnityEngine;
using System.Collections.Generic;

// this is basically a list of "set variable to this value" assignments.
[System.Serializable]
public class VariableAssignmentList
{
    [SerializeField]
    List<VariableAssignment>    assignments = new List<VariableAssignment>();
    /// <summary>
    /// Returns the serialized list itself, so adding or removing entries through it changes what is
    /// stored.
    /// </summary>
    public List<VariableAssignment> Assignments
    {
        get { return this.assignments; }
    }
}

[System.Serializable]
public class VariableAssignment
{
    // holds our target variable;
    [SerializeField]
    VariableData variableData;
    public VariableData VariableData
    {
        get { return this.variableData; }
    }

    // the type of assignment operation this assignment will do.
    [SerializeField]
    VariableAssignmentLogicTypes assignmentType;
    public VariableAssignmentLogicTypes AssignmentType
    {
        get { return this.assignmentType; }
    }

    /// <summary>
    /// All value slots are kept side by side; the assignment type is stored with them, but this
    /// class does not tie any slot to it.
    /// </summary>
    [SerializeField]
    bool valueBool;
    public bool ValueBool
    {
        get { return this.valueBool; }
    }

    [SerializeField]
    int valueInt;
    public int ValueInt
    {
        get { return this.valueInt; }
    }

    [SerializeField]
    string valueString = string.Empty;
    public string ValueString
    {
        get { return this.valueString; }
    }

    [SerializeField]
    VariableData valueVariableData;
    public VariableData ValueVariableData
    {
        get { return this.valueVariableData; }
    }

    public void InternalSetVariableData(VariableData d)
    {
        this.variableData = d;
    }

    public void InternalSetAssignmentType(VariableAssignmentLogicTypes type)
    {
        this.assignmentType = type;
    }

    public void InternalSetValueBool(bool v)
    {
        this.valueBool = v;
    }

    public void InternalSetValueInt(int v)
    {
        this.valueInt = v;
    }

    public void InternalSetValueString(string v)
    {
        this.valueString = v;
    }

    public void InternalSetValueVariableData(VariableData data)
    {
        this.valueVariableData = data;
    }


}
