// Does the engine's part for the scripts in src/: builds the scene in code, runs frames on the
// stand-in player loop (stubs/), passes typed commands as input and prints the screen as text.
// Usage: dotnet run --project example [WIDTH HEIGHT], then one command a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the scene holds besides Simulation4D's own fields.
/// </summary>
public class Scene
{
    /// <summary>
    /// The one Simulation4D that Build wires; Command and Show reach its UI fields through it.
    /// </summary>
    public Simulation4D Simulation;
    public GameObject Model;
    public HideShowPanel Panel;
    public LinkScrollbar Scrollbars;
    public LinkWidth Widths;
    /// <summary>
    /// Build sets its go to Model; calling Change on it renumbers Model's children, as the tests
    /// check.
    /// </summary>
    public name Numbering;
    /// <summary>
    /// Keys are the words the click command accepts; Hide and Show are wired in Build, the rest are
    /// Simulation4D's own buttons.
    /// </summary>
    public Dictionary<string, Button> Buttons;
    /// <summary>
    /// Keys are the words the toggle command accepts, each naming one of Simulation4D's toggles.
    /// </summary>
    public Dictionary<string, Toggle> Toggles;
}

public static class Program
{
    public static void Main(string[] args)
    {
        // Width and height are used only when both are given, else 1024 x 768; int.Parse throws on
        // a word that is not a whole number. Full screen is always asked for, and the Resolution
        // object made in Build may change this on the first frame, as the Test2 tests check.
        Screen.SetResolution(args.Length > 1 ? int.Parse(args[0]) : 1024, args.Length > 1 ? int.Parse(args[1]) : 768, true);
        Scene scene = Build();
        // The first frame runs Awake and Start of every behaviour, so the first screen printed is
        // the state after the scripts' own setup.
        EngineLoop.Frame(0f);
        Console.WriteLine(Show(scene));
        string line;
        // Stops at end of input or at a line that reads quit once trimmed; the quit line itself is
        // not run as a command.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Command returns null when it ran, and the new screen is printed; on an error only
            // the error line is printed.
            Console.WriteLine(Command(scene, line) ?? Show(scene));
        }
        // OnApplicationQuit runs before the last line is printed, so that line shows the minimum
        // window size as quitting left it.
        EngineLoop.Quit();
        Console.WriteLine(WindowLine());
    }

    /// <summary>
    /// The scene as the engine would load it: every public field of Simulation4D wired, the
    /// element playbacks under "Model", and the UI helpers.
    /// </summary>
    public static Scene Build()
    {
        // Fixes the culture that dates and numbers are formatted and parsed with, so texts such as
        // 8/15/2019 read the same on every machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Forgets the behaviours of any scene built before, so a second Build, as each test does,
        // leaves no old behaviours running in later frames.
        EngineLoop.NewScene();
        Simulation4D simulation = new GameObject("Simulation").AddComponent<Simulation4D>();
        GameObject model = new GameObject("Model");
        // Each public field gets a fresh object by its type: an element playback under Model, a UI
        // object's RectTransform, or a UI object holding the component. Fields of other types are
        // left to the lines below or to the script itself.
        foreach (FieldInfo field in typeof(Simulation4D).GetFields())
        {
            if (field.FieldType == typeof(CustomAnimationPlayback))
            {
                // The field name is the element's name: field Level_1_Slab gives an object
                // Level_1_Slab with a Level_1_Slab_Playback.
                field.SetValue(simulation, Playback(field.Name, model));
            }
            else if (field.FieldType == typeof(RectTransform))
            {
                // Naming RectTransform in the type list makes the object's transform a
                // RectTransform, which the field's type needs.
                field.SetValue(simulation, new GameObject(field.Name, typeof(RectTransform)).transform);
            }
            else if (field.FieldType.IsSubclassOf(typeof(Component)))
            {
                field.SetValue(simulation, new GameObject(field.Name, typeof(RectTransform)).AddComponent(field.FieldType));
            }
        }

        // The bar is 600 wide with its centre at x 300, so it covers screen x 0 to 600 and a press
        // or drag at x maps straight onto it: 300 is the middle.
        RectTransform bar = (RectTransform)simulation.TimelineBar.transform;
        bar.sizeDelta = new Vector2(600f, 20f);
        bar.anchoredPosition = new Vector2(300f, 0f);
        // TimelineBar reads its own rectTransform field, which the reflection loop left unset.
        simulation.TimelineBar.rectTransform = bar;
        // A GameObject field, so the loop above skipped it; Show lists the timestamps found under
        // it.
        simulation.TimeStampContainer = new GameObject("TimeStampContainer", typeof(RectTransform));
        ((RectTransform)simulation.TimeStampContainer.transform).sizeDelta = new Vector2(600f, 20f);
        // The prefab copied for each timestamp; its rectTransform and text are set here because
        // the reflection loop never reaches the prefab.
        simulation.TimeStampPrefab = new GameObject("TimeStamp", typeof(RectTransform), typeof(TimeStamp));
        TimeStamp timeStamp = simulation.TimeStampPrefab.GetComponent<TimeStamp>();
        timeStamp.rectTransform = (RectTransform)timeStamp.transform;
        GameObject label = new GameObject("Text", typeof(RectTransform), typeof(TMP_Text));
        label.transform.SetParent(timeStamp.transform);
        timeStamp.TimeStampText = label.GetComponent<TMP_Text>();
        // Plays at speed 1; the slider's value would otherwise start at 0.
        simulation.SimulationSpeedSlider.value = 1f;
        // The window opens at its full width, so there is nothing to zoom out or seek to.
        simulation.ZoomOutBtn.interactable = false;
        simulation.SeekLeftBtn.interactable = false;
        simulation.SeekRightBtn.interactable = false;

        // Hide moves the controller to HidePos; the tests see it at y -200 when hidden and 0 when
        // shown.
        HideShowPanel panel = new GameObject("PanelController", typeof(RectTransform)).AddComponent<HideShowPanel>();
        panel.PanelToHide = new GameObject("Panel", typeof(RectTransform));
        panel.HidePos = new Vector2(0f, -200f);
        // Hide and Show have no field in Simulation4D, so they are wired here and reached only
        // through Scene.Buttons.
        Button hide = new GameObject("HideBtn", typeof(RectTransform)).AddComponent<Button>();
        hide.onClick.AddListener(panel.Hide);
        Button show = new GameObject("ShowBtn", typeof(RectTransform)).AddComponent<Button>();
        show.onClick.AddListener(panel.Show);

        // The two scrollbars the LinkScrollbar keeps at one value; both start at 0.
        LinkScrollbar scrollbars = new GameObject("LinkScrollbar").AddComponent<LinkScrollbar>();
        scrollbars.scrollbar1 = new GameObject("Scrollbar1", typeof(RectTransform)).AddComponent<Scrollbar>();
        scrollbars.scrollbar2 = new GameObject("Scrollbar2", typeof(RectTransform)).AddComponent<Scrollbar>();
        // Main starts 300 wide and Follower 100, so after the width command Follower can be seen
        // taking Main's width.
        LinkWidth widths = new GameObject("LinkWidth").AddComponent<LinkWidth>();
        widths.Main = (RectTransform)new GameObject("Main", typeof(RectTransform)).transform;
        widths.Main.sizeDelta = new Vector2(300f, 40f);
        widths.Follower = (RectTransform)new GameObject("Follower", typeof(RectTransform)).transform;
        widths.Follower.sizeDelta = new Vector2(100f, 40f);
        // Nothing keeps a reference to this object; its test2 behaviour acts only through the
        // frame loop, on Screen.
        new GameObject("Resolution", typeof(test2));
        name numbering = new GameObject("Numbering").AddComponent<name>();
        numbering.go = model;

        return new Scene
        {
            Simulation = simulation, Model = model, Panel = panel, Scrollbars = scrollbars, Widths = widths, Numbering = numbering,
            Buttons = new Dictionary<string, Button>
            {
                ["ZoomIn"] = simulation.ZoomInBtn, ["ZoomOut"] = simulation.ZoomOutBtn, ["SeekLeft"] = simulation.SeekLeftBtn,
                ["SeekRight"] = simulation.SeekRightBtn, ["Stop"] = simulation.StopBtn, ["Hide"] = hide, ["Show"] = show,
            },
            Toggles = new Dictionary<string, Toggle>
            {
                ["Play"] = simulation.PlayPauseToggle, ["Date"] = simulation.ShowDateToggle, ["Time"] = simulation.ShowTimeToggle,
                ["Week"] = simulation.ShowWeekToggle, ["Day"] = simulation.ShowDayToggle, ["WeekDay"] = simulation.ShowWeekDayToggle,
            },
        };
    }

    /// <summary>
    /// An element of the model: the playback named after the field, with a Material for each of
    /// its Material fields and an Animator where it has one.
    /// </summary>
    static CustomAnimationPlayback Playback(string element, GameObject model)
    {
        // Parented under Model, so Show lists it and the rename command renumbers it.
        GameObject gameObject = new GameObject(element);
        gameObject.transform.SetParent(model.transform);
        // The playback type is looked up by name in the scripts' assembly: the element name plus
        // _Playback.
        var playback = (CustomAnimationPlayback)gameObject.AddComponent(typeof(Simulation4D).Assembly.GetType(element + "_Playback"));
        foreach (FieldInfo field in playback.GetType().GetFields())
        {
            // Every Material field gets a new Material named after the field; every other public
            // field is taken to be an Animator and gets a new one on the element's object.
            field.SetValue(playback, field.FieldType == typeof(Material) ? new Material { name = field.Name } : gameObject.AddComponent<Animator>());
        }
        return playback;
    }

    /// <summary>
    /// Runs one typed command, then one frame of 0 s; returns a one-line error instead when the
    /// command is unknown or a number is bad.
    /// </summary>
    public static string Command(Scene scene, string line)
    {
        // Extra spaces are dropped, so a line with doubled or trailing spaces reads the same as
        // its plain form.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty line leaves what empty, which no branch matches, so it ends in the error.
        string what = words.Length > 0 ? words[0] : "";
        string arg = words.Length > 1 ? words[1] : "";
        Simulation4D simulation = scene.Simulation;
        // The number is always parsed from the last word; each branch's word count makes that the
        // number it needs, so frames 3 0.5 parses 0.5 as seconds. With no words, LastOrDefault
        // gives null and TryParse fails.
        bool number = float.TryParse(words.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        // Runs count frames of value seconds, then the trailing frame of 0 s below; frames 2 0.25
        // gives half a second of game time, and a count of 0 or less runs none.
        if (what == "frames" && words.Length == 3 && int.TryParse(arg, out int count) && number)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Frame(value);
            }
        }
        else if (what == "click" && scene.Buttons.ContainsKey(arg))
        {
            // Goes through OnPointerClick, so a button that is not interactable does nothing, as
            // Show's on and off report.
            scene.Buttons[arg].OnPointerClick(new PointerEventData());
        }
        else if (what == "toggle" && scene.Toggles.ContainsKey(arg))
        {
            // Flipping isOn fires the toggle's onValueChanged, through which the scripts see the
            // change.
            scene.Toggles[arg].isOn = !scene.Toggles[arg].isOn;
        }
        else if (what == "speed" && words.Length == 2 && number)
        {
            simulation.SimulationSpeedSlider.value = value;
        }
        else if (what == "press" && words.Length == 2 && number)
        {
            // The event system sends a press only to the object under the pointer.
            RectTransform bar = simulation.TimelineBar.rectTransform;
            // With the bar centred at 300 and 600 wide, x from 0 to 600 hits; press 650 gives 350
            // > 300 and returns the error without running a frame.
            if (Math.Abs(value - bar.anchoredPosition.x) > bar.rect.width / 2)
            {
                return "press at " + value + " misses the timeline bar";
            }
            simulation.TimelineBar.OnPointerDown(new PointerEventData { position = new Vector2(value, 0f) });
        }
        else if (what == "drag" && words.Length == 2 && number)
        {
            // No hit test here: the drag goes to the bar wherever the pointer is.
            simulation.TimelineBar.OnDrag(new PointerEventData { position = new Vector2(value, 0f) });
        }
        else if (what == "scroll" && words.Length == 3 && (arg == "1" || arg == "2") && number)
        {
            (arg == "1" ? scene.Scrollbars.scrollbar1 : scene.Scrollbars.scrollbar2).value = value;
        }
        else if (what == "width" && words.Length == 2 && number)
        {
            // Only the width changes; Main keeps its height.
            scene.Widths.Main.sizeDelta = new Vector2(value, scene.Widths.Main.sizeDelta.y);
        }
        else if (what == "rename" && words.Length == 1)
        {
            scene.Numbering.Change();
        }
        else
        {
            // No frame runs on this path, so a bad command leaves the scene as it was.
            return "unknown command or bad number: " + line.Trim() + " (frames N SECONDS, click ZoomIn|ZoomOut|SeekLeft|SeekRight|Stop|Hide|Show, "
                + "toggle Play|Date|Time|Week|Day|WeekDay, speed V, press X, drag X, scroll 1|2 V, width V, rename, quit)";
        }
        // This frame lets the scripts' Update react to the input before the screen is read.
        EngineLoop.Frame(0f);
        return null;
    }

    /// <summary>
    /// The screen, a few plain lines as a user would read it.
    /// </summary>
    public static string Show(Scene scene)
    {
        Simulation4D simulation = scene.Simulation;
        // One line per part of the screen in reading order; timestamps are sorted by x rather than
        // taken in child order, and multi-line texts go through Text to stay on one line.
        var lines = new List<string>
        {
            "Status: " + Text(simulation.StatusIndicatorText),
            Text(simulation.CurrentDateText) + " | " + Text(simulation.StartDateText) + " | " + Text(simulation.FinishDateText),
            "Timeline: " + string.Join(", ", simulation.TimeStampContainer.transform.Cast<Transform>()
                .Select(t => t.GetComponent<TimeStamp>()).OrderBy(t => t.rectTransform.anchoredPosition.x).Select(t => Text(t.TimeStampText) + " @" + t.rectTransform.anchoredPosition.x.ToString("0"))),
            "Seek bar @" + simulation.TimelineSeekBar.anchoredPosition.x.ToString("0.0") + ", fill " + simulation.TimeLineFill.fillAmount.ToString("0.00"),
            "Buttons: " + string.Join(", ", scene.Buttons.Select(b => b.Key + (b.Value.interactable ? " on" : " off"))),
            "Toggles: " + string.Join(", ", scene.Toggles.Select(t => t.Key + (t.Value.isOn ? " on" : " off"))) + "; speed " + simulation.SimulationSpeedSlider.value,
        };
        // One line per element under Model, its public fields in reflection order: a Material
        // shows its X and Y cut-offs, and any other field is read as an Animator's time.
        foreach (Transform element in scene.Model.transform)
        {
            CustomAnimationPlayback playback = element.GetComponent<CustomAnimationPlayback>();
            lines.Add("  " + element.name + ": " + string.Join(", ", playback.GetType().GetFields().Select(f => f.GetValue(playback)).Select(v => v is Material m
                ? m.name + " X " + m.GetFloat("_XCutOff").ToString("0.00") + " Y " + m.GetFloat("_YCutOff").ToString("0.00")
                : "animator " + ((Animator)v).GetCurrentAnimatorStateInfo(0).normalizedTime.ToString("0.00"))));
        }
        // activeSelf is the panel's own flag, which Hide and Show set.
        lines.Add("Panel " + (scene.Panel.PanelToHide.activeSelf ? "shown" : "hidden") + ", controller at " + ((RectTransform)scene.Panel.transform).anchoredPosition
            + "; scrollbars " + scene.Scrollbars.scrollbar1.value.ToString("0.00") + " " + scene.Scrollbars.scrollbar2.value.ToString("0.00")
            + "; widths: main " + scene.Widths.Main.sizeDelta.x + ", follower " + scene.Widths.Follower.sizeDelta.x);
        lines.Add("Model's children: " + string.Join(", ", scene.Model.transform.Cast<Transform>().Select(t => t.name)));
        lines.Add("Screen " + Screen.width + " x " + Screen.height + (Screen.fullScreen ? " full screen" : " windowed") + "; " + WindowLine());
        // The trailing newline and WriteLine's own leave a blank line between screens.
        return string.Join("\n", lines) + "\n";
    }

    static string Text(TMP_Text text)
    {
        // A null text counts as empty; each run of newlines becomes ' / ' and tabs become spaces,
        // so Start, two newlines and 3/1/2019 print as Start / 3/1/2019.
        return Regex.Replace(text.text ?? "", "\n+", " / ").Replace('\t', ' ');
    }

    static string WindowLine()
    {
        // A width of 0 means no minimum is set, as after Reset.
        return MinimumWindowSize.width == 0 ? "no minimum window size" : "minimum window size " + MinimumWindowSize.width + " x " + MinimumWindowSize.height;
    }
}
