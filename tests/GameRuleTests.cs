/*
 * Tests how the next issue is drawn and how one-shot and recent issues are kept out. Also covers
 * how follow-ups choose their speaker, how a result is shown only once, and how the day summary
 * moves the population. Draw calls Game's private GetNextIssue by reflection, so the draw can be
 * repeated many times without playing through issues. Private fields are read and set through
 * Play.Get and Play.Set between frames advanced by Play.Key, Play.Until and Play.Seconds.
 */
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of issues and days: drawing issues, follow-ups, results and the day summary.
/// </summary>
public class GameRuleTests
{
    /// <summary>
    /// xUnit runs this constructor before every test, so each one begins with a fresh reign already
    /// at its first question.
    /// </summary>
    public GameRuleTests()
    {
        Play.Reign();
        Play.Until(Play.Asked, true);
    }

    static IssueData Draw()
    {
        return (IssueData)Play.Call(Play.Game, "GetNextIssue");
    }

    [Fact]
    public void DrawTakesTopThenHighThenTheRestByConditions()
    {
        // Day 2 with BanditsSighted set makes NorthernEnvoy the draw. Once it is removed from both
        // lists, BanditRaid is drawn next.
        Play.Set(Play.Game, "dayNum", 2);
        Play.Game.VariableSystem.SetVariable(Play.Var("BanditsSighted"), true);
        Assert.Equal(Play.Issue("NorthernEnvoy"), Draw());

        Play.Game.AllPossibleIssues.Remove(Play.Issue("NorthernEnvoy"));
        Play.Game.CurrentPossibleIssues.Remove(Play.Issue("NorthernEnvoy"));
        Assert.Equal(Play.Issue("BanditRaid"), Draw());

        Play.Game.VariableSystem.SetVariable(Play.Var("BanditsSighted"), false);
        // With BanditsSighted false, fifty draws give only normal-priority issues, and BanditRaid
        // is no longer in the current pool.
        for (int i = 0; i < 50; i++)
        {
            Assert.Equal(IssuePriorityLevels.Normal, Draw().Priority);
        }
        Assert.DoesNotContain(Play.Issue("BanditRaid"), Play.Game.CurrentPossibleIssues);
    }

    [Fact]
    public void OneShotIssueNeverReturns()
    {
        Play.Force("HarvestFestival");

        // Forcing the one-shot issue removes it from AllPossibleIssues, so none of the fifty later
        // draws can return it.
        Assert.DoesNotContain(Play.Issue("HarvestFestival"), Play.Game.AllPossibleIssues);
        for (int i = 0; i < 50; i++)
        {
            Assert.NotEqual(Play.Issue("HarvestFestival"), Draw());
        }
    }

    [Fact]
    public void RecentIssuesAndTheirCharactersAreAvoided()
    {
        // The recent list is reset to exactly two issues, and a repeat counts as any draw whose
        // character matches either issue's character.
        Play.Game.RecentIssues.Clear();
        Play.Game.RecentIssues.Add(Play.Issue("MillStones"));
        Play.Game.RecentIssues.Add(Play.Issue("CityWalls"));
        int repeats = 0;
        for (int i = 0; i < 50; i++)
        {
            CharacterData who = Draw().CharacterData;
            if (who == Play.Issue("MillStones").CharacterData || who == Play.Issue("CityWalls").CharacterData)
            {
                repeats++;
            }
        }

        // Ten redraws leave about one chance in two thousand of a repeat.
        Assert.InRange(repeats, 0, 1);
    }

    [Fact]
    public void FollowUpKeepsTheSameCharacterOrSendsInAnother()
    {
        Play.Force("TradeRoute");
        NPC merchant = Play.Get<NPC>(Play.Game, "activeNPC");
        // Answering yes leads into CaravanReturns, and the same NPC object stays on screen.
        Play.Key(KeyCode.Y);
        Play.Until(() => Play.Active == Play.Issue("CaravanReturns"), true);
        Assert.Same(merchant, Play.Get<NPC>(Play.Game, "activeNPC"));

        Play.Force("SendScouts");
        NPC captain = Play.Get<NPC>(Play.Game, "activeNPC");
        Play.Key(KeyCode.Y);
        Play.Until(() => Play.Active == Play.Issue("Refugees") && Play.Asked(), true);
        // After SendScouts, the captain reference compares equal to null while a different NPC is
        // active for Refugees.
        Assert.True(captain == null);
        Assert.NotNull(Play.Get<NPC>(Play.Game, "activeNPC"));
    }

    [Fact]
    public void AResultIsShownOnce()
    {
        ResultsWindow results = Play.Get<ResultsWindow>(Play.Game, "resultsWindow");
        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), true);

        // FestivalHeld makes RunResults show the festival line. After Space closes the window, a
        // second RunResults finds that result already seen, stays hidden and leaves a single
        // entry.
        results.RunResults();
        Play.Seconds(0.2f);
        Assert.Equal("The harvest festival is the talk of the city.", Play.Get<TextMesh>(results, "resultLabel").text);
        Play.Key(KeyCode.Space);
        Assert.False(results.gameObject.activeSelf);

        results.RunResults();
        Assert.False(results.gameObject.activeSelf);
        Assert.Single(results.ResultsAlreadySeen);
    }

    [Fact]
    public void DaySummaryGrowsOrShrinksThePopulationAgainstTheThreshold()
    {
        DaySummaryWindow summary = Play.Get<DaySummaryWindow>(Play.Game, "daySummaryWindow");
        int population = Play.Game.GetStat(StatTypes.Population);
        // Happiness raised by 30 sits above the threshold, so ending the day grows the population
        // by 16 to 20. Happiness lowered by 80 then shrinks it by 20 to 23 and shows the sad
        // label.
        Play.Game.ChangeStat(StatTypes.Happiness, 30);

        summary.DayEnded(0, 0, 0, 1);
        Play.Until(() => Play.Get<bool>(summary, "waitingForInput"));
        Assert.InRange(Play.Game.GetStat(StatTypes.Population) - population, 16, 20);
        Play.Key(KeyCode.Space);

        population = Play.Game.GetStat(StatTypes.Population);
        Play.Game.ChangeStat(StatTypes.Happiness, -80);
        summary.DayEnded(0, 0, 0, 1);
        Play.Until(() => Play.Get<bool>(summary, "waitingForInput"));
        Assert.InRange(population - Play.Game.GetStat(StatTypes.Population), 20, 23);
        Assert.Equal("People are sad, \nthe city is shrinking!", Play.Get<TextMesh>(summary, "resultLabel").text);
    }

    [Fact]
    public void ContinueSkipsTheTypingOfALine()
    {
        Play.Set(Play.Game, "wantsInput", false);
        Play.Call(Play.Game, "RunIssue", Play.Issue("MillStones"));
        TextMeshPro speech = Play.Get<TextMeshPro>(Play.Get<DialogWindow>(Play.Game, "dialogWindow"), "descriptionText");
        // While the line is still being typed, the untyped part is wrapped in a color tag. Space
        // then shows the whole line plainly.
        Play.Until(() => speech.text != null && speech.text.StartsWith("Go"));
        Assert.Contains("<color=#00000000>", speech.text);

        Play.Key(KeyCode.Space, Play.Frame * 2);
        Assert.Equal("Good morrow, Sire!", speech.text);
    }
}
