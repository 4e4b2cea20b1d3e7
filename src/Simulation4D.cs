/*
 * Plays back a building schedule over time: Start loads schedule rows from a CSV into Schedule
 * components and links some rows, by position, to scene animations. A current date is mapped to
 * each row's progress between its planned start and end, with weekends discounted. A timeline
 * window inside the fixed project range can be zoomed and shifted, and the seek bar, fill and day
 * labels are drawn as fractions of that window. The date changes through playback each frame,
 * timeline clicks and drags, or Stop, and every change goes through ChangeCurrentDateTime, which
 * refreshes the animations, seek bar and texts together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Simulation4D : MonoBehaviour
{
    [Header("Managed UI")]
    public TMP_Text StatusIndicatorText;
    public TMP_Text StartDateText;
    public Button ZoomOutBtn;
    public Button SeekLeftBtn;
    public UIRectDragClick TimelineBar;
    public Image TimeLineFill;
    public RectTransform TimelineSeekBar;
    public GameObject TimeStampContainer;
    public GameObject TimeStampPrefab;
    /// <summary>
    /// Bounds of the visible timeline window. StartDate and FinishDate bound the whole project, and
    /// seek and zoom keep this window inside them.
    /// </summary>
    DateTime StartTimeStampDate;
    DateTime EndTimeStampDate;
    public Button ZoomInBtn;
    public Button SeekRightBtn;
    public TMP_Text FinishDateText;
    public TMP_Text CurrentDateText;
    public Toggle PlayPauseToggle;
    public Button StopBtn;
    public Slider SimulationSpeedSlider;
    public Toggle ShowDateToggle;
    public Toggle ShowTimeToggle;
    public Toggle ShowWeekToggle;
    public Toggle ShowDayToggle;
    public Toggle ShowWeekDayToggle;
    /// <summary>
    /// Simulated current time, assigned only in ChangeCurrentDateTime so the scene and UI always
    /// update with it.
    /// </summary>
    DateTime CurrentDateTime;
    DateTime StartDate;
    DateTime FinishDate;
    /// <summary>
    /// Month/day/year without leading zeros, used for every date shown on screen.
    /// </summary>
    const string DateFormat = "M/d/yyyy";
    bool isPlaying = false;


    [Header("Application Properties")]
    float SimulationSpeed = 1;
    int[] TimeStampStepLevel = new int[1];
    bool showDate = true;
    bool showTime = true;
    bool showWeek = true;
    bool showDay = true;
    bool showWeekDay = true;

    /// <summary>
    /// Filled in Start with one entry per CSV row in file order; the fixed indices used to link
    /// animations depend on that order.
    /// </summary>
    public List<Schedule> schedules = new List<Schedule>();

    public CustomAnimationPlayback Bored_Piles_Pile_Caps;
    public CustomAnimationPlayback Level_1_Slab;
    public CustomAnimationPlayback Level_1_Column;
    public CustomAnimationPlayback Level_1_Beam;
    public CustomAnimationPlayback Level_2_Slab;
    public CustomAnimationPlayback Level_2_Column;
    public CustomAnimationPlayback Level_2_Beam;
    public CustomAnimationPlayback Level_3_Slab;
    public CustomAnimationPlayback Level_3_Column;
    public CustomAnimationPlayback Level_3_Beam;
    public CustomAnimationPlayback Roof_Slab;
    public CustomAnimationPlayback Roof_Walls;

    private void Awake()
    {
        MinimumWindowSize.Set(786, 593);

        // The toggles are set from the fields before any listener is added, so these assignments
        // do not run the handlers.
        ShowDateToggle.isOn = showDate;
        ShowTimeToggle.isOn = showTime;
        ShowWeekToggle.isOn = showWeek;
        ShowDayToggle.isOn = showDay;
        ShowWeekDayToggle.isOn = showWeekDay;
        PlayPauseToggle.isOn = isPlaying;
        ZoomOutBtn.onClick.AddListener(OnZoomOutBtnClicked);
        ZoomInBtn.onClick.AddListener(OnZoomInBtnClicked);
        SeekLeftBtn.onClick.AddListener(OnSeekLeftBtnClicked);
        SeekRightBtn.onClick.AddListener(OnSeekRightBtnClicked);
        PlayPauseToggle.onValueChanged.AddListener(OnPlayPauseToggle);
        StopBtn.onClick.AddListener(OnStopBtnClicked);
        SimulationSpeedSlider.onValueChanged.AddListener(OnSimulationSpeedSliderChanged);
        ShowDateToggle.onValueChanged.AddListener(OnShowDateToggle);
        ShowTimeToggle.onValueChanged.AddListener(OnShowTimeToggle);
        ShowWeekToggle.onValueChanged.AddListener(OnShowWeekToggle);
        ShowDayToggle.onValueChanged.AddListener(OnShowDayToggle);
        ShowWeekDayToggle.onValueChanged.AddListener(OnShowWeekDayToggle);
        // Timeline clicks and drags arrive as a fraction of the bar's width.
        TimelineBar.dragClickEvent += OnTimeLineSeek;
    }

    void Start()
    {
        // Each row is a dictionary keyed by column header, and looking up a column the row lacks
        // throws.
        List<Dictionary<string, object>> data = CSVReader.Read("Sample Schedule");

        for (int i = 0; i < data.Count; i++)
        {
            // Each Schedule is added as a component on this same GameObject.
            Schedule schedule = gameObject.AddComponent<Schedule>();

            schedule.ID = data[i]["ID"].ToString();
            schedule.Name = data[i]["Name"].ToString();

            schedule.PlannedDuration = data[i]["Planned Duration"].ToString();
            // ParseExact accepts only a four-digit year, two-digit month and day, a literal T and
            // 24-hour time; any other layout throws FormatException and stops the load.
            schedule.PlannedStart = DateTime.ParseExact(data[i]["Planned Start"].ToString(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            schedule.PlannedEnd = DateTime.ParseExact(data[i]["Planned End"].ToString(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            schedule.ActualDuration = data[i]["Actual Duration"].ToString();
            schedule.ActualStart = DateTime.ParseExact(data[i]["Actual Start"].ToString(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            schedule.ActualEnd = DateTime.ParseExact(data[i]["Actual End"].ToString(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

            schedule.PlannedTotalCost = data[i]["Total Cost P"].ToString();
            schedule.ActualTotalCost = data[i]["Total Cost A"].ToString();

            schedule.Predecessors = data[i]["Predecessors"].ToString();
            schedule.CustomColumn1 = data[i]["Custom1"].ToString();
            schedule.CustomColumn2 = data[i]["Custom2"].ToString();
            schedule.CustomColumn3 = data[i]["Custom3"].ToString();
            schedule.CustomColumn4 = data[i]["Custom4"].ToString();
            schedule.CustomColumn5 = data[i]["Custom5"].ToString();
            schedule.CustomColumn6 = data[i]["Custom6"].ToString();

            schedules.Add(schedule);
        }
        
        // Rows are linked by position, so the CSV needs at least 18 rows. Unlinked rows such as 0,
        // 2 and 3 still get progress computed but raise no event.
        schedules[1].scheduleSelectedEvent += Bored_Piles_Pile_Caps.SetAnimationPlayback;
        schedules[4].scheduleSelectedEvent += Level_1_Slab.SetAnimationPlayback;
        schedules[5].scheduleSelectedEvent += Level_1_Column.SetAnimationPlayback;
        schedules[6].scheduleSelectedEvent += Level_1_Beam.SetAnimationPlayback;
        schedules[8].scheduleSelectedEvent += Level_2_Slab.SetAnimationPlayback;
        schedules[9].scheduleSelectedEvent += Level_2_Column.SetAnimationPlayback;
        schedules[10].scheduleSelectedEvent += Level_2_Beam.SetAnimationPlayback;
        schedules[12].scheduleSelectedEvent += Level_3_Slab.SetAnimationPlayback;
        schedules[13].scheduleSelectedEvent += Level_3_Column.SetAnimationPlayback;
        schedules[14].scheduleSelectedEvent += Level_3_Beam.SetAnimationPlayback;
        schedules[16].scheduleSelectedEvent += Roof_Slab.SetAnimationPlayback;
        schedules[17].scheduleSelectedEvent += Roof_Walls.SetAnimationPlayback;

        // The project range is fixed here and does not depend on the dates read from the CSV.
        StartDate = DateTime.ParseExact("2019-03-01T00:00:00", "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        FinishDate = DateTime.ParseExact("2019-08-15T17:00:00", "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        ChangeCurrentDateTime(FinishDate);
        // The window starts as the full range, the same state zoom out restores.
        StartTimeStampDate = StartDate;
        EndTimeStampDate = FinishDate;

        UpdateTimeStamp();
        StartDateText.text = "Start\n\n" + StartDate.ToString(DateFormat);
        FinishDateText.text = "Finish\n\n" + FinishDate.ToString(DateFormat);
    }

    void Update() 
    {
        if (isPlaying)
        {
            // One step per frame, so the step size scales with frame time.
            CountUpCurrentDate();
        }
    }

    void OnZoomOutBtnClicked()
    {
        // Zoom out always restores the full range, so the checks below always disable zoom out and
        // both seek buttons.
        StartTimeStampDate = StartDate;

        EndTimeStampDate = FinishDate;

        if (StartTimeStampDate <= StartDate && EndTimeStampDate >= FinishDate)
        {
            ZoomOutBtn.interactable = false;
        }

        if(StartTimeStampDate <= StartDate)
        {
            SeekLeftBtn.interactable = false;
        }
        else
        {
            SeekLeftBtn.interactable = true;
        }

        if (EndTimeStampDate >= FinishDate)
        {
            SeekRightBtn.interactable = false;
        }
        else
        {
            SeekRightBtn.interactable = true;
        }

        UpdateSeekerBarAndFill();
        UpdateTimeStamp();
    }

    void OnZoomInBtnClicked()
    {
        // Halves the span from the current date to the old window end. Example: current day 10,
        // old end day 30, new window is day 10 to day 20. At or past the old end, it halves the
        // span from the old start instead, and the new window ends at the current date.
        if (CurrentDateTime >= EndTimeStampDate)
        {
            StartTimeStampDate = CurrentDateTime.Subtract(TimeSpan.FromMinutes((CurrentDateTime - StartTimeStampDate).TotalMinutes / 2));
            EndTimeStampDate = CurrentDateTime;
        }
        else
        {
            StartTimeStampDate = CurrentDateTime;
            EndTimeStampDate = StartTimeStampDate.Add(TimeSpan.FromMinutes((EndTimeStampDate - CurrentDateTime).TotalMinutes / 2));
        }
        // After zooming in there is always room to zoom out again; each seek button follows
        // whether the new window touches its end of the range.
        ZoomOutBtn.interactable = true;

        if (StartTimeStampDate <= StartDate)
        {
            SeekLeftBtn.interactable = false;
        }
        else
        {
            SeekLeftBtn.interactable = true;
        }

        if (EndTimeStampDate >= FinishDate)
        {
            SeekRightBtn.interactable = false;
        }
        else
        {
            SeekRightBtn.interactable = true;
        }

        UpdateSeekerBarAndFill();
        UpdateTimeStamp();
    }

    void OnSeekLeftBtnClicked()
    {
        // Shifts the window left by its own length. Example: day 20 to day 30 moves to day 10 to
        // day 20, while day 5 to day 15 would start before StartDate, so it is pinned to day 1 to
        // day 11.
        TimeSpan TimeDistance = EndTimeStampDate - StartTimeStampDate;
        StartTimeStampDate = StartTimeStampDate.Subtract(TimeDistance);

        if (StartTimeStampDate < StartDate)
        {
            StartTimeStampDate = StartDate;
            SeekLeftBtn.interactable = false;
        }

        // The end is derived from the possibly pinned start, so the window length never changes.
        EndTimeStampDate = StartTimeStampDate.Add(TimeDistance);
        SeekRightBtn.interactable = true;

        UpdateSeekerBarAndFill();
        UpdateTimeStamp();
    }

    void OnSeekRightBtnClicked()
    {
        // Mirror of seek left: shifts right by one window length, pins the end to FinishDate, then
        // derives the start from the end so the length is kept.
        TimeSpan TimeDistance = EndTimeStampDate - StartTimeStampDate;
        EndTimeStampDate = EndTimeStampDate.Add(TimeDistance);

        if (EndTimeStampDate > FinishDate)
        {
            EndTimeStampDate = FinishDate;
            SeekRightBtn.interactable = false;
        }

        StartTimeStampDate = EndTimeStampDate.Subtract(TimeDistance);
        SeekLeftBtn.interactable = true;

        UpdateSeekerBarAndFill();
        UpdateTimeStamp();
    }

    /// <summary>
    /// Also runs when code sets PlayPauseToggle.isOn, which is how Stop and reaching the window end
    /// halt playback.
    /// </summary>
    void OnPlayPauseToggle(bool b)
    {
        isPlaying = b;
    }

    void OnStopBtnClicked()
    {
        // Pausing first keeps Update from moving the date straight off StartDate.
        PlayPauseToggle.isOn = false;
        ChangeCurrentDateTime(StartDate);
    }

    void OnSimulationSpeedSliderChanged(float changedValue)
    {
        SimulationSpeed = changedValue;
    }

    void OnShowDateToggle(bool b)
    {
        // These flags take effect the next time the current date changes, since only
        // ChangeCurrentDateTime rebuilds the status text.
        showDate = b;
    }

    void OnShowTimeToggle(bool b)
    {
        showTime = b;
    }

    void OnShowWeekToggle(bool b)
    {
        showWeek = b;
    }

    void OnShowDayToggle(bool b)
    {
        showDay = b;
    }

    void OnShowWeekDayToggle(bool b)
    {
        showWeekDay = b;
    }


    void OnTimeLineSeek(float widthPercentage)
    {
        // Maps the fraction linearly into the visible window. Example: 0.25 on a 40-day window
        // lands 10 days after its start.
        ChangeCurrentDateTime(StartTimeStampDate.Add(TimeSpan.FromMinutes((EndTimeStampDate - StartTimeStampDate).TotalMinutes * widthPercentage)));
    }

    void CountUpCurrentDate()
    {

        // 1440 minutes make one day, so at speed 1 the date advances one simulated day per real
        // second; at speed 2 and 30 frames per second each frame adds 96 minutes.
        DateTime dateTime = CurrentDateTime.AddMinutes(1440f * SimulationSpeed * Time.deltaTime);

        // A step that lands on a weekend jumps to Monday at the same time of day: two days from
        // Saturday, one from Sunday.
        if (dateTime.DayOfWeek == DayOfWeek.Saturday)
        {
            dateTime = dateTime.AddDays(2);
        }
        else if (dateTime.DayOfWeek == DayOfWeek.Sunday)
        {
            dateTime = dateTime.AddDays(1);
        }

        // Playback stops at the window end, not FinishDate.
        if (dateTime >= EndTimeStampDate)
        {
            dateTime = EndTimeStampDate;
            PlayPauseToggle.isOn = false;
        }

        ChangeCurrentDateTime(dateTime);
    }

    /// <summary>
    /// Sole path for changing CurrentDateTime; it pushes the new date to the animations, the seek
    /// bar and both texts, in that order.
    /// </summary>
    void ChangeCurrentDateTime(DateTime newDateTime)
    {
        CurrentDateTime = newDateTime;

        AnimateScene();
        UpdateSeekerBarAndFill();
        UpdateCurrentDateText();
        UpdateStatusIndicatorText();
    }

    /// <summary>
    /// Turns CurrentDateTime into a progress for each schedule row, removing two days per Sunday
    /// counted so weekends do not advance progress.
    /// </summary>
    void AnimateScene()
    {
        double animationProgress;

        foreach (Schedule s in schedules)
        {
            int sundayCount = CountDays(DayOfWeek.Sunday, s.PlannedStart, s.PlannedEnd);

            // Planned length minus two days per Sunday between planned start and end. Example: a
            // 14-day span with two Sundays counts as 10 days.
            TimeSpan ActualDistance = (s.PlannedEnd - s.PlannedStart).Subtract(TimeSpan.FromDays(sundayCount * 2));

            TimeSpan CurrentDistance;

            // On a weekend the time is held at the start of Saturday, so progress stays frozen
            // from Friday's end until Monday.
            DateTime CurrentDateTimeIfNotSaturdayOrSunday = CurrentDateTime;

            if (CurrentDateTime.DayOfWeek == DayOfWeek.Saturday)
            {
                CurrentDateTimeIfNotSaturdayOrSunday = CurrentDateTime.Date;
            }
            else if (CurrentDateTime.DayOfWeek == DayOfWeek.Sunday)
            {
                CurrentDateTimeIfNotSaturdayOrSunday = CurrentDateTime.AddDays(-1).Date;
            }

            sundayCount = CountDays(DayOfWeek.Sunday, s.PlannedStart, CurrentDateTimeIfNotSaturdayOrSunday);

            // A current date before the planned start can give a negative count; it is floored at
            // zero so no days are added back.
            if (sundayCount < 0)
            {
                sundayCount = 0;
            }

            if (CurrentDateTime.DayOfWeek == DayOfWeek.Saturday || CurrentDateTime.DayOfWeek == DayOfWeek.Sunday)
            {
                CurrentDistance = (CurrentDateTimeIfNotSaturdayOrSunday - s.PlannedStart).Subtract(TimeSpan.FromDays(sundayCount * 2));
            }
            else
            {
                CurrentDistance = (CurrentDateTime - s.PlannedStart).Subtract(TimeSpan.FromDays(sundayCount * 2));
            }

            // Below 0 before the planned start and above 1 after its end. Example: 5 of 10 working
            // days elapsed gives 0.5.
            animationProgress = CurrentDistance.TotalMinutes / ActualDistance.TotalMinutes;

            // Rows with no linked animation have no subscribers and are skipped; linked ones
            // receive the progress clamped to 0..1.
            if (s.scheduleSelectedEvent != null)
            {
                s.scheduleSelectedEvent(Mathf.Clamp((float)animationProgress, 0f, 1f));
            }
        }
    }

    void UpdateSeekerBarAndFill()
    {
        float width = TimeStampContainer.GetComponent<RectTransform>().rect.width;
        // Fraction of the window elapsed, clamped so a date outside the window pins the bar to an
        // end. Example: 3 days into a 12-day window on a 400-unit-wide container puts the bar at x
        // 100 and the fill at 0.25.
        float newScrollerBarPos = (float)((CurrentDateTime - StartTimeStampDate).TotalMinutes / (EndTimeStampDate - StartTimeStampDate).TotalMinutes);
        newScrollerBarPos = Mathf.Clamp01(newScrollerBarPos);

        TimelineSeekBar.anchoredPosition = new Vector2(width * newScrollerBarPos, 0);
        TimeLineFill.fillAmount = newScrollerBarPos;
    }

    void UpdateCurrentDateText()
    {
        CurrentDateText.text = "Current Date:\t" + CurrentDateTime.ToString(DateFormat);
    }

    void UpdateStatusIndicatorText()
    {
        string output = "";

        // One-based day number from StartDate with partial days dropped, so any time on StartDate
        // gives 1.
        int days = (int)(CurrentDateTime - StartDate).TotalDays + 1;

        if (showDate)
        {
            output += CurrentDateTime.ToString(DateFormat) + " ";
        }

        if (showTime)
        {
            // Uses the current culture's long time pattern, lowercased.
            output += CurrentDateTime.ToLongTimeString().ToLower();
        }

        if (showDate || showTime)
        {
            output += "\n";
        }

        if (showWeek)
        {
            // The day count is offset by StartDate's weekday, with Sunday as 0. Example: with a
            // Friday start (5), day 1 gives 1 + 6 / 7 = 1 and day 2 gives 1 + 7 / 7 = 2, so a new
            // week begins each Saturday.
            output += "Week " + (1 + (days + (int)StartDate.DayOfWeek) / 7) + "\n";
        }

        if (showDay)
        {
            output += "Day " + days + " ";
        }

        if (showWeekDay)
        {
            output += CurrentDateTime.DayOfWeek;
        }

        StatusIndicatorText.text = output;
    }

    void UpdateTimeStamp()
    {
        // Old labels are cleared before rebuilding; Destroy takes effect at the end of the frame,
        // so they still exist while the new ones are added.
        foreach(Transform t in TimeStampContainer.transform)
        {
            Destroy(t.gameObject);
        }
        float width = TimeStampContainer.GetComponent<RectTransform>().rect.width;

        TimeStamp timeStamp;

        // Fixed labels at both ends of the window, numbered in days from StartDate.
        timeStamp = Instantiate(TimeStampPrefab, TimeStampContainer.transform).GetComponent<TimeStamp>();
        timeStamp.SetTimeStampText("Day " + ((StartTimeStampDate - StartDate).Days + 1));
        timeStamp.SetTimeStampPosition(new Vector2(0f, 0f));

        timeStamp = Instantiate(TimeStampPrefab, TimeStampContainer.transform).GetComponent<TimeStamp>();
        timeStamp.SetTimeStampText("Day " + ((EndTimeStampDate - StartDate).Days + 1));
        timeStamp.SetTimeStampPosition(new Vector2(width, 0f));

        TimeSpan differenceDate = EndTimeStampDate - StartTimeStampDate;
        // Interior labels every tenth of the window. Example: a 10-day window gives a 24-hour step
        // and nine labels, since the tenth would fall on the end and the loop stops before it.
        double hourSkip = differenceDate.TotalHours / 10;
        DateTime HourSkippedStart = StartTimeStampDate.AddHours(hourSkip);
        
        while (HourSkippedStart < EndTimeStampDate)
        {
            timeStamp = Instantiate(TimeStampPrefab, TimeStampContainer.transform).GetComponent<TimeStamp>();
            // Labels show whole days since StartDate, so in a short window several labels can show
            // the same day.
            timeStamp.SetTimeStampText("Day " + ((HourSkippedStart - StartDate).Days + 1));
            float newScrollBarPos = (float)((HourSkippedStart - StartTimeStampDate).TotalMinutes / (EndTimeStampDate - StartTimeStampDate).TotalMinutes);
            newScrollBarPos = Mathf.Clamp01(newScrollBarPos);
            timeStamp.SetTimeStampPosition(new Vector2(width * newScrollBarPos, 0f));

            HourSkippedStart = HourSkippedStart.AddHours(hourSkip);
        }

    }

    /// <summary>
    /// Counts occurrences of a weekday up to end. Example: from a Monday to the Sunday 13 days
    /// later, count starts at 1 whole week, remainder is 6 and sinceLastDay is 0, so the result is
    /// 2.
    /// </summary>
    private static int CountDays(DayOfWeek day, DateTime start, DateTime end)
    {
        TimeSpan ts = end - start;                       // Total duration
        int count = (int)Math.Floor(ts.TotalDays / 7);   // Number of whole weeks
        int remainder = (int)(ts.TotalDays % 7);         // Number of remaining days
        int sinceLastDay = end.DayOfWeek - day;          // Number of days since last [day]
        if (sinceLastDay < 0) sinceLastDay += 7;         // Adjust for negative days since last [day]

        // If the days in excess of an even week are greater than or equal to the number days since the last [day], then count this one, too.
        if (remainder >= sinceLastDay) count++;

        return count;
    }

    void OnApplicationQuit()
    {
        MinimumWindowSize.Reset();
    }

}
