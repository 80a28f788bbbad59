/*
 * Plays the scene from the title screen through menu navigation by keys, a new game started over
 * an existing save, the queen's first day, one answer's stat effects, and a full day ending in
 * results and the day summary. Menu reads a MenuController from a private StartWindow field by
 * name and returns its GameObject, so a test can check which menu is active. Keys are sent with
 * Play.Key, and the scene is advanced with Play.Until or Play.Seconds before each group of
 * assertions.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Through the example's scene: the title, a new reign, an issue, the end of a day.
/// </summary>
public class GameTests
{
    static GameObject Menu(string name)
    {
        return Play.Get<MenuController>(Play.StartWindow, name).gameObject;
    }

    [Fact]
    public void TitleMenuNavigatesByKeys()
    {
        Play.Title();
        Assert.Equal("Version 1.0.0", Play.Get<TextMesh>(Play.StartWindow, "versionText").text);
        // On a fresh title there is no save, so Continue is hidden.
        Assert.False(Play.Get<MenuButton>(Play.StartWindow, "continueButton").gameObject.activeSelf);

        // S then Return opens Extras, Backspace returns to the main menu, Space opens the gender
        // menu and N backs out again.
        Play.Key(KeyCode.S);
        Play.Key(KeyCode.Return);
        Assert.True(Menu("extrasSubMenu").activeSelf);
        Play.Key(KeyCode.Backspace);
        Assert.True(Menu("mainMenu").activeSelf);
        Play.Key(KeyCode.Space);
        Assert.True(Menu("newgameGenderMenu").activeSelf);
        Play.Key(KeyCode.N);
        Assert.True(Menu("mainMenu").activeSelf);

        Play.Key(KeyCode.UpArrow);
        // Up then Space picks the quit entry, which sets Host.QuitRequested.
        Play.Key(KeyCode.Space);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void NewGameOverASaveAsksFirst()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        // The reign's autosave makes Continue visible on the reloaded title, and starting a new
        // game then opens a confirming submenu.
        Play.Title(true);
        Assert.True(Play.Get<MenuButton>(Play.StartWindow, "continueButton").gameObject.activeSelf);

        Play.Key(KeyCode.S);
        Play.Key(KeyCode.Space);
        Assert.True(Menu("newgameSubMenu").activeSelf);
        Play.Key(KeyCode.Backspace);
        Assert.True(Menu("mainMenu").activeSelf);
        Assert.Equal(SaveLoad.ExistingSaveTypes.SaveExistsCorrectVersion, SaveLoad.DoesSaveFileExist());
        // The save is replaced with an empty one at day 4, so the final dayNum of 1 proves that
        // the confirmed new game overwrote it.
        SaveLoad.WriteSave(SaveLoad.GenerateSaveJSON(new IssueData[0], new IssueData[0], new IssueData[0], new ResultData[0], 4, 2, null, new Dictionary<StatTypes, StatState>(), Play.Game.VariableSystem));
        Play.Key(KeyCode.S);
        Play.Key(KeyCode.Space);
        // The second Space confirms starting over, which leads to the gender menu.
        Play.Key(KeyCode.Space);
        Assert.True(Menu("newgameGenderMenu").activeSelf);
        Play.Key(KeyCode.Space);
        Play.Until(Play.Asked, true);
        Assert.Equal(1, SaveLoad.GetSaveData().dayNum);
    }

    [Fact]
    public void QueenStartsDayOneWithHerWords()
    {
        Play.Reign(false);
        Play.Until(Play.Asked, true);

        Assert.Equal(1, Play.Game.DayNum);
        Assert.False(Play.StartWindow.gameObject.activeSelf);
        // Reign(false) starts the queen's reign, so PlayerIsMale is false and her opening line
        // contains no bracket and no Sire.
        Assert.False(Play.Game.VariableSystem.GetBoolVariable(Play.Var("PlayerIsMale")));
        string speech = Play.Get<TextMeshPro>(Play.Get<DialogWindow>(Play.Game, "dialogWindow"), "descriptionText").text;
        Assert.DoesNotContain("[", speech);
        Assert.DoesNotContain("Sire", speech);
    }

    [Fact]
    public void AnAnswerAppliesItsBranch()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
        IssueData issue = Play.Active;
        // Stats are recorded before answering No, so each effect can be checked as its old value
        // plus ChangeAmount after three seconds of playback.
        Dictionary<StatTypes, int> before = new[] { StatTypes.Happiness, StatTypes.Population, StatTypes.Wealth }.ToDictionary(t => t, Play.Game.GetStat);

        Play.Click(Play.Get<MenuButton>(Play.Game, "mouseNoButton"));
        Play.Seconds(3f);

        foreach (IssueStatEffect effect in issue.IssueNoDialog.StatResults)
        {
            Assert.Equal(before[effect.StatType] + effect.ChangeAmount, Play.Game.GetStat(effect.StatType));
        }
        TextMeshPro speech = Play.Get<TextMeshPro>(Play.Get<DialogWindow>(Play.Game, "dialogWindow"), "descriptionText");
        // The dialog now shows one of the No branch's lines.
        Assert.Contains(speech.text, issue.IssueNoDialog.Lines.Select(l => l.DialogText));
    }

    [Fact]
    public void FiveIssuesEndTheDayWithNewsAndSummary()
    {
        Play.Reign();
        // A TaxRaises of 2 brings TaxGrumbling among the results seen during the day.
        Play.Game.VariableSystem.SetVariable(Play.Var("TaxRaises"), 2);
        Play.Day();

        DaySummaryWindow summary = Play.Get<DaySummaryWindow>(Play.Game, "daySummaryWindow");
        Assert.Contains(Resources.Load<ResultData>("GameData/Results/TaxGrumbling"), Play.Get<ResultsWindow>(Play.Game, "resultsWindow").ResultsAlreadySeen);
        Assert.Equal("Day 1 complete!", Play.Get<TextMesh>(summary, "dayNumLabel").text);
        // Space on the summary moves on to day 2.
        Play.Key(KeyCode.Space);
        Assert.Equal(2, Play.Game.DayNum);
    }
}
