/*
 * Holds the runtime value of one variable described by a VariableData asset, with separate slots
 * for bool, int and string and a flag telling whether any value has been given yet. The public
 * setters mark the variable as set and then notify OnValueWasChanged, while the Internal_ setters
 * write silently. Evaluate tests the stored value against a Condition, going by the condition's
 * data type.
 */
using UnityEngine;

public class VariableState
{	
	private VariableData data;
	public VariableData Data
	{
		get { return data; }
	}
	
	/// <summary>
	/// False until a public setter runs or the asset has a default; Evaluate treats an unset
	/// variable as failing every comparison, NE included.
	/// </summary>
	private bool wasSet = false;
	public bool WasSet
	{
		get { return wasSet; }
	}
	
	/// <summary>
	/// Unlike the public setters, these raise no change event, and the value setters leave WasSet
	/// untouched, so it has to be set separately here.
	/// </summary>
	public void Internal_SetWasSet(bool was)
	{
		wasSet = was;
	}
	public void Internal_SetInt(int i) { valueInt = i; }
	public void Internal_SetBool(bool b) { valueBool = b; }
	public void Internal_SetString(string s) { valueString = s; }
	
	private bool valueBool = false;
	private int valueInt = 0;
	private string valueString = string.Empty;
	/// <summary>
	/// Receives this state after each public set, even when the new value equals the old one.
	/// </summary>
	public System.Action<VariableState> OnValueWasChanged;
	
	/// <summary>
	/// With a default, only the slot matching DataType receives it and WasSet becomes true; without
	/// one, WasSet stays false and the slots keep false, 0 and an empty string.
	/// </summary>
	public VariableState(VariableData _data)
	{
		data = _data;
		if (_data.HasDefaultValue)
		{
			wasSet = true;
			if(_data.DataType == VariableDataTypes.Bool)
				valueBool = _data.DefaultValueBool;
			else if(_data.DataType == VariableDataTypes.Int)
				valueInt = _data.DefaultValueInt;
			else if(_data.DataType == VariableDataTypes.String)
				valueString = _data.DefaultValueString;
			
			ValueChangedEvent();
		}
	}
	
	public void SetValueInt(int i)
	{
		wasSet = true;
		valueInt = i;
		ValueChangedEvent();
	}
	
	public int GetValueInt()
	{
		return valueInt;
	}
	
	public void SetValueBool(bool b)
	{
		wasSet = true;
		valueBool = b;
		ValueChangedEvent();
	}
	
	public bool GetValueBool()
	{
		return valueBool;
	}
	
	public void SetValueString(string s)
	{
		wasSet = true;
		valueString = s;
		ValueChangedEvent();
	}
	
	public string GetValueString()
	{
		return valueString;
	}
	
	public void ValueChangedEvent()
	{
		if (OnValueWasChanged != null)
			OnValueWasChanged(this);
	}
	
	/// <summary>
	/// Only Variable comparisons are handled, and the getter is picked by the condition's
	/// VariableData type. Bool and string accept EQ and NE, while ints accept all six operators: a
	/// value of 7 tested GT 5 is true, and tested LTE 5 is false. Any other case logs an error and
	/// returns false.
	/// </summary>
	public bool Evaluate(Condition condition)
	{
		if (condition.ConditionCompareType == ConditionCompareTypes.Variable)
		{
			if (WasSet == false)
				return false;
			
			if (condition.VariableData.DataType == VariableDataTypes.Bool)
			{
				if (condition.ConditionLogicType == ConditionLogicTypes.EQ)
				{
					return (GetValueBool() == condition.ValueBool);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.NE)
				{
					return !(GetValueBool() == condition.ValueBool);
				}
				else // UnsupportedOp
				{
					Debug.LogError("Unsupported logictype " + condition.ConditionLogicType + " for dataType bool");
					return false;
				}
			}
			else if (condition.VariableData.DataType == VariableDataTypes.Int)
			{
				if (condition.ConditionLogicType == ConditionLogicTypes.EQ)
				{
					return (GetValueInt() == condition.ValueInt);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.GT)
				{
					return (GetValueInt() > condition.ValueInt);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.GTE)
				{
					return (GetValueInt() >= condition.ValueInt);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.LT)
				{
					return (GetValueInt() < condition.ValueInt);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.LTE)
				{
					return (GetValueInt() <= condition.ValueInt);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.NE)
				{
					return !(GetValueInt() == condition.ValueInt);
				}
				else // UnsupportedOp
				{
					Debug.LogError("Unsupported logictype " + condition.ConditionLogicType + " for dataType int");
					return false;
				}
			}
			else if (condition.VariableData.DataType == VariableDataTypes.String)
			{
				if (condition.ConditionLogicType == ConditionLogicTypes.EQ)
				{
					return (GetValueString() == condition.ValueString);
				}
				else if (condition.ConditionLogicType == ConditionLogicTypes.NE)
				{
					return (GetValueString() != condition.ValueString);
				}
				else // UnsupportedOp
				{
					Debug.LogError("Unsupported logictype " + condition.ConditionLogicType + " for dataType string");
					return false;
				}
			}
			else
			{
				Debug.LogError("Unsupported dataType: " + condition.VariableData.DataType);
				return false;
			}
		}
		
		Debug.LogError("You called Evaluate() on a VariableState but the Condition wants to compare " + condition.ConditionCompareType);
		return false;
	}
}
