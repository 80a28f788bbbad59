/*
 * Owns a VariableState for each VariableData asset under Resources/GameData and relays every state
 * change as a typed event followed by a general one. Assignments go through Evaluate overloads
 * that read and write states by asset name. Conditions are checked against a state or against the
 * day number and stats held by Game.Instance.
 */
using UnityEngine;
using System.Collections.Generic;

// This class is the master controller of variables.
public class VariableSystem
{
	/// <summary>
	/// Raised with the variable's asset and its new value; OnAnyVariableChanged fires right after
	/// the typed event.
	/// </summary>
	public System.Action<VariableData,int> OnIntVariableChanged;
	public System.Action<VariableData,bool> OnBoolVariableChanged;
	public System.Action<VariableData,string> OnStringVariableChanged;
	public System.Action OnAnyVariableChanged;
	
	/// <summary>
	/// Keyed by asset name; the setters and getters below throw KeyNotFoundException for a name
	/// that was not loaded, while Evaluate(Condition) checks first.
	/// </summary>
	private Dictionary<string,VariableState> variableStates = new Dictionary<string,VariableState>();
	public Dictionary<string, VariableState> VariableStates
	{
		get { return variableStates; }
	}
	
	/// <summary>
	/// Handlers are attached after each VariableState is built, so defaults applied in its
	/// constructor raise no events here. A later asset with a repeated name replaces the earlier
	/// one in the dictionary.
	/// </summary>
	public VariableSystem()
	{
		VariableState state;
		VariableData[] datas = Resources.LoadAll<VariableData>("GameData");
		foreach (VariableData data in datas)
		{
			state = new VariableState(data);
			
			variableStates[data.name] = state;
				
			state.OnValueWasChanged += VariableWasChanged;
		}
	}
	
	/// <summary>
	/// A data type other than bool, int or string raises nothing, not even OnAnyVariableChanged.
	/// </summary>
	void VariableWasChanged(VariableState state)
	{
		if (state.Data.DataType == VariableDataTypes.Int)
		{
			if (OnIntVariableChanged != null)
				OnIntVariableChanged(state.Data, state.GetValueInt());
			
			if (OnAnyVariableChanged != null)
				OnAnyVariableChanged();
		}
		else if (state.Data.DataType == VariableDataTypes.Bool)
		{
			if (OnBoolVariableChanged != null)
				OnBoolVariableChanged(state.Data, state.GetValueBool());
			
			if (OnAnyVariableChanged != null)
				OnAnyVariableChanged();
		}
		else if (state.Data.DataType == VariableDataTypes.String)
		{
			if (OnStringVariableChanged != null)
				OnStringVariableChanged(state.Data, state.GetValueString());
			
			if (OnAnyVariableChanged != null)
				OnAnyVariableChanged();
		}
	}
	
	/// <summary>
	/// Applies assignments in list order, so a later one reads values written by earlier ones:
	/// incrementing A by 2 and then copying A into B gives B the raised value.
	/// </summary>
	public void Evaluate(VariableAssignmentList assignmentList)
	{
		for (int i = 0; i < assignmentList.Assignments.Count; i++)
		{
			Evaluate(assignmentList.Assignments[i]);
		}
	}
	
	/// <summary>
	/// SetToVal writes the stored constant and SetToVar copies another variable read as the same
	/// type. Increments and toggles read the current value first, so an int at 3 with
	/// IncrementByVal 2 becomes 5. Wrong-typed increments and toggles log an error and change
	/// nothing; an unknown assignment type is ignored.
	/// </summary>
	public void Evaluate(VariableAssignment assignment)
	{
		if (assignment.AssignmentType == VariableAssignmentLogicTypes.SetToVal)
		{
			if (assignment.VariableData.DataType == VariableDataTypes.Bool)
			{
				SetVariable(assignment.VariableData, assignment.ValueBool);
			}
			else if (assignment.VariableData.DataType == VariableDataTypes.Int)
			{
				SetVariable(assignment.VariableData, assignment.ValueInt);
			}
			else if (assignment.VariableData.DataType == VariableDataTypes.String)
			{
				SetVariable(assignment.VariableData, assignment.ValueString);
			}
		}
		else if (assignment.AssignmentType == VariableAssignmentLogicTypes.SetToVar)
		{
			if (assignment.VariableData.DataType == VariableDataTypes.Bool)
			{
				SetVariable(assignment.VariableData, GetBoolVariable(assignment.ValueVariableData));
			}
			else if (assignment.VariableData.DataType == VariableDataTypes.Int)
			{
				SetVariable(assignment.VariableData, GetIntVariable(assignment.ValueVariableData));
			}
			else if (assignment.VariableData.DataType == VariableDataTypes.String)
			{
				SetVariable(assignment.VariableData, GetStringVariable(assignment.ValueVariableData));
			}
		}
		else if (assignment.AssignmentType == VariableAssignmentLogicTypes.IncrementByVal)
		{
			if (assignment.VariableData.DataType == VariableDataTypes.Int)
			{
				SetVariable(assignment.VariableData, GetIntVariable(assignment.VariableData) + assignment.ValueInt);
			}
			else
			{
				Debug.LogError("Can't do an increment by val with a non-int variable: "+assignment.VariableData.name);
			}
		}
		else if (assignment.AssignmentType == VariableAssignmentLogicTypes.IncrementByVar)
		{
			if (assignment.VariableData.DataType == VariableDataTypes.Int)
			{
				SetVariable(assignment.VariableData, GetIntVariable(assignment.VariableData) + GetIntVariable(assignment.ValueVariableData));
			}
			else
			{
				Debug.LogError("Can't do an increment by val with a non-int variable: "+assignment.VariableData.name);
			}
		}
		else if (assignment.AssignmentType == VariableAssignmentLogicTypes.Toggle)
		{
			if (assignment.VariableData.DataType == VariableDataTypes.Bool)
			{
				SetVariable(assignment.VariableData, !GetBoolVariable(assignment.VariableData));
			}
			else
			{
				Debug.LogError("Can't do a toggle with a non-bool variable: " + assignment.VariableData.name);	
			}
		}
	}
	
