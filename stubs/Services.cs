// Stand-in for the engine's services and plain components (namespaces UnityEngine and
// UnityEngine.SceneManagement): time, application, saved preferences, scene loading, physics flags,
// the animator that plays the clips its scene data names, and sound sources that only record what plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        /// <summary>One frame is 1/30 s of game time, scaled.</summary>
        public static float deltaTime => timeScale / 30f;

        public static float timeScale { get; set; } = 1f;

        internal static int frameCount;

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Whole numbers by key, kept in a small text file (one "key TAB value" a line).</summary>
    public static class PlayerPrefs
    {
        static string path = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        /// <summary>The file the preferences are kept in; setting it reads that file.</summary>
        public static string file
        {
            get => path;
            set => (path, values) = (value, null);
        }

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int scene;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(layer1, layer2));
            else ignored.Remove(Pair(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains(Pair(layer1, layer2));

        static (int, int) Pair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public RigidbodyConstraints constraints;

        // No physics simulation: a force moves nothing.
        public void AddRelativeForce(Vector3 force)
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collision(Collider collider) => this.collider = collider;

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }

    public class SkinnedMeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class GUISkin : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Records what plays; no sound comes out.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    /// <summary>Records that it plays and how often.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public int plays { get; private set; }

        public bool Play()
        {
            plays++;
            return isPlaying = true;
        }
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>
    /// Plays the clips that its scene data names: the clip of the first bool that is true, a trigger's
    /// clip once for its length and then the end event's method on the object's scripts, else idle.
    /// </summary>
    public class Animator : Behaviour
    {
        public string idle = "Idle";

        public readonly Dictionary<string, string> whileTrue = new Dictionary<string, string>();

        public readonly Dictionary<string, (string clip, float length, string endEvent)> onTrigger =
            new Dictionary<string, (string, float, string)>();

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        (string clip, float length, string endEvent)? playing;
        float played;

        string Current => playing?.clip ?? whileTrue.Where(p => bools.GetValueOrDefault(p.Key)).Select(p => p.Value).FirstOrDefault() ?? idle;

        public void SetBool(string name, bool value) => bools[name] = value;

        // A trigger that the controller doesn't use is ignored.
        public void SetTrigger(string name)
        {
            if (!onTrigger.TryGetValue(name, out var clip)) return;
            playing = clip;
            played = 0;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = Current } } };

        internal void Advance()
        {
            if (playing == null) return;
            played += Time.deltaTime;
            if (played + Engine.Epsilon < playing.Value.length) return;
            var endEvent = playing.Value.endEvent;
            playing = null;
            if (endEvent != "") Engine.SendMessage(gameObject, endEvent);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A scene load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static void LoadScene(string sceneName) => LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName));

        // Progress rises by 0.3 a frame to 0.9; the frame after, the scene loads and the operation is done.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            Engine.pendingAsync = new AsyncOperation { scene = sceneBuildIndex };

        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.activeScene].name };
    }
}
