/*
 * Holds one stat's current value and its running change for the day, and checks that value's
 * consistency. SetToAmount stores a shadow equal to amount plus 3, and ChangeByAmount compares
 * against it before each change. A mismatch means amount changed without SetToAmount. It is
 * logged, reported to the Game Jolt data store under the signed-in user's name if any, and
 * recorded in the given variable, and the change still applies.
 */
using System;
using UnityEngine;
using GameJolt.API.Core;
using GameJolt.API;

public class StatState
{
    #region Fields
    private StatSystem system;
    /// <summary>
    /// Both fields start at 0, but a consistent pair needs lastAmt = amount + 3. SetToAmount must
    /// therefore run before the first ChangeByAmount, or that first change is flagged.
    /// </summary>
    private int amount = 0;
    private int dailyChange = 0;
    private int lastAmt = 0;
    #endregion

    #region Constructors and Initializers
    public StatState(StatSystem _system)
    {
        system = _system;
    }
    #endregion

    #region Properties
    public StatSystem System
    {
        get { return system; }
    }

    public int Amount
    {
        get { return amount; }
    }
    public int DailyChange
    {
        get { return dailyChange; }
    }
    #endregion

    #region Methods
    public void ChangeByAmount(int amt, VariableSystem varSystem, VariableData mismatchVar)
    {
        // Every change is added to the daily total, flagged or not, until ResetDailyChange zeroes
        // it.
        dailyChange += amt;

        if(amount + 3 != lastAmt)
        {
            Debug.Log("Amount mismatch");

            var gameJoltLoadedCurrentUser = MonoSingleton<Manager>.Instance.CurrentUser != null;
            if (gameJoltLoadedCurrentUser)
            {
                var gameJoltComment = "StatManipulationReport:" + MonoSingleton<Manager>.Instance.CurrentUser.Name;
                var gameJoltMessage = "User " + MonoSingleton<Manager>.Instance.CurrentUser.Name+ " manipulated their " + system.Type.ToString() + " stat, disqualified from leaderboards.";

                // The upload's result is ignored.
                GameJolt.API.DataStore.Set(gameJoltComment, gameJoltMessage, true, (bool success) =>
                {

                });
            }

            varSystem.SetVariable(mismatchVar, true);
        }

        SetToAmount(amount + amt);
    }
    public void SetToAmount(int amt)
    {
        amount = amt;

        lastAmt = amt + 3;
    }
    public void ResetDailyChange()
    {
        SetDailyChange(0);
    }
    public void SetDailyChange(int amt)
    {
        dailyChange = amt;
    }
    #endregion
}
