using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Writes and reads the one autosave, encrypted with Encryption, in Application.persistentDataPath.
/// </summary>
public static class SaveLoad
{
    public enum ExistingSaveTypes
    {
        NoSave,
        SaveExistsCorrectVersion,
        SaveExistsWrongVersion
    }

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.dat"); }
    }

    public static string GenerateSaveJSON(IssueData[] oneShotIssuesSeen, IssueData[] currentPossibleIssues, IssueData[] recentIssues, ResultData[] resultsAlreadySeen, int dayNum, int issuesCompletedToday, IssueData queuedFollowupIssue, Dictionary<StatTypes, StatState> statStates, VariableSystem variableSystem)
    {
        SaveFile save = new SaveFile();

        save.gameVersionString = Version.GetFormattedVersionString();
        save.saveFileVersion = Version.GetSaveFileVersionNumber();
        save.dayNum = dayNum;
        save.issuesCompletedToday = issuesCompletedToday;
        save.oneShotIssuesSeen = oneShotIssuesSeen.Select(i => i.name).ToArray();
        save.currentPossibleIssues = currentPossibleIssues.Select(i => i.name).ToArray();
        save.recentIssues = recentIssues.Select(i => i.name).ToArray();
        save.resultsAlreadySeen = resultsAlreadySeen.Select(r => r.name).ToArray();
        save.queuedFollowupIssue = queuedFollowupIssue == null ? string.Empty : queuedFollowupIssue.name;

        save.statStates = statStates.Select(pair => new SaveFile.StatStateSave { statType = pair.Key.ToString(), amount = pair.Value.Amount, dailyChange = pair.Value.DailyChange }).ToArray();

        save.variableStates = variableSystem.VariableStates.Select(pair => new SaveFile.VariableStateSave
        {
            variableID = pair.Key,
            wasSet = pair.Value.WasSet,
            vBool = pair.Value.GetValueBool(),
            vInt = pair.Value.GetValueInt(),
            vStr = pair.Value.GetValueString()
        }).ToArray();

        return JsonUtility.ToJson(save);
    }

    public static void WriteSave(string json)
    {
        File.WriteAllText(SavePath, Encryption.Encrypt(json));
    }

    public static void DeleteSave()
    {
        if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
        }
    }

    /// <summary>
    /// Null when there is no save or it can't be decrypted and read.
    /// </summary>
    public static SaveFile GetSaveData()
    {
        try
        {
            return JsonUtility.FromJson<SaveFile>(Encryption.Decrypt(File.ReadAllText(SavePath)));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Save file could not be read: " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// A save that can't be read counts as one of another version.
    /// </summary>
    public static ExistingSaveTypes DoesSaveFileExist()
    {
        if (!File.Exists(SavePath))
        {
            return ExistingSaveTypes.NoSave;
        }

        SaveFile save = GetSaveData();

        if (save != null && save.saveFileVersion == Version.GetSaveFileVersionNumber())
        {
            return ExistingSaveTypes.SaveExistsCorrectVersion;
        }

        return ExistingSaveTypes.SaveExistsWrongVersion;
    }
}
