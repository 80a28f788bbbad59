/*
 * Plays a reign into the autosave and back out through Continue. Also checks how the title reacts
 * to complete, older and unreadable saves, and that losing deletes the save. Stat reads a private
 * StatState straight from Game, so saved and restored values can be compared exactly. Rewrite
 * reads the autosave into a SaveFile, edits it and writes it back as JSON through WriteSave, which
 * lets a test plant values the game would not write itself. Play.Title(true) reloads the title,
 * where the save is read again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The autosave, Continue, and losing.
/// </summary>
public class SaveGameTests
{
    static StatState Stat(StatTypes type)
    {
        // Throws KeyNotFoundException if the game holds no state for that stat type.
        return Play.Get<System.Collections.Generic.Dictionary<StatTypes, StatState>>(Play.Game, "statStates")[type];
    }

    // Rewrites the autosave, as an older or other game would have left it.
    static void Rewrite(System.Action<SaveFile> change)
    {
        // GetSaveData returns null for an unreadable file, so Rewrite needs a readable save to
        // exist first.
        SaveFile save = SaveLoad.GetSaveData();
        change(save);
        SaveLoad.WriteSave(JsonUtility.ToJson(save));
    }

    [Fact]
    public void ContinueRestoresTheAutosavedReign()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        // A set variable, a seen result and an answered issue give each part of the save something
        // to restore.
        Play.Game.VariableSystem.SetVariable(Play.Var("TaxRaises"), 1);
        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), true);
        Play.Get<ResultsWindow>(Play.Game, "resultsWindow").RunResults();
        Play.Key(KeyCode.Space);
        Play.Force("MillStones");
        Play.Key(KeyCode.Y);
        Play.Until(Play.Asked, true);
        // The snapshot is taken after the answer, when the autosave holds one completed issue for
        // day 1.
        int[] stats = { Stat(StatTypes.Happiness).Amount, Stat(StatTypes.Population).Amount, Stat(StatTypes.Wealth).Amount, Stat(StatTypes.Wealth).DailyChange };
        SaveFile saved = SaveLoad.GetSaveData();

        Play.Title(true);
        Assert.Equal("Day 1", Play.Get<TextMesh>(Play.StartWindow, "continueDayLabel").text);
        Play.Key(KeyCode.Space, 0.1f);

        Assert.Equal(1, Play.Game.DayNum);
        Assert.Equal(1, Play.Get<int>(Play.Game, "issuesCompletedToday"));
        // The stats, including Wealth's daily change, must come back exactly. The issue lists are
        // compared by name and in their saved order.
        Assert.Equal(stats, new[] { Stat(StatTypes.Happiness).Amount, Stat(StatTypes.Population).Amount, Stat(StatTypes.Wealth).Amount, Stat(StatTypes.Wealth).DailyChange });
        Assert.Equal(1, Play.Game.VariableSystem.GetIntVariable(Play.Var("TaxRaises")));
        Assert.Equal(saved.recentIssues, Play.Game.RecentIssues.Select(i => i.name));
        Assert.Equal(saved.currentPossibleIssues, Play.Game.CurrentPossibleIssues.Select(i => i.name));
        // The result seen before saving comes back as the only one already seen.
        Assert.Equal("FestivalRemembered", Play.Get<ResultsWindow>(Play.Game, "resultsWindow").ResultsAlreadySeen.Single().name);
        Play.Until(Play.Asked, true);
    }

    [Fact]
    public void FollowUpResumesAfterLoading()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        Play.Force("SendScouts");
        Play.Key(KeyCode.Y);
        // The save is made while the Refugees follow-up is being asked. After Continue, the same
        // issue is active again and BanditsSighted is still true.
        Play.Until(() => Play.Active == Play.Issue("Refugees") && Play.Asked(), true);

        Play.Title(true);
        Play.Key(KeyCode.Space);
        Play.Until(Play.Asked, true);

        Assert.Equal(Play.Issue("Refugees"), Play.Active);
        Assert.True(Play.Game.VariableSystem.GetBoolVariable(Play.Var("BanditsSighted")));
    }

    [Fact]
    public void TitleMarksACompleteReignAndWarnsOfOtherVersions()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        // With GameProgression set to -1 in the save, the title shows completeGameIcon.
        Rewrite(save => save.variableStates.Single(v => v.variableID == "GameProgression").vInt = -1);
        Play.Title(true);
        Assert.True(Play.Get<GameObject>(Play.StartWindow, "completeGameIcon").activeSelf);

        // An older saveFileVersion hides Continue and shows a warning naming the save's game
        // version.
        Rewrite(save => { save.saveFileVersion = 0; save.gameVersionString = "0.9.0"; });
        Play.Title(true);
        Assert.False(Play.Get<MenuButton>(Play.StartWindow, "continueButton").gameObject.activeSelf);
        Assert.True(Play.Get<GameObject>(Play.StartWindow, "oldSaveVersion").activeSelf);
        Assert.Contains("( 0.9.0 )", Play.Get<TextMesh>(Play.StartWindow, "oldSaveVersionLabel").text);

        // An unreadable file still shows the warning but hides the version label, since there is
        // no version to name.
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "save.dat"), "garbage");
        Play.Title(true);
        Assert.True(Play.Get<GameObject>(Play.StartWindow, "oldSaveVersion").activeSelf);
        Assert.False(Play.Get<TextMesh>(Play.StartWindow, "oldSaveVersionLabel").gameObject.activeSelf);
    }

    [Fact]
    public void NamesTheGameNoLongerHasAreDropped()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        Rewrite(save =>
        {
            // None of these names exist in the game. Loading has to drop them rather than leave
            // nulls in the issue list, keep an unknown result, or add an unknown variable.
            save.currentPossibleIssues = new[] { "MillStones", "LostIssue" };
            save.resultsAlreadySeen = new[] { "LostResult" };
            save.queuedFollowupIssue = "LostFollowUp";
            save.variableStates = save.variableStates.Concat(new[] { new SaveFile.VariableStateSave { variableID = "LostVariable", wasSet = true } }).ToArray();
        });

        Play.Title(true);
        Play.Key(KeyCode.Space);
        Play.Until(Play.Asked, true);

        Assert.DoesNotContain(Play.Game.CurrentPossibleIssues, i => i == null);
        Assert.Empty(Play.Get<ResultsWindow>(Play.Game, "resultsWindow").ResultsAlreadySeen);
        Assert.False(Play.Game.VariableSystem.VariableStates.ContainsKey("LostVariable"));
    }

    [Fact]
    public void LosingDeletesTheSaveAndReturnsToTheTitle()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        Game lost = Play.Game;
        // ControlSystem's private static instance is kept so the test can show that losing reuses
        // it rather than building a new one.
        object controls = typeof(ControlSystem).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);

        // A drop far larger than the population stops at 0, opens loseWindow and deletes the
        // autosave at once.
        Play.Game.ChangeStat(StatTypes.Population, -1000);
        Assert.Equal(0, Play.Game.GetStat(StatTypes.Population));
        Assert.True(Play.Get<GameObject>(Play.Game, "loseWindow").activeSelf);
        Assert.Equal(SaveLoad.ExistingSaveTypes.NoSave, SaveLoad.DoesSaveFileExist());

        Play.Click(Play.Get<MenuButton>(Play.Game, "mouseLoseButton"));
        // The lose button builds a new Game and returns to the title, where Continue is hidden
        // because the save is gone.
        Assert.NotSame(lost, Play.Game);
        Assert.True(Play.StartWindow.gameObject.activeSelf);
        Assert.Same(controls, typeof(ControlSystem).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
        Assert.False(Play.Get<MenuButton>(Play.StartWindow, "continueButton").gameObject.activeSelf);
    }

    [Fact]
    public void LosingInTheAnswersDialogEndsPlay()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        // After this cut, answering No to CityWalls ends play while the answers dialog is still
        // open.
        Play.Game.ChangeStat(StatTypes.Population, -98);
        Play.Force("CityWalls");

        Play.Key(KeyCode.N, 3f);
        Assert.True(Play.Get<GameObject>(Play.Game, "loseWindow").activeSelf);
        Play.Click(Play.Get<MenuButton>(Play.Get<DialogWindow>(Play.Game, "dialogWindow"), "mouseButton"));
        Play.Seconds(3f);

        // After the dialog is clicked through, CityWalls is still the active issue and no save has
        // been written again.
        Assert.Same(Play.Issue("CityWalls"), Play.Active);
        Assert.Equal(SaveLoad.ExistingSaveTypes.NoSave, SaveLoad.DoesSaveFileExist());
    }
}
