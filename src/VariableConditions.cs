/*
 * Holds serializable condition data. A ConditionList pairs a list logic type with Condition
 * entries. Each Condition stores a compare type, a logic type, a VariableData target and a
 * StatType target, plus bool, int and string comparison values. These classes only store and
 * expose the data; TrophyInfoState passes a ConditionList to VariableSystem.Evaluate, which does
 * the checking.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ConditionList
{
    [SerializeField]
    ConditionListLogicTypes logicType;
    public ConditionListLogicTypes LogicType
    {
        get { return this.logicType; }
    }

    [SerializeField]
    List<Condition> conditions = new List<Condition>();
    /// <summary>
    /// Returns the live list, and no setter exists for it, so conditions are added or removed
    /// through this getter.
    /// </summary>
    public List<Condition> Conditions
    {
        get { return this.conditions; }
    }

    public void InternalSetLogicType(ConditionListLogicTypes type)
    {
        this.logicType = type;
    }

}

[System.Serializable]
public class Condition
{
    [SerializeField]
    ConditionCompareTypes   conditionCompareType;
    public ConditionCompareTypes ConditionCompareType
    {
        get { return this.conditionCompareType; }
    }

    [SerializeField]
    ConditionLogicTypes     conditionLogicType;
    public ConditionLogicTypes ConditionLogicType
    {
        get { return this.conditionLogicType; }
    }

    /// <summary>
    /// Every condition stores both a variable target and a stat target; nothing in this class picks
    /// which one applies.
    /// </summary>
    [SerializeField]
    VariableData    variableData;
    public VariableData VariableData
    {
        get { return this.variableData; }
    }

    [SerializeField]
    StatTypes statType;
    public StatTypes StatType
    {
        get { return this.statType; }
    }

    [SerializeField]
    bool            valueBool;
    public bool ValueBool
    {
        get { return this.valueBool; }
    }

    [SerializeField]
    int             valueInt;
    public int ValueInt
    {
        get { return this.valueInt; }
    }

    [SerializeField]
    string          valueString = string.Empty;
    public string ValueString
    {
        get { return this.valueString; }
    }

    public void InternalSetConditionCompareType(ConditionCompareTypes type)
    {
        this.conditionCompareType = type;
    }

    public void InternalSetConditionLogicType(ConditionLogicTypes type)
    {
        this.conditionLogicType = type;
    }

    public void InternalSetVariableData(VariableData d)
    {
        this.variableData = d;
    }

    public void InternalSetStatType(StatTypes t)
    {
        this.statType = t;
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
}
