/*
 * Drives the example scene as a user would, one test per job, and checks what the screen texts and
 * the model show afterwards. Open builds a fresh scene, runs its first frame and applies commands
 * that must all succeed; the helpers read back the status text, the timestamp labels sorted by x
 * and each element's cut-offs or animator time. Test parallelization is off because the frame
 * loop, Screen and MinimumWindowSize are static and shared by every scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/PROJECT.md, through the example's scene and the player loop.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The schedule's full range, 241500 minutes (167 days and 17 hours), which the 600-wide
    /// timeline spans when not zoomed.
    /// </summary>
    static readonly DateTime StartDate = new DateTime(2019, 3, 1), FinishDate = new DateTime(2019, 8, 15, 17, 0, 0);

    /// <summary>
    /// Each command must return null, so a bad command fails the test here rather than later.
    /// </summary>
    internal static Scene Open(params string[] commands)
    {
        Scene scene = Program.Build();
        EngineLoop.Frame(0f);
        foreach (string command in commands)
        {
            Assert.Null(Program.Command(scene, command));
        }
        return scene;
    }

    /// <summary>
    /// A press on the full window's timeline at the given date.
    /// </summary>
    internal static string Press(string date)
    {
        // Maps a date to timeline x as 600 times its share of the range; 2019-04-26T08:00:00 is
        // 81120 minutes in, giving a press at about 201.54. This holds only while the window shows
        // the whole range.
        DateTime at = DateTime.Parse(date, CultureInfo.InvariantCulture);
        return "press " + (600 * (at - StartDate).TotalMinutes / (FinishDate - StartDate).TotalMinutes).ToString(CultureInfo.InvariantCulture);
    }

    internal static string Status(Scene scene) => scene.Simulation.StatusIndicatorText.text;

    /// <summary>
    /// Sorted by x, so the first and last labels are the window's two ends.
    /// </summary>
    internal static string[] Labels(Scene scene) => scene.Simulation.TimeStampContainer.transform.Cast<Transform>().Select(t => t.GetComponent<TimeStamp>())
        .OrderBy(t => t.rectTransform.anchoredPosition.x).Select(t => t.TimeStampText.text).ToArray();

    /// <summary>
    /// Each element's materials' cut-offs as (X, Y), and its animator's time as (time, 0).
    /// </summary>
    internal static Dictionary<string, (float, float)[]> Model(Scene scene) => scene.Model.transform.Cast<Transform>()
        .Select(t => t.GetComponent<CustomAnimationPlayback>()).ToDictionary(p => p.name, p => p.GetType().GetFields().Select(f => f.GetValue(p))
        .Select(v => v is Material m ? (m.GetFloat("_XCutOff"), m.GetFloat("_YCutOff")) : (((Animator)v).GetCurrentAnimatorStateInfo(0).normalizedTime, 0f)).ToArray());

    [Fact]
    public void OpensTheScheduleAtTheFinishDateWithTheModelFullyBuilt()
    {
        Scene scene = Open();

        Assert.Equal(18, scene.Simulation.schedules.Count);
        Assert.Equal("Current Date:\t8/15/2019", scene.Simulation.CurrentDateText.text);
        Assert.Equal("8/15/2019 17:00:00\nWeek 25\nDay 168 Thursday", Status(scene));
        Assert.Equal("Start\n\n3/1/2019", scene.Simulation.StartDateText.text);
        Assert.Equal("Finish\n\n8/15/2019", scene.Simulation.FinishDateText.text);
        Assert.Equal(new[] { "Day 1", "Day 17", "Day 34", "Day 51", "Day 68", "Day 84", "Day 101", "Day 118", "Day 135", "Day 151", "Day 168" }, Labels(scene));
        // Every pair has a 1 in it: each material fully cut in X or Y, and each animator at time
        // 1.
        Assert.All(Model(scene).Values.SelectMany(v => v), cut => Assert.Equal(1f, Math.Max(cut.Item1, cut.Item2)));
    }

    [Fact]
    public void PlayAdvancesTheDateAndPauseHoldsIt()
    {
        // Stop first so play starts from the start date; two frames of 0.25 s then give 12 hours,
        // so at speed 1 one second of play is one day.
        Scene scene = Open("click Stop", "toggle Play", "frames 2 0.25");

        Assert.StartsWith("3/1/2019 12:00:00\n", Status(scene));
        // 12 hours is 720 of the 241500 minutes, so the seek bar stands at about 1.79.
        Assert.Equal(600 * 720 / 241500f, scene.Simulation.TimelineSeekBar.anchoredPosition.x, 3);
        Assert.True(Model(scene)["Bored_Piles_Pile_Caps"][0].Item2 > 0f);

        // After pausing, two seconds of frames leave the date where it was.
        Program.Command(scene, "toggle Play");
        Program.Command(scene, "frames 2 1");

        Assert.StartsWith("3/1/2019 12:00:00\n", Status(scene));
    }

    [Fact]
    public void SpeedSetsHowFastTheDateAdvances()
    {
        // At speed 2 a quarter second gives the same 12 hours that half a second gives at speed 1.
        Scene scene = Open("click Stop", "speed 2", "toggle Play", "frames 1 0.25");

        Assert.StartsWith("3/1/2019 12:00:00\n", Status(scene));
    }

    [Fact]
    public void StopPausesAndShowsTheStartDate()
    {
        // Thirty seconds of play, then Stop: Play is off, the texts show the start, and every
        // cut-off and animator time is back at 0.
        Scene scene = Open("click Stop", "toggle Play", "frames 30 1", "click Stop");

        Assert.False(scene.Toggles["Play"].isOn);
        Assert.Equal("Current Date:\t3/1/2019", scene.Simulation.CurrentDateText.text);
        Assert.Equal("3/1/2019 00:00:00\nWeek 1\nDay 1 Friday", Status(scene));
        Assert.All(Model(scene).Values.SelectMany(v => v), cut => Assert.Equal((0f, 0f), cut));
    }

    [Fact]
    public void PlaybackStopsWithTheTextsOnTheWindowsEndDate()
    {
        // ZoomIn halves the window to its first half, which ends 120750 minutes in, at 5/23/2019
        // 20:30; ninety seconds would pass that, and play stops there with Play off.
        Scene scene = Open("click Stop", "click ZoomIn", "toggle Play", "frames 90 1");

        Assert.False(scene.Toggles["Play"].isOn);
        Assert.Equal("Current Date:\t5/23/2019", scene.Simulation.CurrentDateText.text);
        Assert.StartsWith("5/23/2019 20:30:00\n", Status(scene));
    }

    [Fact]
    public void StatusTogglesChooseTheTextFromTheNextChangeOfTheDate()
    {
        // Switching Date and Day off leaves the text unchanged until the date next changes.
        Scene scene = Open("toggle Date", "toggle Day");
        Assert.Equal("8/15/2019 17:00:00\nWeek 25\nDay 168 Thursday", Status(scene));

        // Pressing at 0 moves the date to the start, and the status is rebuilt without the date
        // and the day number but with the weekday.
        Program.Command(scene, "press 0");

        Assert.Equal("00:00:00\nWeek 1\nFriday", Status(scene));
    }

    [Fact]
    public void PressAndDragOnTheTimelineMoveTheCurrentDate()
    {
        // x 300 is half the range, 120750 minutes, giving 5/23/2019 20:30 and a fill of 0.5.
        Scene scene = Open("press 300");
        Assert.StartsWith("5/23/2019 20:30:00\n", Status(scene));
        Assert.Equal(0.5f, scene.Simulation.TimeLineFill.fillAmount, 3);

        // x 150 is a quarter, 60375 minutes or 41 days 22 h 15 min after the start: 4/11/2019
        // 22:15.
        Program.Command(scene, "drag 150");

        Assert.StartsWith("4/11/2019 22:15:00\n", Status(scene));
    }

    [Fact]
    public void ZoomInNarrowsTheWindowAndZoomOutShowsItAll()
    {
        // Zoomed in at the start date, the window is the first half; SeekLeft is off since nothing
        // lies before it.
        Scene scene = Open("click Stop", "click ZoomIn");
        Assert.Equal(("Day 1", "Day 84"), (Labels(scene)[0], Labels(scene)[^1]));
        Assert.True(scene.Buttons["ZoomOut"].interactable && scene.Buttons["SeekRight"].interactable);
        Assert.False(scene.Buttons["SeekLeft"].interactable);

        Program.Command(scene, "click SeekRight");
        // SeekRight then ZoomOut brings back the whole range, with all three buttons off again.
        Program.Command(scene, "click ZoomOut");

        Assert.Equal(("Day 1", "Day 168"), (Labels(scene)[0], Labels(scene)[^1]));
        Assert.False(scene.Buttons["ZoomOut"].interactable || scene.Buttons["SeekLeft"].interactable || scene.Buttons["SeekRight"].interactable);

        // Drag to the finish, then ZoomIn: the window is the half that holds the current date, and
        // the seek bar sits at its right end.
        Program.Command(scene, "drag 600");
        Program.Command(scene, "click ZoomIn");

        Assert.Equal(("Day 84", "Day 168"), (Labels(scene)[0], Labels(scene)[^1]));
        Assert.Equal((600f, 1f), (scene.Simulation.TimelineSeekBar.anchoredPosition.x, scene.Simulation.TimeLineFill.fillAmount));
    }

    [Fact]
    public void SeekRightAndLeftShiftTheWindowByItsWidth()
    {
        // Two ZoomIns give a quarter window; SeekRight moves it by its own width, from Day 1 to 42
        // to Day 42 to 84.
        Scene scene = Open("click Stop", "click ZoomIn", "click ZoomIn", "click SeekRight");
        Assert.Equal(("Day 42", "Day 84"), (Labels(scene)[0], Labels(scene)[^1]));

        Program.Command(scene, "click SeekLeft");

        Assert.Equal(("Day 1", "Day 42"), (Labels(scene)[0], Labels(scene)[^1]));
    }

    [Fact]
    public void EachElementMapsItsTaskProgressOntoItsCutOffOrAnimator()
    {
        // At 81120 minutes in, each element's fields show its task's progress: a partial X cut-off
        // of 4/7.375, a full X cut-off, full Y cut-offs, and nothing yet.
        Dictionary<string, (float, float)[]> model = Model(Open(Press("2019-04-26T08:00:00")));

        Assert.Equal(4 / 7.375f, model["Level_1_Column"][0].Item1, 3);
        Assert.Equal((1f, 0f), model["Level_1_Slab"][0]);
        Assert.Equal(new[] { (0f, 1f), (0f, 1f) }, model["Bored_Piles_Pile_Caps"]);
        Assert.Equal((0f, 0f), model["Level_1_Beam"][0]);
    }

    [Fact]
    public void MinimumWindowSizeIsSetAtAwakeAndResetOnQuit()
    {
        Open();
        // Set by a behaviour's Awake during Open's first frame.
        Assert.Equal((786, 593), (MinimumWindowSize.width, MinimumWindowSize.height));

        // OnApplicationQuit resets both to 0.
        EngineLoop.Quit();

        Assert.Equal((0, 0), (MinimumWindowSize.width, MinimumWindowSize.height));
    }

    [Fact]
    public void HideAndShowThePanel()
    {
        Scene scene = Open("click Hide");
        Assert.False(scene.Panel.PanelToHide.activeSelf);
        // Hide moves the controller to HidePos, (0, -200), and deactivates the panel; Show puts
        // both back.
        Assert.Equal(-200f, ((RectTransform)scene.Panel.transform).anchoredPosition.y);

        Program.Command(scene, "click Show");

        Assert.True(scene.Panel.PanelToHide.activeSelf);
        Assert.Equal(0f, ((RectTransform)scene.Panel.transform).anchoredPosition.y);
    }

    [Fact]
    public void LinkedScrollbarsKeepOneValue()
    {
        Scene scene = Open("scroll 1 0.3");
        // Setting either scrollbar carries its value to the other.
        Assert.Equal(0.3f, scene.Scrollbars.scrollbar2.value);

        Program.Command(scene, "scroll 2 0.7");

        Assert.Equal(0.7f, scene.Scrollbars.scrollbar1.value);
    }

    [Fact]
    public void FollowerTakesTheMainWidth()
    {
        Scene scene = Open("width 450");

        // Follower takes Main's width and keeps its own height of 40.
        Assert.Equal((450f, 40f), (scene.Widths.Follower.sizeDelta.x, scene.Widths.Follower.sizeDelta.y));
    }

    [Fact]
    public void ChangeNumbersTheChildrenWithZeroPadding()
    {
        // Numbers get two digits in brackets before the name; the twelfth child is Roof_Walls.
        Scene scene = Open("rename");

        Assert.Equal("(00)Bored_Piles_Pile_Caps", scene.Model.transform.GetChild(0).name);
        Assert.Equal("(11)Roof_Walls", scene.Model.transform.GetChild(11).name);
    }

    [Theory]
    [InlineData(700, 400, 800, 450, false)]
    [InlineData(1024, 400, 800, 450, false)]
    [InlineData(1024, 768, 1024, 768, true)]
    public void Test2RaisesASmallScreenTo800By450Windowed(int width, int height, int newWidth, int newHeight, bool fullScreen)
    {
        // Screen is set before Open because Build doesn't set it and its static values would carry
        // over from earlier tests; test2 raises a too-small screen to 800 x 450 windowed and
        // leaves 1024 x 768 full screen as it was.
        Screen.SetResolution(width, height, true);

        Open();

        Assert.Equal((newWidth, newHeight, fullScreen), (Screen.width, Screen.height, Screen.fullScreen));
    }
}
