/*
 * Exercises VariableSystem on its own: assignment lists that set, copy, increment and toggle, and
 * single conditions and condition lists over int, bool and string variables. Assign, When and List
 * build VariableAssignment, Condition and ConditionList objects through their InternalSet methods,
 * so each case fits in one line. Variables are looked up by name with Play.Var. Each test gets a
 * fresh system because xUnit creates a new instance per test.
 */
using UnityEngine;
using Xunit;

public class VariableSystemTests
{
    readonly VariableSystem system = new VariableSystem();

    /// <summary>
    /// Value kinds a case does not use keep their defaults. A null fromVariable leaves the
    /// assignment with no source variable.
    /// </summary>
    static VariableAssignment Assign(string variable, VariableAssignmentLogicTypes type, int valueInt = 0, bool valueBool = false, string valueString = "", string fromVariable = null)
    {
        VariableAssignment assignment = new VariableAssignment();
        assignment.InternalSetVariableData(Play.Var(variable));
        assignment.InternalSetAssignmentType(type);
        assignment.InternalSetValueInt(valueInt);
        assignment.InternalSetValueBool(valueBool);
        assignment.InternalSetValueString(valueString);
        assignment.InternalSetValueVariableData(fromVariable == null ? null : Play.Var(fromVariable));
        return assignment;
    }

    /// <summary>
    /// Each test passes only the value that matches the variable's kind and leaves the others at
    /// their defaults.
    /// </summary>
    static Condition When(VariableData variable, ConditionLogicTypes logic, int valueInt = 0, bool valueBool = false, string valueString = "")
    {
        Condition condition = new Condition();
        condition.InternalSetConditionCompareType(ConditionCompareTypes.Variable);
        condition.InternalSetConditionLogicType(logic);
        condition.InternalSetVariableData(variable);
        condition.InternalSetValueInt(valueInt);
        condition.InternalSetValueBool(valueBool);
        condition.InternalSetValueString(valueString);
        return condition;
    }

    /// <summary>
    /// A list with no conditions still carries a logic type, and that type alone decides its
    /// result.
    /// </summary>
    static ConditionList List(ConditionListLogicTypes logic, params Condition[] conditions)
    {
        ConditionList list = new ConditionList();
        list.InternalSetLogicType(logic);
        list.Conditions.AddRange(conditions);
        return list;
    }

    [Fact]
    public void AssignmentsSetCopyIncrementAndToggle()
    {
        int changes = 0;
        system.OnAnyVariableChanged += () => changes++;
        VariableAssignmentList list = new VariableAssignmentList();
        // TaxRaises becomes 3, then 5. DayOfWeek copies 5, then adds TaxRaises again for 10.
        // FestivalHeld is set true, copied into BanditsSighted, then toggled to false, while the
        // copy stays true. Each of the eight assignments raises OnAnyVariableChanged once.
        list.Assignments.Add(Assign("TaxRaises", VariableAssignmentLogicTypes.SetToVal, valueInt: 3));
        list.Assignments.Add(Assign("TaxRaises", VariableAssignmentLogicTypes.IncrementByVal, valueInt: 2));
        list.Assignments.Add(Assign("DayOfWeek", VariableAssignmentLogicTypes.SetToVar, fromVariable: "TaxRaises"));
        list.Assignments.Add(Assign("DayOfWeek", VariableAssignmentLogicTypes.IncrementByVar, fromVariable: "TaxRaises"));
        list.Assignments.Add(Assign("FestivalHeld", VariableAssignmentLogicTypes.SetToVal, valueBool: true));
        list.Assignments.Add(Assign("BanditsSighted", VariableAssignmentLogicTypes.SetToVar, fromVariable: "FestivalHeld"));
        list.Assignments.Add(Assign("FestivalHeld", VariableAssignmentLogicTypes.Toggle));
        list.Assignments.Add(Assign("NorthernAlliance", VariableAssignmentLogicTypes.SetToVal, valueString: "friend"));

        system.Evaluate(list);

        Assert.Equal(5, system.GetIntVariable(Play.Var("TaxRaises")));
        Assert.Equal(10, system.GetIntVariable(Play.Var("DayOfWeek")));
        Assert.False(system.GetBoolVariable(Play.Var("FestivalHeld")));
        Assert.True(system.GetBoolVariable(Play.Var("BanditsSighted")));
        Assert.Equal("friend", system.GetStringVariable(Play.Var("NorthernAlliance")));
        Assert.Equal(8, changes);
    }

