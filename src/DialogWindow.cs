/*
 * Plays a speaker's dialog line by line with a typewriter effect. RunDialogAsync sets the name
 * plate and, for each line, runs RunLineAsync, which reveals letters with voice blips; a continue
 * press or mouse click shows the full line at once. Between lines it waits for another press or
 * click. On the last line it either waits too or shows the yes/no graphic and returns. Bracketed
 * words such as [sir] are resolved by the player's gender variable first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InControl;
using HedgehogTeam.EasyTouch;

public class DialogWindow : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshPro nameText = null;

    [SerializeField]
    private TMPro.TextMeshPro descriptionText = null;

    [SerializeField]
    private GameObject dialogContinueSpaceGraphic = null;

    [SerializeField]
    private GameObject dialogContinueYesNoGraphic = null;

    [SerializeField]
    private AudioClip talkSound = null;

    [SerializeField]
    private VariableData playerIsMaleVar = null;

    [SerializeField]
    private MenuButton mouseButton;
    /// <summary>
    /// Set by the mouse button's event and polled by the coroutines; each wait clears it first so
    /// an earlier click doesn't count.
    /// </summary>
    private bool hasClickInput;

    [SerializeField]
    private Dictionary<string, string> genderWordReplacement = new Dictionary<string, string>();


    /// <summary>
    /// Each key is the word as written inside brackets in dialog text, and its value replaces it
    /// when the player is not male. Matching is case-sensitive, so both casings are listed.
    /// </summary>
    private void Awake()
    {
        genderWordReplacement["lord"] = "lady";
        genderWordReplacement["Lord"] = "Lady";
        genderWordReplacement["king"] = "queen";
        genderWordReplacement["King"] = "Queen";
        genderWordReplacement["sir"] = "madam";
        genderWordReplacement["Sir"] = "Madam";
        genderWordReplacement["sire"] = "madam";
        genderWordReplacement["Sire"] = "Madam";
        genderWordReplacement["son"] = "daughter";
        genderWordReplacement["Son"] = "Daughter";
        genderWordReplacement["boyfriend"] = "girlfriend";
        genderWordReplacement["Boyfriend"] = "Girlfriend";
        genderWordReplacement["liege"] = "lady";
        genderWordReplacement["Liege"] = "Lady";
        genderWordReplacement["sonny"] = "sweetie";
        genderWordReplacement["Sonny"] = "Sweetie";

        dialogContinueSpaceGraphic.SetActive(false);
        dialogContinueYesNoGraphic.SetActive(false);
    }

    private void OnEnable()
    {
        mouseButton.OnPressed += MouseButton_OnPressed;
    }
    private void OnDisable()
    {
        mouseButton.OnPressed -= MouseButton_OnPressed;
    }

    private void MouseButton_OnPressed(MenuButton obj)
    {
        hasClickInput = true;
    }

    public void Clear()
    {
        dialogContinueSpaceGraphic.SetActive(false);
        dialogContinueYesNoGraphic.SetActive(false);
        gameObject.SetActive(false);
        nameText.text = string.Empty;
        descriptionText.text = string.Empty;
    }

    public IEnumerator RunDialogAsync(IssueDialog dialog, CharacterData speaker, bool requireInputOnLastLine = false)
    {
        nameText.color = speaker.NameColor;
        nameText.text = speaker.CharacterName;

        for (var i = 0; i < dialog.Lines.Count; i++)
        {
            dialogContinueSpaceGraphic.SetActive(false);
            dialogContinueYesNoGraphic.SetActive(false);

            yield return StartCoroutine(RunLineAsync(descriptionText, dialog.Lines[i], speaker));

            yield return new WaitForSeconds(0.05f);

            // Every line but the last waits for input; the last waits only if
            // requireInputOnLastLine, otherwise the yes/no graphic stays up and the coroutine ends
            // without waiting.
            if (i < (dialog.Lines.Count - 1) || requireInputOnLastLine)
            {
                dialogContinueSpaceGraphic.SetActive(true);

                var next = false;
                hasClickInput = false;
                while (!next)
                {
                    if (ControlSystem.ContinueButtonDown() || hasClickInput)
                    {
                        hasClickInput = false;
                        dialogContinueSpaceGraphic.SetActive(false);
                        dialogContinueYesNoGraphic.SetActive(false);
                        next = true;
                    }
                    // Yielding each frame lets ContinueButtonDown see the next frame's key state;
                    // without it the loop would never end.
                    yield return null;
                }
            }
            else
            {
                dialogContinueYesNoGraphic.SetActive(true);
            }

            yield return null;
        }
    }

    private IEnumerator RunLineAsync(TMPro.TextMeshPro textMesh, IssueDialogLine line, CharacterData speaker)
    {
        var soundCounter = 0;
        float timePerLetter = 0.01f;
        float timePerPeriod = 0.24f;
        float timePerComma = 0.12f;
        var skipping = false;
        float timeQueued = 0f;
        var nextIndexToAppear = 0;
        float timeToLeaveUpCurrentLetter = 0f;
        // These characters skip the faint preview and appear solid as soon as they are next.
        string lettersToAlwaysShowSolid = ".,:;?!-";
        string processedDialog = RunReplacementDictionary(line.DialogText, genderWordReplacement, !Game.Instance.VariableSystem.GetBoolVariable(playerIsMaleVar));
        // The whole line is laid out at once in fully transparent color, so letters keep their
        // final places as they appear instead of the text reflowing.
        textMesh.text = "<color=#00000000>" + processedDialog + "</color>";
        hasClickInput = false;
        while (nextIndexToAppear < processedDialog.Length && !skipping)
        {
            if (ControlSystem.ContinueButtonDown() || hasClickInput)
            {
                skipping = true;
                hasClickInput = false;
            }

            // Frame time accumulates and each step spends its own delay, so at low frame rates
            // several letters can appear in one frame; the first delay is 0, so the first step
            // happens at once.
            timeQueued += Time.deltaTime;

            while (timeQueued >= timeToLeaveUpCurrentLetter && !skipping)
            {
                timeQueued -= timeToLeaveUpCurrentLetter;
                // The voice clip plays on one step in eight at a random pitch within the speaker's
                // range; punctuation resets the counter so the step after it speaks.
                if (soundCounter <= 0)
                {
                    AudioManager.Instance.PlaySound2D(talkSound, 1f, UnityEngine.Random.Range(speaker.VoicePitchMin, speaker.VoicePitchMax));
                    soundCounter = 7;
                }
                else
                {
                    soundCounter--;
                }

                if (nextIndexToAppear <= processedDialog.Length)
                {
                    var visibleText = processedDialog.Substring(0, nextIndexToAppear);
                    var invisibleText = processedDialog.Substring(nextIndexToAppear, processedDialog.Length - nextIndexToAppear);
                    // Letters before the index are solid, the letter at the index is a faint
                    // preview (solid if punctuation), and the rest stay transparent. For "Hi." at
                    // index 1: solid "H", faint "i", hidden ".".
                    if (invisibleText.Length >= 1)
                    {
                        if (lettersToAlwaysShowSolid.Contains(invisibleText.Substring(0, 1)))
                        {
                            visibleText += invisibleText.Substring(0, 1);
                        }
                        else
                        {
                            visibleText = visibleText + "<color=#00000066>" + invisibleText.Substring(0, 1) + "</color>";
                        }
                        invisibleText = invisibleText.Substring(1, invisibleText.Length - 1);
                    }
                    textMesh.text = visibleText + "<color=#00000000>" + invisibleText + "</color>";

                    if (nextIndexToAppear < processedDialog.Length)
                    {
                        var letterToConsider = processedDialog.Substring(nextIndexToAppear, 1);

                        // The delay after this step depends on the letter just previewed: 0.01 s
                        // normally, 0.24 s for . ? or !, and 0.12 s for , ; : or -.
                        timeToLeaveUpCurrentLetter = timePerLetter;

                        if (letterToConsider == "." || letterToConsider == "?" || letterToConsider == "!")
                        {
                            timeToLeaveUpCurrentLetter = timePerPeriod;
                            soundCounter = 0;
                        }
                        if (letterToConsider == "," || letterToConsider == ";" || letterToConsider == ":" || letterToConsider == "-")
                        {
                            timeToLeaveUpCurrentLetter = timePerComma;
                            soundCounter = 0;
                        }
                    }
                }
                nextIndexToAppear++;
            }
            yield return null;
        }
        // Reached when the whole line is shown or skipped; plain text without color tags shows
        // every letter solid.
        textMesh.text = processedDialog;
        yield return null;
    }

    /// <summary>
    /// Each "[key]" becomes its mapped word when useReplacement is true, or the bare key otherwise,
    /// so "Yes, [sire]." becomes "Yes, madam." or "Yes, sire."; unbracketed text is untouched.
    /// </summary>
    private string RunReplacementDictionary(string source, Dictionary<string,string> replacements, bool useReplacement)
    {
        var ret = source;
        foreach (var key in replacements.Keys)
        {
            if (useReplacement)
            {
                ret = ret.Replace("[" + key + "]", replacements[key]);
            }
            else
            {
                ret = ret.Replace("[" + key + "]", key);
            }
        }

        return ret;
    }
}