	/// <summary>
	/// AllTrue stops at the first false and AnyTrue at the first true, so an empty list passes
	/// AllTrue and fails AnyTrue. Other logic types log an error and return false.
	/// </summary>
	public bool Evaluate(ConditionList conditionList)
	{
		if (conditionList.LogicType == ConditionListLogicTypes.AllTrue)
		{
			bool passedAll = true;
			for (int i = 0; i < conditionList.Conditions.Count; i++)
			{
				if (Evaluate(conditionList.Conditions[i]) == false)
				{
					passedAll = false;
					break;
				}
			}
			return passedAll;
		}
		else if (conditionList.LogicType == ConditionListLogicTypes.AnyTrue)
		{
			for (int i = 0; i < conditionList.Conditions.Count; i++)
			{
				if (Evaluate(conditionList.Conditions[i]) == true)
				{
					return true;
				}
			}
			return false;
		}
		else
		{
			Debug.LogError("Unsupported logic type: " + conditionList.LogicType);
		}
		
		return false;
	}
	
	/// <summary>
	/// Variable conditions go to the matching VariableState, and an unknown name returns false
	/// without logging. DayNum and StatType read an int from Game.Instance and compare it with
	/// ValueInt, so day 4 with GTE 3 is true. Any other compare type returns false silently.
	/// </summary>
	public bool Evaluate(Condition condition)
	{
		if (condition.ConditionCompareType == ConditionCompareTypes.Variable)
		{
			if (variableStates.ContainsKey(condition.VariableData.name))
			{
				VariableState state = variableStates[condition.VariableData.name];
				return state.Evaluate( condition );
			}
		}
		else if (condition.ConditionCompareType == ConditionCompareTypes.DayNum ||
					condition.ConditionCompareType == ConditionCompareTypes.StatType)
		{
			int val = 0;
			if (condition.ConditionCompareType == ConditionCompareTypes.DayNum)
				val = Game.Instance.DayNum;
			
			if (condition.ConditionCompareType == ConditionCompareTypes.StatType)
				val = Game.Instance.GetStat(condition.StatType);
			
			if (condition.ConditionLogicType == ConditionLogicTypes.EQ)
			{
				return (val == condition.ValueInt);
			}
			else if (condition.ConditionLogicType == ConditionLogicTypes.GT)
			{
				return (val > condition.ValueInt);
			}
			else if (condition.ConditionLogicType == ConditionLogicTypes.GTE)
			{
				return (val >= condition.ValueInt);
			}
			else if (condition.ConditionLogicType == ConditionLogicTypes.LT)
			{
				return (val < condition.ValueInt);
			}
			else if (condition.ConditionLogicType == ConditionLogicTypes.LTE)
			{
				return (val <= condition.ValueInt);
			}
			else if (condition.ConditionLogicType == ConditionLogicTypes.NE)
			{
				return !(val == condition.ValueInt);
			}
			else // UnsupportedOp
			{
				Debug.LogError("Unsupported logictype " + condition.ConditionLogicType + " for dataType int");
				return false;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Each setter fires the state's change event and so the events above, even when the value is
	/// unchanged.
	/// </summary>
	public void SetVariable(VariableData data, int valueInt)
	{
		VariableState state = variableStates[data.name];
		
		state.SetValueInt(valueInt);
	}
	
	public void SetVariable(VariableData data, bool valueBool)
	{
		VariableState state = variableStates[data.name];
		
		state.SetValueBool(valueBool);
	}
	
	public void SetVariable(VariableData data, string valueString)
	{
		VariableState state = variableStates[data.name];
		
		state.SetValueString(valueString);
	}
	
	/// <summary>
	/// Reads the slot of the requested type whatever the variable's DataType, so reading a bool
	/// variable as an int returns that slot's content, 0 by default.
	/// </summary>
	public int GetIntVariable(VariableData data)
	{
		return variableStates[data.name].GetValueInt();
	}
	
	public bool GetBoolVariable(VariableData data)
	{
		return variableStates[data.name].GetValueBool();
	}
	
	public string GetStringVariable(VariableData data)
	{
		return variableStates[data.name].GetValueString();
	}
}