    [Fact]
    public void WrongTypedIncrementsAndTogglesChangeNothing()
    {
        // An increment aimed at a bool leaves FestivalHeld unset. A toggle aimed at an int leaves
        // TaxRaises at its default of 0.
        system.Evaluate(Assign("FestivalHeld", VariableAssignmentLogicTypes.IncrementByVal, valueInt: 1));
        system.Evaluate(Assign("TaxRaises", VariableAssignmentLogicTypes.Toggle));

        Assert.False(system.VariableStates["FestivalHeld"].WasSet);
        Assert.Equal(0, system.GetIntVariable(Play.Var("TaxRaises")));
    }

    [Fact]
    public void IntConditionsCompareEachWay()
    {
        system.SetVariable(Play.Var("TaxRaises"), 2);
        VariableData taxes = Play.Var("TaxRaises");

        // With TaxRaises at 2, each operator is tested at the boundary: GT 2 and LT 2 are false,
        // while GTE 2 and LTE 2 are true.
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.EQ, 2)));
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.NE, 3)));
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.GT, 1)));
        Assert.False(system.Evaluate(When(taxes, ConditionLogicTypes.GT, 2)));
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.GTE, 2)));
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.LT, 3)));
        Assert.False(system.Evaluate(When(taxes, ConditionLogicTypes.LT, 2)));
        Assert.True(system.Evaluate(When(taxes, ConditionLogicTypes.LTE, 2)));
    }

    [Fact]
    public void BoolAndStringConditionsTakeOnlyEqualityOperators()
    {
        system.SetVariable(Play.Var("BanditsSighted"), true);
        system.SetVariable(Play.Var("NorthernAlliance"), "rival");

        Assert.True(system.Evaluate(When(Play.Var("BanditsSighted"), ConditionLogicTypes.EQ, valueBool: true)));
        Assert.True(system.Evaluate(When(Play.Var("BanditsSighted"), ConditionLogicTypes.NE, valueBool: false)));
        // Ordering operators on bools and strings are false even where an ordinal comparison would
        // hold, since "rival" sorts before "s".
        Assert.False(system.Evaluate(When(Play.Var("BanditsSighted"), ConditionLogicTypes.GT, valueBool: false)));
        Assert.True(system.Evaluate(When(Play.Var("NorthernAlliance"), ConditionLogicTypes.EQ, valueString: "rival")));
        Assert.True(system.Evaluate(When(Play.Var("NorthernAlliance"), ConditionLogicTypes.NE, valueString: "friend")));
        Assert.False(system.Evaluate(When(Play.Var("NorthernAlliance"), ConditionLogicTypes.LT, valueString: "s")));
    }

    [Fact]
    public void UnsetAndUnknownVariablesFailEveryCondition()
    {
        VariableData unknown = new VariableData();

        // An unset bool fails both EQ false and NE true, so unset is not read as false. A
        // VariableData the system does not know fails as well.
        Assert.False(system.Evaluate(When(Play.Var("FestivalHeld"), ConditionLogicTypes.EQ, valueBool: false)));
        Assert.False(system.Evaluate(When(Play.Var("FestivalHeld"), ConditionLogicTypes.NE, valueBool: true)));
        Assert.False(system.Evaluate(When(unknown, ConditionLogicTypes.EQ)));
        // HappinessThreshold is never set here yet equals 50, so a variable with a starting value
        // does not fail.
        Assert.True(system.Evaluate(When(Play.Var("HappinessThreshold"), ConditionLogicTypes.EQ, 50)));
    }

    [Fact]
    public void ConditionListsNeedAllOrAny()
    {
        Condition yes = When(Play.Var("PlayerIsMale"), ConditionLogicTypes.EQ, valueBool: true);
        Condition no = When(Play.Var("PlayerIsMale"), ConditionLogicTypes.EQ, valueBool: false);

        // An empty AllTrue list is true and an empty AnyTrue list is false, as with an empty all
        // or any.
        Assert.True(system.Evaluate(List(ConditionListLogicTypes.AllTrue)));
        Assert.False(system.Evaluate(List(ConditionListLogicTypes.AnyTrue)));
        // yes and no are opposites, so AllTrue fails and AnyTrue holds in either order. The last
        // list holds because PlayerIsMale starts out true in a fresh system.
        Assert.False(system.Evaluate(List(ConditionListLogicTypes.AllTrue, yes, no)));
        Assert.True(system.Evaluate(List(ConditionListLogicTypes.AnyTrue, no, yes)));
        Assert.True(system.Evaluate(List(ConditionListLogicTypes.AllTrue, yes, yes)));
    }
}
