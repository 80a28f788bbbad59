/*
 * Each test starts a reign through Play in the constructor and runs until a question is asked, so
 * every test begins with the game running and a dialog waiting. Each display is then found among
 * the listeners of Game's OnStatChanged and OnGameStateChanged events, and its shown state is
 * checked. The tests cover the counting stat text, the coin stack, the city wipe, floaters, the
 * conditional graphic and animation, the aspect pin, the sliced dialog mesh and the ambient light
 * steps. Changes are made directly on Play.Game or its VariableSystem, and time is advanced with
 * Play.Seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each display of the scene, in play.
/// </summary>
public class DisplayTests
{
    public DisplayTests()
    {
        // xUnit builds a new instance for every test, so this setup runs again before each one.
        Play.Reign();
        Play.Until(Play.Asked, true);
    }

    // The displays that listen to Game.
    static IEnumerable<T> Listening<T>()
    {
        // A display is found as the Target of one of its handlers. Only displays that subscribed
        // an instance method are seen, because a static handler has a null Target, which OfType
        // drops.
        return Play.Game.OnStatChanged.GetInvocationList().Concat(Play.Game.OnGameStateChanged.GetInvocationList()).Select(d => d.Target).OfType<T>();
    }

    [Fact]
    public void StatDisplayCountsToTheNewValueRedBelowZero()
    {
        // At the start, the wealth display is the only StatDisplay whose text reads 60.
        TextMeshPro wealth = Listening<StatDisplay>().Select(d => Play.Get<TextMeshPro>(d, "textDisplay")).Single(t => t.text == "60");

        // Wealth goes from 60 to -40. After 0.1 s the text must be partway, inside -39..59. One
        // second later it must have settled on -40 and turned red because it is below zero.
        Play.Game.ChangeStat(StatTypes.Wealth, -100);
        Play.Seconds(0.1f);
        Assert.InRange(int.Parse(wealth.text), -39, 59);
        Play.Seconds(1f);
        Assert.Equal("-40", wealth.text);
        Assert.Equal(Color.red, wealth.color);

        // From -40, a change of -100 and then +3 while the count is still running must end at
        // -137. A second change therefore retargets the count instead of being lost.
        Play.Game.ChangeStat(StatTypes.Wealth, -100);
        Play.Seconds(0.1f);
        Play.Game.ChangeStat(StatTypes.Wealth, 3);
        Play.Seconds(1f);
        Assert.Equal("-137", wealth.text);
    }

    [Fact]
    public void CoinStackFillsAtOnceThenDropsOrRemovesCoinsOneByOne()
    {
        Transform stack = Play.Get<Transform>(Listening<WealthDisplay>().Single(), "coinList");
        // GetComponentsInChildren includes the stack's own Transform, so it is excluded and only
        // the active coins are counted.
        Func<int> shown = () => stack.GetComponentsInChildren<Transform>().Count(c => c != stack && c.gameObject.activeSelf);
        Assert.Equal(12, shown());

        // At wealth 70, one coin appears in the next frame and the stack reaches 14 a second
        // later. Dropping to 30 takes one coin away at once and settles at 6.
        Play.Game.ChangeStat(StatTypes.Wealth, 10);
        Play.Seconds(Play.Frame);
        Assert.Equal(13, shown());
        Play.Seconds(1f);
        Assert.Equal(14, shown());

        Play.Game.ChangeStat(StatTypes.Wealth, -40);
        Play.Seconds(Play.Frame);
        Assert.Equal(13, shown());
        Play.Seconds(1f);
        Assert.Equal(6, shown());

        GameObject display = Listening<WealthDisplay>().Single().gameObject;
        // The display is turned off and on while a coin change is under way. The count must still
        // end at 10 for wealth 50 (30 + 10 + 10).
        Play.Game.ChangeStat(StatTypes.Wealth, 10);
        Play.Seconds(Play.Frame);
        display.SetActive(false);
        display.SetActive(true);
        Play.Game.ChangeStat(StatTypes.Wealth, 10);
        Play.Seconds(1f);
        Assert.Equal(10, shown());
    }

    [Fact]
    public void CityWipesBetweenItsPopulationThresholds()
    {
        CitySegmentDisplay city = Listening<CitySegmentDisplay>().Single();
        Transform cover = Play.Get<Transform>(city, "coverupImage");
        Assert.Equal(0f, Play.Get<Image>(city, "imageToWipe").fillAmount);

        // Adding 75 population and playing 14 s must wipe imageToWipe to half. coverupImage must
        // then sit at y 0 and still be shown.
        Play.Game.ChangeStat(StatTypes.Population, 75);
        Play.Seconds(14f);

        Assert.Equal(0.5f, Play.Get<Image>(city, "imageToWipe").fillAmount, 2);
        Assert.Equal(0f, cover.position.y, 3);
        Assert.True(cover.gameObject.activeSelf);
    }

    [Fact]
    public void FloatersStackAtTheLowestFreeHeightAndLeave()
    {
        FloaterManager floaters = Play.Get<FloaterManager>(Play.Game, "floaterManager");
        // This is the manager's live list, so it shows additions and removals without being
        // fetched again.
        List<Floater> current = Play.Get<List<Floater>>(floaters, "currentFloaters");
        // Two changes in a row take heights 0 and 1, and their floaters stand one world unit
        // apart.
        Play.Game.ChangeStat(StatTypes.Wealth, 1);
        Play.Game.ChangeStat(StatTypes.Wealth, 1);
        Play.Seconds(2f);
        Floater first = current[0];
        Assert.Equal(new[] { 0f, 1f }, current.Select(f => f.Height));
        Assert.Equal(1f, current[1].transform.position.y - first.transform.position.y, 3);

        // About 4.7 s after appearing, both floaters are gone. A new floater takes height 0 again
        // as the lowest free slot, and the first floater's object no longer compares non-null a
        // second later.
        Play.Seconds(2.7f);
        Assert.Empty(current);
        Play.Game.ChangeStat(StatTypes.Wealth, 1);
        Assert.Equal(0f, current.Single().Height);
        Play.Seconds(1f);
        Assert.True(first == null);
    }

    [Fact]
    public void ConditionalGraphicFliesInAndHides()
    {
        ConditionalGraphic square = Listening<ConditionalGraphic>().Single();
        GameObject banners = Play.Get<GameObject>(square, "graphicToControl");
        Assert.False(banners.activeSelf);

        // The banners show at once at x -6. After 0.4 s they are above y 2, and after 0.9 s they
        // rest at (3, 1, 0). Turning the variable off hides them immediately.
        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), true);
        Assert.True(banners.activeSelf);
        Assert.Equal(-6f, banners.transform.position.x);
        Play.Seconds(0.4f);
        Assert.True(banners.transform.position.y > 2f);
        Play.Seconds(0.5f);
        Assert.Equal(new Vector3(3f, 1f, 0f).ToString(), banners.transform.position.ToString());

        Play.Game.VariableSystem.SetVariable(Play.Var("FestivalHeld"), false);
        Assert.False(banners.activeSelf);
    }

    [Fact]
    public void ConditionalAnimationPlaysOnEachFlip()
    {
        Animation hills = Play.Get<Animation>(Listening<ConditionalAnimation>().Single(), "animationToControl");
        // The clip stays null until the first flip. Each flip then plays a clip for its direction,
        // named after its asset file by the loader.
        Assert.Null(hills.clip);

        Play.Game.VariableSystem.SetVariable(Play.Var("BanditsSighted"), true);
        Assert.Equal("SmokeRises", hills.clip.name);
        Play.Game.VariableSystem.SetVariable(Play.Var("BanditsSighted"), false);
        Assert.Equal("SmokeClears", hills.clip.name);
    }

    [Fact]
    public void PinAndSlicedMeshFollowTheirSizes()
    {
        AspectRatioPin pin = Play.Get<Transform>(Play.StartWindow, "statsPanelToZeroOut").GetComponentsInChildren<AspectRatioPin>().Single();
        // The pin starts at x = 80/9, about 8.889, and must move to exactly 9 once the camera
        // aspect is set to 2.
        Assert.Equal(80f / 9f, pin.transform.position.x, 3);
        Play.Get<Camera>(pin, "cameraToCheckFrom").aspect = 2f;
        Play.Seconds(Play.Frame);
        Assert.Equal(9f, pin.transform.position.x);

        Mesh mesh = Play.Get<DialogWindow>(Play.Game, "dialogWindow").transform.GetComponentsInChildren<MeshFilter>().Single().mesh;
        // The dialog mesh is a sliced grid of 4 by 4 vertices. That gives 16 vertices and 9 cells
        // of 2 triangles each, so 18 × 3 indices. Its corners are (-4, -1) and (4, 1), and vertex
        // 5, the second row's second point, is inset 0.1 on both axes.
        Assert.Equal(16, mesh.vertices.Length);
        Assert.Equal(18 * 3, mesh.triangles.Length);
        Assert.Equal(new Vector3(-4f, -1f, 0f), mesh.vertices[0]);
        Assert.Equal(new Vector3(4f, 1f, 0f), mesh.vertices[15]);
        Assert.Equal(new Vector3(-3.9f, -0.9f, 0f).ToString(), mesh.vertices[5].ToString());
    }

    [Fact]
    public void AmbientLightStepsWithEachIssue()
    {
        Color[] steps = Play.Get<Color[]>(Play.Game, "ambientLightProgression");
        // Forcing the MillStones issue and waiting 3 s must show the first light step. Answering Y
        // and waiting 3 s after the next question must show the second.
        Play.Force("MillStones");
        Play.Seconds(3f);
        Assert.Equal(steps[0], RenderSettings.ambientLight);

        Play.Key(KeyCode.Y);
        Play.Until(Play.Asked, true);
        Play.Seconds(3f);
        Assert.Equal(steps[1], RenderSettings.ambientLight);
    }
}
