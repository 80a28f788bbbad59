/*
 * Runs the game's day loop: each day presents NUMBER_OF_ISSUES_PER_DAY issues, each brought in by
 * an NPC, and each issue's dialogs change stats and variables and may end in a yes/no question.
 * Control flows from StartGame into StartNewDay or a save load, then RunIssue autosaves, picks an
 * issue and sends the NPC in. NPCReady runs the intro, Update or the mouse buttons take the
 * answer, MadeChoiceAsync runs the reply, and ProceedToNextIssue picks a follow-up, the next issue
 * or the end-of-day windows. wantsInput and wantsLoseInput gate input, and Population at or below
 * zero ends play through Lose.
 */
using GameJolt.API.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last Game to wake overwrites it.
    /// </summary>
    public static Game Instance;

    /// <summary>
    /// Created in Awake; OnEnable subscribes to its change event, which works because Unity runs
    /// Awake before OnEnable on the same object.
    /// </summary>
    VariableSystem variableSystem;

    /// <summary>
    /// OnlyAskOnce issues already shown; they are removed from both pools and also stripped from
    /// allPossibleIssues after a load, so they are not drawn again.
    /// </summary>
    readonly List<IssueData> oneShotIssuesSeen = new List<IssueData>();
    /// <summary>
    /// Every IssueData under Resources "GameData", minus one-shots already seen; GetNextIssue scans
    /// it to refresh currentPossibleIssues.
    /// </summary>
    readonly List<IssueData> allPossibleIssues = new List<IssueData>();
    /// <summary>
    /// Draw pool: issues whose Conditions held at the last refresh in GetNextIssue, plus whatever a
    /// save restored.
    /// </summary>
    readonly List<IssueData> currentPossibleIssues = new List<IssueData>();
    /// <summary>
    /// Issues shown before the current one, trimmed in RunIssueAsync; GetIssueDifferentFrom avoids
    /// repeating them or their characters.
    /// </summary>
    readonly List<IssueData> recentIssues = new List<IssueData>();

    /// <summary>
    /// One entry per StatTypes value, filled in Start; lookups index it directly, so every stat
    /// must have an entry.
    /// </summary>
    Dictionary<StatTypes, StatState> statStates = new Dictionary<StatTypes, StatState>();
    /// <summary>
    /// Searched in order by FindStatSystem; Start needs one entry for each StatTypes value.
    /// </summary>
    [SerializeField, Header("Stat Systems")]
    StatSystem[] statSystems;

    /// <summary>
    /// While this bool is true, trophy checks and score posts are skipped; StatState.ChangeByAmount
    /// also receives it.
    /// </summary>
    [SerializeField]
    VariableData statMismatchVariable;

    public List<IssueData> AllPossibleIssues
    {
        get
        {
            return allPossibleIssues;
        }
    }

    public List<IssueData> CurrentPossibleIssues
    {
        get
        {
            return currentPossibleIssues;
        }
    }

    public List<IssueData> RecentIssues
    {
        get
        {
            return recentIssues;
        }
    }

    public VariableSystem VariableSystem
    {
        get
        {
            return variableSystem;
        }
    }

    /// <summary>
    /// Gets the stat and its new amount after every ChangeStat call, including zero changes used to
    /// refresh listeners.
    /// </summary>
    public Action<StatTypes, int> OnStatChanged;
    public Action OnGameStateChanged;

    /// <summary>
    /// Returns the first system whose Type matches, or null; Start reads DefaultValue from the
    /// result, so each StatTypes value needs a match.
    /// </summary>
    public StatSystem FindStatSystem(StatTypes type)
    {
        for (int i = 0; i < statSystems.Length; i++)
        {
            if (statSystems[i].Type == type)
            {
                return statSystems[i];
            }
        }

        return null;
    }

    public void PlayMenuConfirm()
    {
        // A random pitch between 0.8 and 1.1 varies repeated menu sounds.
        AudioManager.Instance.PlaySound2D(defaultMenuConfirm, 1, UnityEngine.Random.Range(0.8f, 1.1f));
    }

    public void PlayMenuCancel()
    {
        AudioManager.Instance.PlaySound2D(defaultMenuCancel, 1, UnityEngine.Random.Range(0.8f, 1.1f));
    }

    public void PlayMenuMove()
    {
        // Played quieter than confirm and cancel, at volume 0.65.
        AudioManager.Instance.PlaySound2D(defaultMenuMove, 0.65f, UnityEngine.Random.Range(0.8f, 1.1f));
    }

    [Header("Misc")]
    [SerializeField]
    Animation autoSaveAnimation;

    [SerializeField]
    MenuButton mouseYesButton;
    [SerializeField]
    MenuButton mouseNoButton;
    [SerializeField]
    MenuButton mouseLoseButton;

    [SerializeField]
    NPC npcPrefab;

    [SerializeField]
    FloaterManager floaterManager;

    [SerializeField]
    Animator promptAnimator;

    [SerializeField]
    ResultsWindow resultsWindow;

    [SerializeField]
    DaySummaryWindow daySummaryWindow;

    [SerializeField]
    GameObject loseWindow;
    /// <summary>
    /// Set only by Lose; while true, Continue or the lose button reloads the scene.
    /// </summary>
    bool wantsLoseInput = false;

    [SerializeField]
    AudioClip paperSound;

    public int DayNum
    {
        get
        {
            return dayNum;
        }
    }

    /// <summary>
    /// Indexed by issuesCompletedToday: entry n fades in before issue n of the day, and indices
    /// past the end keep the current light.
    /// </summary>
    [SerializeField]
    Color[] ambientLightProgression;

    /// <summary>
    /// StartGame acts only once; it clears this on the first call.
    /// </summary>
    bool waitingToStart = true;

    [SerializeField]
    DialogWindow dialogWindow;

    [SerializeField]
    Animation startWindow;

    [SerializeField]
    GameObject[] objectsToHideOnStart;

    [Header("Audio")]
    [SerializeField]
    AudioClip startSound;
    [SerializeField]
    AudioClip loseSound;
    [SerializeField]
    AudioClip selectSound;

    [SerializeField]
    AudioClip defaultMenuConfirm;
    [SerializeField]
    AudioClip defaultMenuCancel;
    [SerializeField]
    AudioClip defaultMenuMove;

    [SerializeField]
    AudioClip[] yesSounds;
    [SerializeField]
    AudioClip[] noSounds;
    [SerializeField]
    AudioClip[] yesSoundsFem;
    [SerializeField]
    AudioClip[] noSoundsFem;

    NPC activeNPC;

    IssueData activeIssue;
    /// <summary>
    /// Set by RunDialogAsync when a dialog names a follow-up, cleared when an NPC becomes ready,
    /// and consumed by ProceedToNextIssue.
    /// </summary>
    IssueData queuedFollowupIssue;

    [SerializeField]
    [Header("Variables")]
    VariableData dayOfWeekVar;
    [SerializeField]
    VariableData issuesPresentedTodayVar;
    [SerializeField]
    VariableData issuesRemainingTodayVar;
    [SerializeField]
    VariableData playerIsMaleVar;

    TrophyManager trophyManager;

    /// <summary>
    /// True only while the yes/no prompt waits; each handler clears it before starting
    /// MadeChoiceAsync, so a question takes one answer from keyboard or mouse.
    /// </summary>
    bool wantsInput = false;

    int issuesCompletedToday = 0;
    int dayNum = 0;

    /// <summary>
    /// Daily issue count; issuesRemainingTodayVar and the end-of-day test both derive from it.
    /// </summary>
    static int NUMBER_OF_ISSUES_PER_DAY = 5;

    void Awake()
    {
        Instance = this;

        variableSystem = new VariableSystem();

        trophyManager = new TrophyManager();

        oneShotIssuesSeen.Clear();
        allPossibleIssues.Clear();
        // LoadStateFromSaveAndStart reloads the same asset set and rebuilds this list from it.
        allPossibleIssues.AddRange(Resources.LoadAll<IssueData>("GameData"));

        loseWindow.SetActive(false);

        startWindow.gameObject.SetActive(true);

        // Resets the results lists before a save can move entries into ResultsAlreadySeen.
        resultsWindow.ReloadAllResults(true);
        resultsWindow.gameObject.SetActive(false);
    }

    void Start()
    {
        statStates = new Dictionary<StatTypes, StatState>();

        // GameStateChanged runs inside this loop, once per stat, so listeners first see a partly
        // filled statStates.
        foreach (StatTypes type in Enum.GetValues(typeof(StatTypes)))
        {
            StatState state = new StatState(FindStatSystem(type));

            state.SetToAmount(state.System.DefaultValue);
            statStates[type] = state;

            if (OnStatChanged != null)
            {
                OnStatChanged(type, state.Amount);
            }

            GameStateChanged();
        }

        // Loads build index 0 when ControlSystem is not ready.
        if (!ControlSystem.IsReady)
        {
            SceneManager.LoadScene(0, LoadSceneMode.Single);
        }
    }

    void OnEnable()
    {
        // Unsubscribed again in OnDisable; the same pairing holds for the three mouse buttons.
        variableSystem.OnAnyVariableChanged += VariableChanged;

        mouseYesButton.OnPressed += MouseYesPressed;
        mouseNoButton.OnPressed += MouseNoPressed;
        mouseLoseButton.OnPressed += MouseLosePressed;
    }

    void OnDisable()
    {
        variableSystem.OnAnyVariableChanged -= VariableChanged;

        mouseYesButton.OnPressed -= MouseYesPressed;
        mouseNoButton.OnPressed -= MouseNoPressed;
        mouseLoseButton.OnPressed -= MouseLosePressed;
    }

    void VariableChanged()
    {
        GameStateChanged();
    }

    /// <summary>
    /// Notifies listeners first, then checks variable-based trophies only while no stat mismatch is
    /// flagged.
    /// </summary>
    void GameStateChanged()
    {
        if (OnGameStateChanged != null)
        {
            OnGameStateChanged();
        }

        if (!variableSystem.GetBoolVariable(statMismatchVariable))
        {
            trophyManager.CheckForVariableBasedTrophies(variableSystem);
        }
    }

    /// <summary>
    /// A null save starts a new game: it stores the player's gender and StartNewDay moves dayNum
    /// from 0 to 1. A save restores state instead. Either way the start-window animation runs
    /// alongside the first issue.
    /// </summary>
    public void StartGame(SaveFile saveFile, bool playerIsMale = true)
    {
        if (waitingToStart)
        {
            waitingToStart = false;

            if (saveFile != null)
            {
                LoadStateFromSaveAndStart(saveFile);
            }
            else
            {
                variableSystem.SetVariable(playerIsMaleVar, playerIsMale);

                StartNewDay();
            }

            StartCoroutine(StartGameAsync());
        }
    }

    /// <summary>
    /// Needs Start to have filled statStates, since stats are restored by matching its keys. Issues
    /// and results are looked up by asset name; with duplicate names the later asset wins. No new
    /// day starts, so dayNum and the day's counters stay as saved.
    /// </summary>
    void LoadStateFromSaveAndStart(SaveFile save)
    {
        IssueData[] allIssues = Resources.LoadAll<IssueData>("GameData");

        Dictionary<string, IssueData> indexedIssues = new Dictionary<string, IssueData>();

        ResultData[] allResults = Resources.LoadAll<ResultData>("GameData");

        Dictionary<string, ResultData> indexedResults = new Dictionary<string, ResultData>();

        for (int i = 0; i < allIssues.Length; i++)
        {
            indexedIssues[allIssues[i].name] = allIssues[i];
        }

        for (int i = 0; i < allResults.Length; i++)
        {
            indexedResults[allResults[i].name] = allResults[i];
        }

        allPossibleIssues.Clear();
        allPossibleIssues.AddRange(allIssues);

        TransferStringArrayIntoIssueDataList(save.oneShotIssuesSeen, oneShotIssuesSeen, indexedIssues);
        TransferStringArrayIntoIssueDataList(save.recentIssues, recentIssues, indexedIssues);
        TransferStringArrayIntoIssueDataList(save.currentPossibleIssues, currentPossibleIssues, indexedIssues);

        // Seen one-shots come out of the fresh asset list so GetNextIssue cannot add them back to
        // the pool.
        for (int i = 0; i < oneShotIssuesSeen.Count; i++)
        {
            if (allPossibleIssues.Contains(oneShotIssuesSeen[i]))
            {
                allPossibleIssues.Remove(oneShotIssuesSeen[i]);
            }
        }

        resultsWindow.ReloadAllResults(true);

        // Seen results move from AllResults to ResultsAlreadySeen; unknown names are logged and
        // skipped.
        for (int i = 0; i < save.resultsAlreadySeen.Length; i++)
        {
            if (indexedResults.ContainsKey(save.resultsAlreadySeen[i]))
            {
                resultsWindow.AllResults.Remove(indexedResults[save.resultsAlreadySeen[i]]);
                resultsWindow.ResultsAlreadySeen.Add(indexedResults[save.resultsAlreadySeen[i]]);
            }
            else
            {
                Debug.LogWarning("ResultData referenced by save not found in game: " + save.resultsAlreadySeen[i]);
            }
        }

        dayNum = save.dayNum;
        issuesCompletedToday = save.issuesCompletedToday;

        // An empty name leaves no follow-up; a name with no matching asset leaves none as well and
        // logs a warning.
        if (save.queuedFollowupIssue == string.Empty)
        {
            queuedFollowupIssue = null;
        }
        else if (indexedIssues.ContainsKey(save.queuedFollowupIssue))
        {
            queuedFollowupIssue = indexedIssues[save.queuedFollowupIssue];
        }
        else
        {
            queuedFollowupIssue = null;
            Debug.LogWarning("IssueData referenced by save not found in game: " + save.queuedFollowupIssue);
        }

        // Matches saved stats to keys by enum name. ChangeStat with zero and silent only fires
        // OnStatChanged: it plays no sound, shows no floater and posts no score.
        for (int i = 0; i < save.statStates.Length; i++)
        {
            foreach (StatTypes key in statStates.Keys)
            {
                if (key.ToString() == save.statStates[i].statType)
                {
                    statStates[key].SetToAmount(save.statStates[i].amount);
                    statStates[key].SetDailyChange(save.statStates[i].dailyChange);

                    ChangeStat(key, 0, true);
                }
            }
        }

        // Only IDs the VariableSystem already holds are restored; others are skipped without a
        // warning. Raw fields are written first, then one change event fires per variable.
        for (int i = 0; i < save.variableStates.Length; i++)
        {
            if (variableSystem.VariableStates.ContainsKey(save.variableStates[i].variableID))
            {
                variableSystem.VariableStates[save.variableStates[i].variableID].Internal_SetWasSet(save.variableStates[i].wasSet);
                variableSystem.VariableStates[save.variableStates[i].variableID].Internal_SetBool(save.variableStates[i].vBool);
                variableSystem.VariableStates[save.variableStates[i].variableID].Internal_SetInt(save.variableStates[i].vInt);
                variableSystem.VariableStates[save.variableStates[i].variableID].Internal_SetString(save.variableStates[i].vStr);

                variableSystem.VariableStates[save.variableStates[i].variableID].ValueChangedEvent();
            }
        }

        GameStateChanged();

        // The autosave stores the forced issue as the follow-up, so a follow-up that was running
        // is replayed; null draws a fresh issue.
        RunIssue(queuedFollowupIssue);
    }

    /// <summary>
    /// Clears the target list, then refills it in save order; names with no asset are logged and
    /// left out, so the list can come out shorter.
    /// </summary>
    void TransferStringArrayIntoIssueDataList(string[] names, List<IssueData> list, Dictionary<string, IssueData> indexedIssues)
    {
        list.Clear();

        for (int i = 0; i < names.Length; i++)
        {
            if (indexedIssues.ContainsKey(names[i]))
            {
                list.Add(indexedIssues[names[i]]);
            }
            else
            {
                Debug.LogWarning("IssueData referenced by save not found in game: " + names[i]);
            }
        }
    }

    IEnumerator StartGameAsync()
    {
        for (int i = 0; i < objectsToHideOnStart.Length; i++)
        {
            objectsToHideOnStart[i].SetActive(false);
        }

        startWindow.Play();

        // Waits the clip's length plus one second before hiding the window.
        yield return new WaitForSeconds(startWindow.clip.length + 1);

        startWindow.gameObject.SetActive(false);
    }

    void ClearSpeaker()
    {
        dialogWindow.Clear();

        promptAnimator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets each stat's daily change and the day's counters before the first issue. dayOfWeekVar
    /// is dayNum % 7: day 7 gives 0, day 8 gives 1.
    /// </summary>
    void StartNewDay(IssueData forcedIssue = null)
    {
        AudioManager.Instance.PlaySound2D(startSound, 1, 1);

        foreach (StatState state in statStates.Values)
        {
            state.ResetDailyChange();
        }

        issuesCompletedToday = 0;

        variableSystem.SetVariable(issuesPresentedTodayVar, 0);
        variableSystem.SetVariable(issuesRemainingTodayVar, NUMBER_OF_ISSUES_PER_DAY);

        dayNum++;
        variableSystem.SetVariable(dayOfWeekVar, dayNum % 7);

        GameStateChanged();

        RunIssue(forcedIssue);
    }

    void RunIssue(IssueData forcedIssue = null)
    {
        StartCoroutine(RunIssueAsync(forcedIssue));
    }

    /// <summary>
    /// Sends the old NPC out, fades the light, waits 1.5 s, spawns a new NPC at x = 27, picks the
    /// issue, autosaves and then sends the NPC in.
    /// </summary>
    IEnumerator RunIssueAsync(IssueData forcedIssue = null)
    {
        SendAwayCurrentNPC();

        variableSystem.SetVariable(issuesPresentedTodayVar, issuesCompletedToday);
        variableSystem.SetVariable(issuesRemainingTodayVar, NUMBER_OF_ISSUES_PER_DAY - issuesCompletedToday);

        // The bounds check lets ambientLightProgression hold fewer colours than there are issues.
        if (issuesCompletedToday >= 0 && issuesCompletedToday < ambientLightProgression.Length)
        {
            StartCoroutine(ChangeAmbientLight(ambientLightProgression[issuesCompletedToday], 3f));
        }

        yield return new WaitForSeconds(1.5f);

        activeNPC = Instantiate(npcPrefab, Vector3.right * 27, Quaternion.identity);

        if (forcedIssue != null)
        {
            activeIssue = forcedIssue;
        }
        else
        {
            // Forced issues skip this, so follow-ups never enter recentIssues. Adding a third
            // entry removes the oldest: [A, B] plus C becomes [B, C], so at most two stay.
            if (activeIssue != null)
            {
                recentIssues.Add(activeIssue);

                if (recentIssues.Count >= 3)
                {
                    recentIssues.RemoveAt(0);
                }
            }

            // i-- after RemoveAt keeps the element that slid into slot i from being skipped.
            for (int i = 0; i < currentPossibleIssues.Count; i++)
            {
                if (currentPossibleIssues[i] == null)
                {
                    currentPossibleIssues.RemoveAt(i);
                    i--;
                }
            }

            activeIssue = GetNextIssue();
        }

        // Autosaves at the start of each issue, so reloading replays the current issue. A follow-up
        // was taken out of queuedFollowupIssue before it ran, so it is saved as the forced issue.
        string json = SaveLoad.GenerateSaveJSON(oneShotIssuesSeen.ToArray(), currentPossibleIssues.ToArray(), recentIssues.ToArray(), resultsWindow.ResultsAlreadySeen.ToArray(), dayNum, issuesCompletedToday, forcedIssue, statStates, variableSystem);
        SaveLoad.WriteSave(json);

        autoSaveAnimation.Play();

        // Runs after the save, so the saved pools still hold this issue.
        if (activeIssue.OnlyAskOnce)
        {
            currentPossibleIssues.Remove(activeIssue);
            allPossibleIssues.Remove(activeIssue);

            oneShotIssuesSeen.Add(activeIssue);
        }

        // NPCReady unsubscribes itself, so each NPC triggers it once through this event.
        activeNPC.OnReady += NPCReady;
        activeNPC.SendIn(activeIssue.CharacterData);
    }

    /// <summary>
    /// First re-evaluates Conditions for every non-Hidden issue, adding or removing it from the
    /// pool; Hidden issues are neither added nor removed here. Then it draws at random from Top
    /// issues, else from High, else through GetIssueDifferentFrom. The pool must not be empty.
    /// </summary>
    IssueData GetNextIssue()
    {
        for (int i = 0; i < allPossibleIssues.Count; i++)
        {
            if (allPossibleIssues[i].Priority != IssuePriorityLevels.Hidden)
            {
                if (currentPossibleIssues.Contains(allPossibleIssues[i]))
                {
                    if (!variableSystem.Evaluate(allPossibleIssues[i].Conditions))
                    {
                        currentPossibleIssues.Remove(allPossibleIssues[i]);
                    }
                }
                else
                {
                    if (variableSystem.Evaluate(allPossibleIssues[i].Conditions))
                    {
                        currentPossibleIssues.Add(allPossibleIssues[i]);
                    }
                }
            }
        }

        List<IssueData> topPriorityIssues = new List<IssueData>();

        for (int i = 0; i < currentPossibleIssues.Count; i++)
        {
            if (currentPossibleIssues[i].Priority == IssuePriorityLevels.Top)
            {
                topPriorityIssues.Add(currentPossibleIssues[i]);
            }
        }

        if (topPriorityIssues.Count > 0)
        {
            return topPriorityIssues[UnityEngine.Random.Range(0, topPriorityIssues.Count)];
        }

        List<IssueData> highPriorityIssues = new List<IssueData>();

        for (int i = 0; i < currentPossibleIssues.Count; i++)
        {
            if (currentPossibleIssues[i].Priority == IssuePriorityLevels.High)
            {
                highPriorityIssues.Add(currentPossibleIssues[i]);
            }
        }

        if (highPriorityIssues.Count > 0)
        {
            return highPriorityIssues[UnityEngine.Random.Range(0, highPriorityIssues.Count)];
        }

        if (recentIssues != null)
        {
            return GetIssueDifferentFrom(recentIssues);
        }

        return currentPossibleIssues[UnityEngine.Random.Range(0, currentPossibleIssues.Count)];
    }

    /// <summary>
    /// Draws at random and redraws, up to 10 times, while the pick is in differentFrom or shares a
    /// character with any entry. If all 10 passes reject, the 11th draw is returned unchecked, so a
    /// pool made only of recent characters still yields an issue.
    /// </summary>
    IssueData GetIssueDifferentFrom(List<IssueData> differentFrom)
    {
        if (differentFrom == null)
        {
            return currentPossibleIssues[UnityEngine.Random.Range(0, currentPossibleIssues.Count)];
        }

        int tries = 10;

        IssueData result = currentPossibleIssues[UnityEngine.Random.Range(0, currentPossibleIssues.Count)];

        for (; tries > 0; tries--)
        {
            if (differentFrom.Contains(result))
            {
                result = currentPossibleIssues[UnityEngine.Random.Range(0, currentPossibleIssues.Count)];
                continue;
            }

            bool characterIsSame = false;

            for (int j = 0; j < differentFrom.Count; j++)
            {
                // A recent issue with this character forces a redraw.
                if (differentFrom[j].CharacterData == result.CharacterData)
                {
                    characterIsSame = true;
                    break;
                }
            }

            if (characterIsSame)
            {
                result = currentPossibleIssues[UnityEngine.Random.Range(0, currentPossibleIssues.Count)];
                continue;
            }

            return result;
        }

        return result;
    }

    /// <summary>
    /// Same gate as the keyboard path in Update.
    /// </summary>
    void MouseYesPressed(MenuButton button)
    {
        if (wantsInput)
        {
            wantsInput = false;

            StartCoroutine(MadeChoiceAsync(true));
        }
    }

    void MouseNoPressed(MenuButton button)
    {
        if (wantsInput)
        {
            wantsInput = false;

            StartCoroutine(MadeChoiceAsync(false));
        }
    }

    void MouseLosePressed(MenuButton button)
    {
        if (wantsLoseInput)
        {
            // Stops pending issue and dialog coroutines before the scene reloads.
            StopAllCoroutines();

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
        }
    }

    void Update()
    {
        // Escape quits at any time, even mid-dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (wantsInput)
        {
            if (ControlSystem.YesButtonDown())
            {
                wantsInput = false;

                StartCoroutine(MadeChoiceAsync(true));
            }
            else if (ControlSystem.NoButtonDown())
            {
                wantsInput = false;

                StartCoroutine(MadeChoiceAsync(false));
            }
        }

        if (wantsLoseInput)
        {
            if (ControlSystem.ContinueButtonDown())
            {
                StopAllCoroutines();

                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
            }
        }
    }

    /// <summary>
    /// Lerps from the current ambient colour: t grows by deltaTime / time each frame, so a 3 s fade
    /// at 60 fps takes about 180 frames. The last line sets the exact colour, and a time of zero or
    /// less sets it at once.
    /// </summary>
    IEnumerator ChangeAmbientLight(Color col, float time)
    {
        Color oldColor = RenderSettings.ambientLight;

        float t = 0;

        if (time > 0)
        {
            while (t < 1)
            {
                RenderSettings.ambientLight = Color.Lerp(oldColor, col, t);

                t += Time.deltaTime / time;

                yield return null;
            }
        }

        RenderSettings.ambientLight = col;
    }

    /// <summary>
    /// Keeps the activeNPC reference; RunIssueAsync replaces it with the next NPC.
    /// </summary>
    void SendAwayCurrentNPC()
    {
        if (activeNPC != null)
        {
            activeNPC.SendOut();
        }

        ClearSpeaker();
    }

    /// <summary>
    /// Also called directly by ProceedToNextIssue when a follow-up has the same character; that
    /// skips the spawn, the autosave and the light change.
    /// </summary>
    void NPCReady()
    {
        activeNPC.OnReady -= NPCReady;

        StartCoroutine(NPCReadyAsync());
    }

    IEnumerator NPCReadyAsync()
    {
        // Cleared first so that only follow-ups set by this issue's own dialogs are acted on.
        queuedFollowupIssue = null;

        // The last line waits for input only when no question follows, because otherwise the
        // prompt takes that role.
        yield return StartCoroutine(RunDialogAsync(activeIssue.IssueIntroDialog, !activeIssue.EndsInQuestion));

        yield return new WaitForSeconds(0.05f);

        if (activeIssue.EndsInQuestion)
        {
            wantsInput = true;

            promptAnimator.gameObject.SetActive(true);
            promptAnimator.SetTrigger("Reset");
        }
        else
        {
            ProceedToNextIssue();
        }
    }

    /// <summary>
    /// Applies stat effects one at a time, 0.25 s apart, before the text shows. If an effect calls
    /// Lose, StopAllCoroutines ends this routine and the rest never runs. A null FollowupIssue
    /// leaves an earlier queued follow-up in place.
    /// </summary>
    IEnumerator RunDialogAsync(IssueDialog dialog, bool requireInputOnLastLine = false)
    {
        for (int i = 0; i < dialog.StatResults.Count; i++)
        {
            ChangeStat(dialog.StatResults[i].StatType, dialog.StatResults[i].ChangeAmount, false);
            yield return new WaitForSeconds(0.25f);
        }

        variableSystem.Evaluate(dialog.VariableResults);

        if (dialog.FollowupIssue != null)
        {
            queuedFollowupIssue = dialog.FollowupIssue;
        }

        dialogWindow.gameObject.SetActive(true);

        yield return StartCoroutine(dialogWindow.RunDialogAsync(dialog, activeIssue.CharacterData, requireInputOnLastLine));
    }

    /// <summary>
    /// A timed sequence: prompt animation, select sound, then a voice clip picked at random from
    /// the male or female arrays by playerIsMaleVar, then the yes or no dialog, which waits on its
    /// last line.
    /// </summary>
    IEnumerator MadeChoiceAsync(bool yes)
    {
        promptAnimator.SetTrigger(yes ? "Yes" : "No");

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySound2D(selectSound, 1, 1);

        yield return new WaitForSeconds(0.25f);

        if (variableSystem.GetBoolVariable(playerIsMaleVar))
        {
            AudioManager.Instance.PlaySound2D(yes ? yesSounds[UnityEngine.Random.Range(0, yesSounds.Length)] : noSounds[UnityEngine.Random.Range(0, noSounds.Length)], 1, 1);
        }
        else
        {
            AudioManager.Instance.PlaySound2D(yes ? yesSoundsFem[UnityEngine.Random.Range(0, yesSoundsFem.Length)] : noSoundsFem[UnityEngine.Random.Range(0, noSoundsFem.Length)], 1, 1);
        }

        yield return new WaitForSeconds(0.25f);

        yield return StartCoroutine(RunDialogAsync(yes ? activeIssue.IssueYesDialog : activeIssue.IssueNoDialog, true));

        yield return new WaitForSeconds(0.25f);

        promptAnimator.gameObject.SetActive(false);

        ProceedToNextIssue();
    }

    /// <summary>
    /// A queued follow-up runs first and does not count toward issuesCompletedToday: the same
    /// character keeps the NPC on screen, while a different one comes in as a forced issue.
    /// Otherwise the count rises, and going from 4 to 5 ends the day with the results window.
    /// </summary>
    void ProceedToNextIssue()
    {
        if (activeIssue != null && !variableSystem.GetBoolVariable(statMismatchVariable))
        {
            trophyManager.CheckForIssueCompleteTrophies(activeIssue);
        }

        if (queuedFollowupIssue != null)
        {
            IssueData followupIssue = queuedFollowupIssue;

            queuedFollowupIssue = null;

            if (followupIssue.CharacterData == activeIssue.CharacterData)
            {
                activeIssue = followupIssue;

                NPCReady();
            }
            else
            {
                RunIssue(followupIssue);
            }
        }
        else
        {
            issuesCompletedToday++;

            if (issuesCompletedToday >= NUMBER_OF_ISSUES_PER_DAY)
            {
                SendAwayCurrentNPC();

                StartCoroutine(WaitAndRunResults());
            }
            else
            {
                RunIssue();
            }
        }
    }

    IEnumerator WaitAndRunResults()
    {
        yield return new WaitForSeconds(1.5f);

        // Subscribed before RunResults; ResultsWindowFinished removes the handler again.
        resultsWindow.OnFinished += ResultsWindowFinished;
        resultsWindow.RunResults();
    }

    void ResultsWindowFinished()
    {
        resultsWindow.OnFinished -= ResultsWindowFinished;

        daySummaryWindow.OnFinished += DaySummaryFinished;
        // Passes each stat's change since StartNewDay reset it, plus dayNum.
        daySummaryWindow.DayEnded(statStates[StatTypes.Happiness].DailyChange, statStates[StatTypes.Population].DailyChange, statStates[StatTypes.Wealth].DailyChange, dayNum);
    }

    void DaySummaryFinished()
    {
        daySummaryWindow.OnFinished -= DaySummaryFinished;

        // Starting a new day closes the cycle and autosaves again through RunIssueAsync.
        StartNewDay();
    }

    public int GetStat(StatTypes type)
    {
        return statStates[type].Amount;
    }

    /// <summary>
    /// Applies the change, then always notifies listeners. A nonzero amount also refreshes game
    /// state, checks for loss and, unless silent, plays a gain or loss sound and shows a floater.
    /// </summary>
    public void ChangeStat(StatTypes type, int amt, bool silent = false)
    {
        statStates[type].ChangeByAmount(amt, variableSystem, statMismatchVariable);

        if (OnStatChanged != null)
        {
            OnStatChanged(type, statStates[type].Amount);
        }

        if (amt != 0)
        {
            GameStateChanged();

            // Population is clamped to 0 before losing. Lose does not end this call, so the sound,
            // floater and score code below still run.
            if (type == StatTypes.Population && statStates[StatTypes.Population].Amount <= 0)
            {
                statStates[StatTypes.Population].SetToAmount(0);
                Lose();
            }

            if (!silent)
            {
                if (amt > 0)
                {
                    AudioManager.Instance.PlaySound2D(statStates[type].System.GetStatSound, 1, 1);
                }
                else
                {
                    AudioManager.Instance.PlaySound2D(statStates[type].System.LoseStatSound, 1, 1);
                }

                floaterManager.DoFloater(type, amt);
            }
        }

        // Positive changes post a score to the stat's own table only when a signed-in user exists
        // and no stat mismatch is flagged.
        bool isGameJoltUser = MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null;
        if (isGameJoltUser && !variableSystem.GetBoolVariable(statMismatchVariable))
        {
            if (type == StatTypes.Population && amt > 0)
            {
                // One citizen gives "1 Citizen"; any other count uses the plural, such as "12
                // Citizens".
                string citizenDescription = statStates[type].Amount.ToString() + " Citizens";
                if (statStates[type].Amount == 1) citizenDescription = statStates[type].Amount.ToString() + " Citizen";
                // The extra-data string joins the formatted version and the day; the callback only
                // logs whether the post succeeded.
                GameJolt.API.Scores.Add(statStates[type].Amount, citizenDescription, 149992, "Version " + Version.GetFormattedVersionString() + " :: Day " + dayNum.ToString(), (bool success) =>
                 {
                     Debug.Log(string.Format("Score Add {0}", (success ? "Successful" : "Failed")));
                 });
            }
            else if (type == StatTypes.Happiness && amt > 0)
            {
                GameJolt.API.Scores.Add(statStates[type].Amount, statStates[type].Amount.ToString() + " Happiness", 149994, "Version " + Version.GetFormattedVersionString() + " :: Day " + dayNum.ToString(), (bool success) =>
                {
                    Debug.Log(string.Format("Score Add {0}", (success ? "Successful" : "Failed")));
                });
            }
            else if (type == StatTypes.Wealth && amt > 0)
            {
                GameJolt.API.Scores.Add(statStates[type].Amount, statStates[type].Amount.ToString() + " Gold", 149995, "Version " + Version.GetFormattedVersionString() + " :: Day " + dayNum.ToString(), (bool success) =>
                {
                    Debug.Log(string.Format("Score Add {0}", (success ? "Successful" : "Failed")));
                });
            }
        }
    }

    /// <summary>
    /// Deletes the save so a loss cannot be reloaded, and stops the issue and dialog coroutines so
    /// play does not go on. The scene then reloads on Continue or the lose button.
    /// </summary>
    void Lose()
    {
        StopAllCoroutines();

        AudioManager.Instance.PlaySound2D(paperSound, 1, 1);
        AudioManager.Instance.PlaySound2D(loseSound, 1, 1);
        // Stops the yes/no prompt from taking answers once the lose window shows.
        wantsInput = false;

        loseWindow.gameObject.SetActive(true);

        // Hides the day summary in case the loss happens while it is open.
        daySummaryWindow.gameObject.SetActive(false);

        wantsLoseInput = true;

        SaveLoad.DeleteSave();
    }
}
