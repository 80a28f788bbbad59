/*
 * Drives Game Jolt sign-in through the game and checks that stat changes post scores and variable
 * changes unlock trophies only while a user is signed in. It also checks that a stat altered
 * outside ChangeStat stops both. Scores.Sent, Trophies.Sent and DataStore.Sent record the outgoing
 * requests that the assertions read. SignIn sets GAMEJOLT_USER only around one sign-in request and
 * one frame, then clears it, so no later step inherits a user from the environment.
 */
using System;
using System.Collections.Generic;
using GameJolt.API;
using UnityEngine;
using Xunit;

/// <summary>
/// Through the Game Jolt stand-in: sign-in, scores, trophies and the tampering report.
/// </summary>
public class GameJoltTests
{
    static void SignIn(string user)
    {
        Environment.SetEnvironmentVariable("GAMEJOLT_USER", user);
        GameJolt.UI.Manager.Instance.ShowSignIn(signedIn => { });
        Host.Frame(Play.Frame);
        Environment.SetEnvironmentVariable("GAMEJOLT_USER", null);
    }

    [Fact]
    public void SignInFromExtrasBlocksTheMenuUntilItAnswers()
    {
        Play.Title();
        StartWindow title = Play.StartWindow;
        Play.Key(KeyCode.S);
        Play.Key(KeyCode.Space);
        Host.PressKey(KeyCode.Space);
        Host.Frame(Play.Frame);
        // While the sign-in answer is pending, controls are blocked and menuBlocker is shown. No
        // user is set, so 0.2 seconds later the answer is a failure and the label says so.
        Assert.True(ControlSystem.IsControlBlocked);
        Assert.True(Play.Get<GameObject>(title, "menuBlocker").activeSelf);
        Play.Seconds(0.2f);
        Assert.False(ControlSystem.IsControlBlocked);
        Assert.Equal("Not signed in to Game Jolt", Play.Get<TextMesh>(title, "gamejoltText").text);

        // The variable is set only around the press that retries sign-in, and the label then names
        // the user.
        Environment.SetEnvironmentVariable("GAMEJOLT_USER", "Ruth");
        Play.Key(KeyCode.Space);
        Environment.SetEnvironmentVariable("GAMEJOLT_USER", null);
        Assert.Equal("Signed in to Game Jolt as Ruth", Play.Get<TextMesh>(title, "gamejoltText").text);
    }

    [Fact]
    public void SignedInGainsPostScoresAndTrophiesUnlock()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        Play.Game.ChangeStat(StatTypes.Wealth, 5);
        // No user is signed in yet, so the stat change sends no score.
        Assert.Empty(Scores.Sent);

        SignIn("Ruth");
        Play.Game.ChangeStat(StatTypes.Wealth, 5);
        Play.Game.ChangeStat(StatTypes.Population, 1);
        Play.Game.ChangeStat(StatTypes.Happiness, 1);
        Play.Game.ChangeStat(StatTypes.Happiness, -3);
        // Four stat changes after sign-in produce only three posts, so one of these changes posts
        // nothing. The posts are checked in the order they were sent.
        Assert.Equal(3, Scores.Sent.Count);
        Assert.Contains("to table 149995", Scores.Sent[0]);
        Assert.Contains("Citizens\" to table 149992", Scores.Sent[1]);
        Assert.Contains("to table 149994", Scores.Sent[2]);

        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), true);
        Assert.Equal(new[] { "trophy 90001 unlocked" }, Trophies.Sent);
        Play.Set(Play.Game, "wantsInput", false);
        // The ending issue is started by a private call rather than reached by play, and its
        // trophy arrives some frames later, hence the Until.
        Play.Call(Play.Game, "RunIssue", Play.Issue("TheEnding"));
        Play.Until(() => Trophies.Sent.Count == 2, true);
        Assert.Equal("trophy 90002 unlocked", Trophies.Sent[1]);
    }

    [Fact]
    public void TamperedStatIsReportedAndStopsScoresAndTrophies()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        SignIn("Ruth");
        StatState wealth = Play.Get<Dictionary<StatTypes, StatState>>(Play.Game, "statStates")[StatTypes.Wealth];
        // Writing the private amount directly makes the stored stat differ from what the game
        // tracked, and the next ChangeStat calls expose that.
        Play.Set(wealth, "amount", 9999);

        Play.Game.ChangeStat(StatTypes.Wealth, 5);
        Play.Game.ChangeStat(StatTypes.Wealth, 5);
        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), true);

        // The mismatch sets StatMismatch and sends a report naming the signed-in user. After that,
        // neither scores nor the festival trophy are sent.
        Assert.True(Play.Game.VariableSystem.GetBoolVariable(Play.Var("StatMismatch")));
        Assert.Contains("StatManipulationReport:Ruth", DataStore.Sent[0]);
        Assert.Empty(Scores.Sent);
        Assert.Empty(Trophies.Sent);
    }
}
