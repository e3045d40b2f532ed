using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one per process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the example's scenes and commands, with a preferences file of its own.</summary>
public abstract class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "quiz-maze-test-" + Guid.NewGuid() + ".txt");

    public void Dispose() => File.Delete(prefs);

    /// <summary>Starts the game with these saved "key value" pairs; none is a first start.</summary>
    protected void Start(params string[] saved)
    {
        File.WriteAllLines(prefs, saved.Select(s => s.Substring(0, s.LastIndexOf(' ')) + "\t" + s.Substring(s.LastIndexOf(' ') + 1)));
        Game.Start(prefs);
    }

    /// <summary>A game past its first start, with the subject saved and these other keys.</summary>
    protected void Returning(int subject, params string[] saved) =>
        Start(saved.Concat(new[] { "FirstTimeLoad 1", "EnableMusic 1", "EnableSound 1", "EduField " + subject }).ToArray());

    /// <summary>Opens the level from the map and clicks its Start.</summary>
    protected static void PlayLevel(int level)
    {
        if (Scene == "Main Menu") Do("click Play");
        Do("click Level" + level, "wait 0.2", "click Start");
        Assert.Equal("Level " + level, Scene);
    }

    protected static string Do(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var command in commands) Game.Do(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Obj(string name) => GameObject.Find(name);

    protected static bool Active(string name) => GameObject.Find(name) != null;

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static int Pref(string key) => PlayerPrefs.GetInt(key);

    protected static Vector3 Position(string name) => Obj(name).transform.position;

    protected static string Clip(string name) => Get<Animator>(name).GetCurrentAnimatorClipInfo(0)[0].clip.name;

    /// <summary>The name of the clip an object's sound source plays, or null when it plays nothing.</summary>
    protected static string Sound(string name) => Get<AudioSource>(name) is { isPlaying: true } source ? source.clip.name : null;

    protected static QuestionManager Questions => Get<QuestionManager>("QuestionManager");

    /// <summary>Clicks the right or a wrong option of the question on screen.</summary>
    protected static void Answer(bool right)
    {
        var question = Questions.questions.First(q => q.shown && q.questionText == Text("QuestionText"));
        int option = right ? question.correctIndex : (question.correctIndex + 1) % question.answers.Length;
        Do("click Op" + (option + 1));
    }
}
