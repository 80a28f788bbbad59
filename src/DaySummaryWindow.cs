/*
 * Shows an animated end-of-day report. DayEnded activates the window and starts a coroutine that
 * slides in the day number and the population, happiness and wealth changes, one after another
 * with sounds. It then grows or shrinks the population by comparing happiness against a threshold
 * variable. Only after the last label settles does a continue press or a mouse-button click close
 * the window and raise OnFinished.
 */
using UnityEngine;
using System.Collections;
using HedgehogTeam.EasyTouch;

public class DaySummaryWindow : MonoBehaviour
{
    [SerializeField]
    private VariableData happinessThresholdVariable = null;

    [SerializeField]
    private Transform mover = null;
    [SerializeField]
    private AudioClip paperSound = null;

    [SerializeField]
    private AudioClip resultSound = null;

    [SerializeField]
    private TextMesh happyLabel = null;

    [SerializeField]
    private TextMesh populationLabel = null;

    [SerializeField]
    private TextMesh wealthLabel = null;

    [SerializeField]
    private TextMesh resultLabel = null;

    [SerializeField]
    private TextMesh dayNumLabel = null;

    [SerializeField]
    private Transform endLabel = null;

    [SerializeField]
    private MenuButton mouseAdvanceButton = null;

    /// <summary>
    /// Set true only when the reveal sequence ends, so presses during the animation are ignored;
    /// both input paths clear it before Advance, so one press can't advance twice.
    /// </summary>
    private bool waitingForInput = false;

    public System.Action OnFinished;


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
        if (waitingForInput)
        {
            waitingForInput = false;
            Advance();
        }
    }

    private void Update()
    {
        if (waitingForInput && ControlSystem.ContinueButtonDown())
        {
            waitingForInput = false;
            Advance();
        }
    }

    /// <summary>
    /// Deactivating the object stops the coroutine and, through OnDisable, unsubscribes the mouse
    /// handler before listeners are told the window is done.
    /// </summary>
    private void Advance()
    {
        AudioManager.Instance.PlaySound2D(paperSound, 1f, 1f);
        waitingForInput = false;
        gameObject.SetActive(false);

        if (OnFinished != null)
        {
            OnFinished();
        }
    }

    public void DayEnded(int happyChange, int populationChange, int wealthChange, int dayNum)
    {
        gameObject.SetActive(true);
        AudioManager.Instance.PlaySound2D(paperSound, 1f, 1f);

        StartCoroutine(DayEndedAsync(happyChange, populationChange, wealthChange, dayNum));
    }
    private IEnumerator DayEndedAsync(int happyChange, int populationChange, int wealthChange, int dayNum)
    {
        var gren = new Color(0f, 0.5f, 0f, 1f);
        // Positive changes show dark green and negative ones red; zero first gets green from the
        // >= test and is then overridden to black.
        happyLabel.color = happyChange >= 0 ? gren : Color.red;
        if (happyChange == 0)
        {
            happyLabel.color = Color.black;
        }
        populationLabel.color = populationChange >= 0 ? gren : Color.red;
        if (populationChange == 0)
        {
            populationLabel.color = Color.black;
        }
        wealthLabel.color = wealthChange >= 0 ? gren : Color.red;
        if (wealthChange == 0)
        {
            wealthLabel.color = Color.black;
        }
        happyLabel.gameObject.SetActive(false);
        populationLabel.gameObject.SetActive(false);
        wealthLabel.gameObject.SetActive(false);
        resultLabel.gameObject.SetActive(false);
        dayNumLabel.gameObject.SetActive(false);
        endLabel.gameObject.SetActive(false);

        // The panel drops in from 10 units above; each wait matches a tween's length, so the next
        // label starts as the previous one lands.
        JerkIn(mover, Vector3.up * 10f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        dayNumLabel.text = "Day " + dayNum + " complete!";
        dayNumLabel.gameObject.SetActive(true);
        JerkIn(dayNumLabel.transform, Vector3.left, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // Positive values get an explicit plus, so 3 shows "Population +3", while ToString already
        // gives -3 its minus sign.
        populationLabel.text = "Population " + (populationChange >= 0 ? "+" + populationChange : populationChange.ToString());
        populationLabel.gameObject.SetActive(true);
        JerkIn(populationLabel.transform, Vector3.left, 0.5f);
        AudioManager.Instance.PlaySound2D(resultSound, 1f, 1f);

        yield return new WaitForSeconds(0.3f);
        happyLabel.text = "Happiness " + (happyChange >= 0 ? "+" + happyChange : happyChange.ToString());
        happyLabel.gameObject.SetActive(true);
        JerkIn(happyLabel.transform, Vector3.left, 0.5f);
        AudioManager.Instance.PlaySound2D(resultSound, 1f, 1f);

        yield return new WaitForSeconds(0.3f);
        wealthLabel.text = "Wealth " + (wealthChange >= 0 ? "+" + wealthChange : wealthChange.ToString());
        wealthLabel.gameObject.SetActive(true);
        JerkIn(wealthLabel.transform, Vector3.left, 0.5f);
        AudioManager.Instance.PlaySound2D(resultSound, 1f, 1f);

        yield return new WaitForSeconds(1f);

        // This growth is applied after the population label was shown, so that label shows only
        // the change passed in.
        int happinessThreshold = Game.Instance.VariableSystem.GetIntVariable(happinessThresholdVariable);
        if (Game.Instance.GetStat(StatTypes.Happiness) >= happinessThreshold)
        {
            resultLabel.text = "People are happy, \nthe city is growing!";
            resultLabel.gameObject.SetActive(true);
            // Integer math, and Random.Range excludes its upper bound. Happiness 70 over threshold
            // 50 gives 20 / 2 = 10 plus -1..3, so +9 to +13, clamped to at least 1 and at most 50.
            var popChange = Mathf.Clamp((Game.Instance.GetStat(StatTypes.Happiness) - happinessThreshold) / 2 + Random.Range(-1, 4), 1, 50);
            Game.Instance.ChangeStat(StatTypes.Population, popChange, false);
        }
        else
        {
            resultLabel.text = "People are sad, \nthe city is shrinking!";
            resultLabel.gameObject.SetActive(true);
            // Threshold 50 with happiness 45 gives 5 / 2 = 2 plus -2..1, so 0..3, clamped to 1..3
            // and negated. A sad day loses at least 1 and at most 50.
            var popChange = -Mathf.Clamp((happinessThreshold - Game.Instance.GetStat(StatTypes.Happiness)) / 2 + Random.Range(-2, 2), 1, 50);
            Game.Instance.ChangeStat(StatTypes.Population, popChange, false);
        }
        JerkIn(resultLabel.transform, Vector3.left, 0.5f);

        yield return new WaitForSeconds(0.4f);
        endLabel.gameObject.SetActive(true);
        JerkIn(endLabel, Vector3.left, 0.5f);
        yield return new WaitForSeconds(0.5f);

        waitingForInput = true;
    }

    /// <summary>
    /// Moves the transform by amt at once, then tweens it back to where it was with quartic
    /// ease-out, so it seems to snap in from that offset.
    /// </summary>
    private void JerkIn(Transform t, Vector3 amt, float time)
    {
        t.position += amt;
        Go.to(t, time, new GoTweenConfig().position(t.position - amt).setEaseType(GoEaseType.QuartOut));
    }
}
