/*
 * The example host: does Unity's part for the game's scripts through the engine stand-in. It builds
 * the scenes in code (0 title, 1 game, 2 tween demos), loads scene 0 or the one its first argument
 * names (a second argument seeds the random numbers), then plays the commands that standard input
 * gives, one a line: touch began|moved|ended X Y, click OBJECT METHOD [ARG], set OBJECT VALUE,
 * wait SECONDS and show. Names with spaces go in double quotes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    public static void Main(string[] args)
    {
        // Builders come first: Load only records the scene index, and the next Frame looks up its
        // builder outside the per-line error handler.
        RegisterScenes();
        // Seeding happens before loading, so random numbers drawn in the scene's Awake and Start
        // already follow the seed.
        if (args.Length > 1)
            UnityEngine.Random.InitState(int.Parse(args[1]));
        Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A failing command, including one with too few words, prints its message and reading
            // goes on.
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    public static void RegisterScenes()
    {
        Engine.RegisterScene(0, BuildTitle);
        Engine.RegisterScene(1, BuildGame);
        Engine.RegisterScene(2, BuildDemo);
    }

    public static void Load(int scene)
    {
        // LoadScene only marks the scene as pending; this Frame builds it, sends Awake, Start and
        // one Update, and advances Time.time.
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static void Run(string line)
    {
        // Quoted text loses its quotes and other words split on whitespace: click "Play Button"
        // OnPlay gives click, Play Button, OnPlay. A blank line gives no words, so the switch sees
        // null.
        var words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        switch (words.FirstOrDefault())
        {
            case "touch":
                // Phase names ignore case. The frame run here lets Update see the touch, and Frame
                // clears touches at its end, so each touch lasts one frame.
                Engine.Touch(Enum.Parse<TouchPhase>(words[1], true), new Vector2(Number(words[2]), Number(words[3])));
                Engine.Frame();
                break;
            case "click":
                Click(Find(words[1]), words[2], words.ElementAtOrDefault(3));
                break;
            case "set":
                var control = Find(words[1]);
                // An object without a Slider is taken to have a Toggle; any word but on turns it
                // off, and an object with neither component ends in a null reference.
                if (control.GetComponent<Slider>() is Slider slider)
                    slider.value = Number(words[2]);
                else
                    control.GetComponent<Toggle>().isOn = words[2] == "on";
                break;
            case "wait":
                // Seconds become whole frames: wait 0.5 at 1/60 s a frame runs 30 frames.
                Engine.Run(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    // Calls a public method of one of the object's behaviours, as a button does.
    private static void Click(GameObject target, string method, string argument)
    {
        // GetMethods includes inherited public methods. The first behaviour, in component order,
        // with that name and with zero or one parameter as the argument requires, wins, and First
        // throws when none matches.
        var (behaviour, info) = target.GetComponents<MonoBehaviour>()
            .SelectMany(b => b.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1)).Select(m => (b, m)))
            .First();
        var parameters = info.GetParameters();
        // The text is converted to the parameter's type, so 3 reaches an int parameter as the
        // number 3.
        info.Invoke(behaviour, argument == null ? null : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) });
    }

    private static void Show()
    {
        foreach (var o in Engine.ActiveObjects)
        {
            var line = o.name + " " + o.transform.position;
            // Printed forms are compared, so scale and rotation are omitted whenever they print
            // the same as the defaults.
            if (o.transform.localScale.ToString() != Vector3.one.ToString())
                line += " scale " + o.transform.localScale;
            if (o.transform.eulerAngles.ToString() != Vector3.zero.ToString())
                line += " rotation " + o.transform.eulerAngles;
            if (o.GetComponent<Text>() is Text text)
                line += " text \"" + text.text.Replace("\n", "\\n") + "\"";
            if (o.GetComponent<TextMesh>() is TextMesh mesh)
                line += " text \"" + mesh.text + "\"";
            if (o.GetComponent<Slider>() is Slider slider)
                line += " value " + slider.value.ToString(CultureInfo.InvariantCulture);
            if (o.GetComponent<Toggle>() is Toggle toggle)
                line += toggle.isOn ? " on" : " off";
            if (o.GetComponent<Button>() is Button button && !button.interactable)
                line += " disabled";
            if (o.GetComponent<AudioSource>() is AudioSource audio && audio.played != null)
                line += " played " + audio.played.name;
            Console.WriteLine(line);
        }
        Console.WriteLine("volume " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
    }
}
