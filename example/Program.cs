// The start: does the engine's part and no more. It registers the scenes, loads scene 0, runs frames of
// 1/30 s and hands the user's commands, one a line on standard input, to the scripts.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The help text, printed once at start and again for any unknown command, missing argument or
    /// unparsable number.
    /// </summary>
    const string Help = "commands: click NAME, drag NAME X Y, release NAME, wait SECONDS, touch NAME [OTHER], fall, show [NAME], quit";

    /// <summary>True once the user quits or the game exits.</summary>
    public static bool over { get; private set; }

    public static void Main()
    {
        Start("PlayerPrefs.txt");
        Console.WriteLine(Help);
        // The loop ends at end of input, when ReadLine gives null, or once over is set by the quit
        // command or by Application.quitting through Quit.
        for (string line; !over && (line = Console.ReadLine()) != null;) Do(line);
    }

    /// <summary>A fresh start of the game, with its saved progress in the given file.</summary>
    public static void Start(string prefsFile)
    {
        // Reset comes first so that a second Start does not keep the previous run's objects,
        // coroutines or pending destroys. It also clears the scene list, which Register then fills
        // again from index 0.
        Engine.Reset();
        PlayerPrefs.file = prefsFile;
        over = false;
        // Removing before adding leaves exactly one Quit handler, however many times Start is
        // called.
        Application.quitting -= Quit;
        Application.quitting += Quit;
        Scenes.Register();
        SceneManager.LoadScene(0);
        // Step runs one frame, and a second one if a scene got loaded during it, so scene 0's
        // scripts have had their Start before the first command is read.
        Step();
    }

    static void Quit() => over = true;

    public static void Do(string line)
    {
        // Empty entries are dropped, so a blank line gives no words, FirstOrDefault gives null and
        // no frame runs.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "click":
                    Click(words[1]);
                    Step();
                    break;
                case "drag":
                    Hold(words[1], new Vector2(Number(words[2]), Number(words[3])));
                    Step();
                    break;
                case "release":
                    // Release hands the control a null point and, unlike drag, runs no frame.
                    Hold(words[1], null);
                    break;
                case "wait":
                    // Seconds become frames at 30 a second, rounded: "wait 1.5" runs 45 frames,
                    // while "wait 0.01" rounds to 0 and runs none, as does a negative number.
                    for (int frames = (int)Math.Round(Number(words[1]) * 30); frames > 0; frames--) Step();
                    break;
                case "touch":
                    // With one name the contact is between that object and Player.
                    Touch(words[1], words.Length > 2 ? words[2] : "Player");
                    Step();
                    break;
                case "fall":
                    Fall();
                    Step();
                    break;
                case "show":
                    if (words.Length > 1) ShowObject(words[1]);
                    else Show();
                    break;
                case "quit":
                    over = true;
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException or FormatException)
        {
            Console.WriteLine(Help);
        }
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // One frame, as after the engine's input handling; a scene loaded at its end gets the frame that starts it.
    static void Step()
    {
        int loads = Engine.scenesLoaded;
        Engine.Frame();
        if (Engine.scenesLoaded != loads) Engine.Frame();
    }

    static void Click(string name)
    {
        // Find sees only active objects, so a button on an inactive panel gets the "no active"
        // message. A Button is tried before a Toggle.
        var go = GameObject.Find(name);
        if (go && go.GetComponent<Button>() is Button button) button.Click();
        else if (go && go.GetComponent<Toggle>() is Toggle toggle) toggle.Click();
        else Console.WriteLine("no active button or toggle " + name);
    }

    static void Hold(string name, Vector2? point)
    {
        var go = GameObject.Find(name);
        if (go && go.GetComponent<UltimateJoystick>() is UltimateJoystick joystick) joystick.Pointer(point);
        else if (go && go.GetComponent<SimpleTouchController>() is SimpleTouchController area) area.Pointer(point);
        else Console.WriteLine("no active joystick or touch area " + name);
    }

    static void Touch(string name, string other)
    {
        GameObject a = GameObject.Find(name), b = GameObject.Find(other);
        // When a is missing its own name is reported, even if b is missing too.
        if (!a || !b) Console.WriteLine("no active object " + (a ? other : name));
        else if (!Engine.Contact(a, b)) Console.WriteLine("no contact");
    }

    static void Fall()
    {
        var player = GameObject.Find("Player");
        // Only the height changes, to -3; x and z are kept, and the frame that follows lets the
        // scripts react.
        if (player) player.transform.position = new Vector3(player.transform.position.x, -3, player.transform.position.z);
        else Console.WriteLine("no active object Player");
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // An object is listed only if it has text, a colour other than white, or a button, toggle
        // or slider. Its playing sounds are listed even when it has none of these.
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var state = "";
            var text = go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<Text>()?.text;
            if (text != null) state += " \"" + text.Replace("\n", " / ") + "\"";
            var graphic = go.GetComponent<Graphic>();
            if (graphic != null && !graphic.color.Equals(Color.white)) state += " " + graphic.color;
            if (go.GetComponent<Button>() is Button button) state += button.interactable ? " [button]" : " [button, not interactable]";
            if (go.GetComponent<Toggle>() is Toggle toggle) state += toggle.isOn ? " [toggle on]" : " [toggle off]";
            if (go.GetComponent<Slider>() is Slider slider) state += " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]";
            if (state != "") Console.WriteLine(go.name + ":" + state);
            foreach (var sound in go.GetComponents<AudioSource>().Where(s => s.isPlaying))
            {
                Console.WriteLine("sound " + go.name + ": " + sound.clip?.name + (sound.loop ? " (loop)" : ""));
            }
        }
    }

    static void ShowObject(string name)
    {
        // An inactive object, which Find skips, is still found by the second lookup, in the order
        // objects were made.
        var go = GameObject.Find(name) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
        if (go is null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        var line = name + ": position " + go.transform.position + ", facing " + go.transform.rotation.eulerAngles + ", tag " + go.tag
            + ", layer " + go.layer + (go.activeInHierarchy ? ", active" : ", inactive");
        // The reported clip is the first one that layer 0 of the animator gives.
        if (go.GetComponent<Animator>() is Animator animator) line += ", clip " + animator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
        if (go.GetComponent<Animation>() is Animation animation) line += ", animation played " + animation.plays + " times";
        Console.WriteLine(line);
    }
}
