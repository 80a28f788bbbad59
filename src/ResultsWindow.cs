using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// At the end of a day, shows one at a time each result whose conditions hold. A result is shown
/// only once: it moves to ResultsAlreadySeen.
/// </summary>
public class ResultsWindow : MonoBehaviour
{
    [SerializeField]
    private TextMesh resultLabel = null;

    [SerializeField]
    private AudioClip paperSound = null;

    [SerializeField]
    private MenuButton mouseAdvanceButton = null;

    private bool waitingForInput = false;

    private readonly List<ResultData> allResults = new List<ResultData>();
    private readonly List<ResultData> resultsAlreadySeen = new List<ResultData>();

    public System.Action OnFinished;

    public List<ResultData> AllResults
    {
        get { return allResults; }
    }

    public List<ResultData> ResultsAlreadySeen
    {
        get { return resultsAlreadySeen; }
    }

    private void OnEnable()
    {
        mouseAdvanceButton.OnPressed += MouseAdvanceButton_OnPressed;
    }

    private void OnDisable()
    {
        mouseAdvanceButton.OnPressed -= MouseAdvanceButton_OnPressed;
    }

    private void MouseAdvanceButton_OnPressed(MenuButton obj)
    {
        waitingForInput = false;
    }

    private void Update()
    {
        if (waitingForInput && ControlSystem.ContinueButtonDown())
        {
            waitingForInput = false;
        }
    }

    /// <summary>
    /// Fills AllResults with every ResultData under GameData that has not been seen; true forgets
    /// the seen ones first.
    /// </summary>
    public void ReloadAllResults(bool clearSeen)
    {
        if (clearSeen)
        {
            resultsAlreadySeen.Clear();
        }

        allResults.Clear();

        foreach (ResultData result in Resources.LoadAll<ResultData>("GameData"))
        {
            if (!resultsAlreadySeen.Contains(result))
            {
                allResults.Add(result);
            }
        }
    }

    public void RunResults()
    {
        gameObject.SetActive(true);
        resultLabel.text = string.Empty;

        StartCoroutine(RunResultsAsync());
    }

    private IEnumerator RunResultsAsync()
    {
        foreach (ResultData result in allResults.ToArray())
        {
            if (Game.Instance.VariableSystem.Evaluate(result.Conditions))
            {
                allResults.Remove(result);
                resultsAlreadySeen.Add(result);

                AudioManager.Instance.PlaySound2D(paperSound, 1f, 1f);
                resultLabel.text = result.ResultText;

                waitingForInput = true;
                while (waitingForInput)
                {
                    yield return null;
                }
            }
        }

        gameObject.SetActive(false);

        if (OnFinished != null)
        {
            OnFinished();
        }
    }
}
