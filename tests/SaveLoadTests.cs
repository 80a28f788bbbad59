/*
 * Checks SaveLoad's file handling directly, without playing. A save built by GenerateSaveJSON is
 * written, shown not to be plain text, and read back field by field. DoesSaveFileExist is checked
 * for no save, this version and another version. Save builds a fixed state of one stat, one
 * variable, a few issues and one result, with only the day number varying. folder is the save
 * directory from Play.SaveFolder, where save.dat is read or overwritten directly.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    readonly string folder = Play.SaveFolder();

    static string Save(int day)
    {
        VariableSystem variables = new VariableSystem();
        variables.SetVariable(Play.Var("TaxRaises"), 4);
        Dictionary<StatTypes, StatState> stats = new Dictionary<StatTypes, StatState>();
        stats[StatTypes.Wealth] = new StatState(new StatSystem());
        stats[StatTypes.Wealth].SetToAmount(70);
        stats[StatTypes.Wealth].SetDailyChange(-5);
        ResultData[] seen = { Resources.Load<ResultData>("GameData/Results/BanditsNear") };
        // The arguments, as the read-back shows, are the one-shot issues seen, the current
        // possible issues, an empty list, the results seen, the day, the issues completed today, a
        // null follow-up, the stats and the variables.
        return SaveLoad.GenerateSaveJSON(new[] { Play.Issue("HarvestFestival") }, new[] { Play.Issue("MillStones"), Play.Issue("CityWalls") }, new IssueData[0], seen, day, 3, null, stats, variables);
    }

    [Fact]
    public void SaveIsEncryptedAndReadBack()
    {
        SaveLoad.WriteSave(Save(4));

        // The raw file must not contain an issue name, so the JSON is not stored as plain text.
        Assert.DoesNotContain("HarvestFestival", File.ReadAllText(Path.Combine(folder, "save.dat")));
        SaveFile save = SaveLoad.GetSaveData();
        Assert.Equal(4, save.dayNum);
        Assert.Equal(3, save.issuesCompletedToday);
        Assert.Equal(new[] { "HarvestFestival" }, save.oneShotIssuesSeen);
        Assert.Equal(new[] { "MillStones", "CityWalls" }, save.currentPossibleIssues);
        Assert.Equal(new[] { "BanditsNear" }, save.resultsAlreadySeen);
        // The null follow-up is read back as an empty string.
        Assert.Equal("", save.queuedFollowupIssue);
        Assert.Equal("Wealth", save.statStates[0].statType);
        Assert.Equal(70, save.statStates[0].amount);
        Assert.Equal(-5, save.statStates[0].dailyChange);
        SaveFile.VariableStateSave taxes = System.Array.Find(save.variableStates, v => v.variableID == "TaxRaises");
        Assert.True(taxes.wasSet);
        Assert.Equal(4, taxes.vInt);
        Assert.Equal("1.0.0", save.gameVersionString);
    }

    [Fact]
    public void VersionCheckTellsNoSaveThisVersionAndAnother()
    {
        Assert.Equal(SaveLoad.ExistingSaveTypes.NoSave, SaveLoad.DoesSaveFileExist());

        SaveLoad.WriteSave(Save(1));
        Assert.Equal(SaveLoad.ExistingSaveTypes.SaveExistsCorrectVersion, SaveLoad.DoesSaveFileExist());

        // The replace relies on the generated JSON writing the field as "saveFileVersion":1 with
        // no spaces, and changing only that field makes it another version.
        SaveLoad.WriteSave(Save(1).Replace("\"saveFileVersion\":1", "\"saveFileVersion\":0"));
        Assert.Equal(SaveLoad.ExistingSaveTypes.SaveExistsWrongVersion, SaveLoad.DoesSaveFileExist());

        SaveLoad.DeleteSave();
        Assert.Equal(SaveLoad.ExistingSaveTypes.NoSave, SaveLoad.DoesSaveFileExist());
    }

    [Fact]
    public void UnreadableSaveIsNullAndCountsAsAnotherVersion()
    {
        File.WriteAllText(Path.Combine(folder, "save.dat"), "not a save");

        // A file that cannot be read back gives null, yet it still counts as an existing save of
        // the wrong version.
        Assert.Null(SaveLoad.GetSaveData());
        Assert.Equal(SaveLoad.ExistingSaveTypes.SaveExistsWrongVersion, SaveLoad.DoesSaveFileExist());
    }
}
