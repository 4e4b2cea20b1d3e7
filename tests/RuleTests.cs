/*
 * Tests the scheduling rules behind the jobs. Each test builds its own scene through
 * JobTests.Open, from command strings or a pressed date. It then reads the result from progress in
 * JobTests.Model, the status text, the window labels or the button states. Later Program.Command
 * calls act on that same scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Expected fractions trace the calendar: Wednesday 08:00 is 2 working days in. Saturday and
    /// Sunday both hold at Friday's end, which is 4 days plus 16 hours to midnight. Dates before
    /// the start give 0 and dates after the finish give 1.
    /// </summary>
    [Theory]
    [InlineData("2019-04-10T08:00:00", 2 / 9.375)]
    [InlineData("2019-04-13T12:00:00", (4 + 16 / 24.0) / 9.375)]
    [InlineData("2019-04-14T12:00:00", (4 + 16 / 24.0) / 9.375)]
    [InlineData("2019-04-05T12:00:00", 0)]
    [InlineData("2019-04-22T12:00:00", 1)]
    public void ProgressCountsWorkingTimeAndFreezesOverTheWeekendAtFridaysEnd(string date, double expected)
    {
        // Level 1 Slab runs from Monday 4/8 08:00 to Friday 4/19 17:00: 9.375 days without the weekend.
        Scene scene = JobTests.Open(JobTests.Press(date));

        Assert.Equal(expected, JobTests.Model(scene)["Level_1_Slab"][0].Item1, 3);
    }

    /// <summary>
    /// Both speed and duration pairs land play on a weekend and expect Monday 3/4, at noon or at
    /// midnight.
    /// </summary>
    [Theory]
    [InlineData("1", "1.5", "3/4/2019 12:00:00\nWeek 2\nDay 4 Monday")]
    [InlineData("2", "1", "3/4/2019 00:00:00\nWeek 2\nDay 4 Monday")]
    public void PlayingOntoASaturdayOrSundayJumpsToMonday(string speed, string seconds, string status)
    {
        Scene scene = JobTests.Open("click Stop", "speed " + speed, "toggle Play", "frames 1 " + seconds);

        Assert.Equal(status, JobTests.Status(scene));
    }

    [Fact]
    public void SeekButtonsClampTheWindowAtTheStartAndFinishDates()
    {
        // Two zoom-ins and then four seek-rights reach the last window, Day 126 to Day 168.
        Scene scene = JobTests.Open(new[] { "click Stop", "click ZoomIn", "click ZoomIn" }.Concat(Enumerable.Repeat("click SeekRight", 4)).ToArray());
        Assert.Equal(("Day 126", "Day 168"), (JobTests.Labels(scene)[0], JobTests.Labels(scene)[^1]));
        Assert.False(scene.Buttons["SeekRight"].interactable);

        // Five seek-lefts are one more than the seek-rights, so the extra press checks the clamp
        // at the start.
        for (int i = 0; i < 5; i++)
        {
            Program.Command(scene, "click SeekLeft");
        }

        Assert.Equal(("Day 1", "Day 42"), (JobTests.Labels(scene)[0], JobTests.Labels(scene)[^1]));
        Assert.False(scene.Buttons["SeekLeft"].interactable);
        Assert.True(scene.Buttons["SeekRight"].interactable);
    }

    [Fact]
    public void DragPastTheBarIsClampedToItsEnds()
    {
        // A drag of 900 overshoots the end of the bar and pins to 8/15/2019 17:00, while -100
        // overshoots the start.
        Scene scene = JobTests.Open("drag 900");
        Assert.StartsWith("8/15/2019 17:00:00\n", JobTests.Status(scene));

        Program.Command(scene, "drag -100");

        Assert.StartsWith("3/1/2019 00:00:00\n", JobTests.Status(scene));
    }

    /// <summary>
    /// Ten children still pad to one digit because the highest index, 9, has one digit.
    /// </summary>
    [Theory]
    [InlineData(1, "(0)Child")]
    [InlineData(10, "(9)Child")]
    public void ChangePadsToTheDigitsOfTheHighestIndex(int children, string last)
    {
        GameObject parent = new GameObject("Parent");
        for (int i = 0; i < children; i++)
        {
            new GameObject("Child").transform.SetParent(parent.transform);
        }
        name numbering = new GameObject("Numbering").AddComponent<name>();
        numbering.go = parent;

        numbering.Change();

        Assert.Equal(last, parent.transform.GetChild(children - 1).name);
    }
}
