// Stand-in for the Unity player: this console program plays the Unity player's part and is the
// start of the game. It builds the main camera's object as the scene would (Camera, Game and
// MainCameraLogic, plus the "audio" object the code looks up), runs the component lifecycle
// (OnEnable, Start, OnApplicationFocus, then each frame Update, OnGUI per event, OnPostRender;
// OnApplicationQuit at the end) with a fixed 1/60 s time step, and feeds it input from commands
// read from standard input or from the file named as the first argument, one a line:
//   frames N | key KEYCODE | mouse X Y | click X Y [right] | type TEXT | screen | quit
// What the game logs as an error (log hook, error files in the local data folder) is printed as
// it comes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
    private const float FrameSeconds = 1f / 60f;

    private static MonoBehaviour[] behaviours;
    private static readonly List<Event> pendingEvents = new List<Event>();
    private static readonly List<KeyCode> keysToRelease = new List<KeyCode>();
    private static readonly List<Event> eventsNextFrame = new List<Event>();
    private static readonly Dictionary<string, FileStream> errorFiles = new Dictionary<string, FileStream>();
    private static string errorFolder = null;
    private const string EntrySeparator = "-----------";
    private static int developerNotes = 0;
    private static Vector2 mouse = new Vector2(0, 0);
    private static readonly MethodInfo logCallback = typeof(Application).GetMethod("CallLogCallback", BindingFlags.Static | BindingFlags.NonPublic);

    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Start();
        string line;
        while (!Application.QuitRequested && (line = input.ReadLine()) != null)
            if (!RunCommand(line))
                return 0;
        Quit();
        return 0;
    }

    /// <summary>
    /// Builds the scene and calls the components' start-up methods, as the engine does on load.
    /// </summary>
    public static void Start()
    {
        Screen.width = 1280;
        Screen.height = 720;
        SetMouse(640, 360);
        Application.RegisterLogCallback(new Application.LogCallback(LogFromEngine));
        WatchErrorFiles(false);
        GameObject audio = new GameObject("audio");
        audio.AddComponent<AudioSource>();
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Game game = camera.AddComponent<Game>();
        MainCameraLogic logic = camera.AddComponent<MainCameraLogic>();
        // The skin and text styles the scene sets on the component.
        logic.CurrentSkin = new GUISkin();
        logic.StyleLightNormal = new GUIStyle();
        logic.StyleLightNormalNowrap = new GUIStyle();
        logic.StyleLightSmall = new GUIStyle();
        logic.StyleBlackSemiSmall = new GUIStyle();
        logic.StyleBlackSmall = new GUIStyle();
        logic.StyleBlackTiny = new GUIStyle();
        logic.StyleBlackSemiTiny = new GUIStyle();
        logic.StyleChatText = new GUIStyle();
        behaviours = new MonoBehaviour[] { game, logic };
        CallAll("OnEnable");
        CallAll("Start");
        CallAll("OnApplicationFocus");
        WatchErrorFiles(true);
    }

    /// <summary>
    /// Runs one command line; false after `quit`.
    /// </summary>
    public static bool RunCommand(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#"))
            return true;
        string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (parts[0])
            {
                case "frames":
                    int count = int.Parse(parts[1]);
                    for (int i = 0; i < count && !Application.QuitRequested; i++)
                        RunFrame();
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                    Input.SetKey(key, true);
                    keysToRelease.Add(key);
                    pendingEvents.Add(KeyEvent(EventType.KeyDown, key, '\0'));
                    eventsNextFrame.Add(KeyEvent(EventType.KeyUp, key, '\0'));
                    break;
                case "mouse":
                    SetMouse(float.Parse(parts[1]), float.Parse(parts[2]));
                    break;
                case "click":
                    SetMouse(float.Parse(parts[1]), float.Parse(parts[2]));
                    bool right = parts.Length > 3 && parts[3] == "right";
                    KeyCode mouseKey = right ? KeyCode.Mouse1 : KeyCode.Mouse0;
                    Input.SetKey(mouseKey, true);
                    keysToRelease.Add(mouseKey);
                    pendingEvents.Add(MouseEvent(EventType.MouseDown, right ? 1 : 0));
                    eventsNextFrame.Add(MouseEvent(EventType.MouseUp, right ? 1 : 0));
                    break;
                case "type":
                    foreach (char c in line.Substring(4).TrimStart())
                        pendingEvents.Add(KeyEvent(EventType.KeyDown, KeyCode.None, c));
                    break;
                case "screen":
                    foreach (string text in SpriteText.DrawnThisFrame)
                        Console.WriteLine(text);
                    break;
                case "quit":
                    Quit();
                    return false;
                default:
                    Console.Error.WriteLine("Player: unknown command '" + line + "'");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Console.Error.WriteLine("Player: cannot read command '" + line + "': " + e.Message);
        }
        return true;
    }

    public static void RunFrame()
    {
        Input.BeginFrame();
        // Keys and buttons pressed in the last frame are let go in this one.
        foreach (KeyCode key in keysToRelease)
            Input.SetKey(key, false);
        keysToRelease.Clear();
        Time.deltaTime = FrameSeconds;
        Time.time += FrameSeconds;
        SpriteText.BeginFrame();
        MonoBehaviour.StepCoroutines();
        CallAll("FixedUpdate");
        CallAll("Update");
        CallAll("LateUpdate");
        foreach (Event e in pendingEvents)
            OnGUI(e);
        pendingEvents.Clear();
        pendingEvents.AddRange(eventsNextFrame);
        eventsNextFrame.Clear();
        OnGUI(NewEvent(EventType.Layout));
        OnGUI(NewEvent(EventType.Repaint));
        CallAll("OnPostRender");
        WatchErrorFiles(true);
    }

    public static void Quit()
    {
        CallAll("OnApplicationQuit");
        WatchErrorFiles(true);
        if (developerNotes > 0)
            Console.WriteLine("Player: " + developerNotes + " notes for the developer (files not shipped, such as art) are in " + errorFolder + "MysteryErrors.txt");
    }

    private static void OnGUI(Event e)
    {
        Event.current = e;
        CallAll("OnGUI");
        Event.current = null;
    }

    private static void SetMouse(float x, float y)
    {
        mouse = new Vector2(x, y);
        Input.mousePosition = new Vector3(x, Screen.height - y, 0);
    }

    private static Event NewEvent(EventType type)
    {
        Event e = new Event();
        e.type = type;
        e.rawType = type;
        e.mousePosition = mouse;
        return e;
    }

    private static Event KeyEvent(EventType type, KeyCode key, char character)
    {
        Event e = NewEvent(type);
        e.keyCode = key;
        e.character = character;
        return e;
    }

    private static Event MouseEvent(EventType type, int button)
    {
        Event e = NewEvent(type);
        e.button = button;
        return e;
    }

    /// <summary>
    /// Calls the named parameterless method, public or private, on every component that has it,
    /// as the engine does; an exception it throws is printed, logged and play goes on.
    /// </summary>
    private static void CallAll(string name)
    {
        foreach (MonoBehaviour behaviour in behaviours)
        {
            MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
                continue;
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("ERROR exception in " + behaviour.GetType().Name + "." + name + ": " + e.InnerException);
                // As the engine does, the exception also goes to the registered log callback.
                logCallback.Invoke(null, new object[] { e.InnerException.ToString(), e.InnerException.StackTrace, LogType.Exception });
            }
        }
    }

    private static void LogFromEngine(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Log || type == LogType.Warning)
            return;
        Console.WriteLine("ERROR " + type + ": " + message + (string.IsNullOrEmpty(stackTrace) ? "" : "\n" + stackTrace));
    }

    /// <summary>
    /// Prints what was added to the game's error files (*Errors*.txt in the local data folder)
    /// since the last look. Each file is held open, so a file the game deletes and writes anew is
    /// told apart from the old one (their write times differ) and printed from its start.
    /// </summary>
    private static void WatchErrorFiles(bool print)
    {
        if (errorFolder == null)
            errorFolder = Configuration.GetLocalApplicationDataFolder();
        if (!Directory.Exists(errorFolder))
            return;
        List<string> files = new List<string>(Directory.GetFiles(errorFolder, "*Errors*.txt"));
        foreach (string gone in new List<string>(errorFiles.Keys))
            if (!files.Contains(gone))
            {
                errorFiles[gone].Dispose();
                errorFiles.Remove(gone);
            }
        foreach (string file in files)
        {
            FileStream stream;
            if (errorFiles.TryGetValue(file, out stream) && File.GetLastWriteTimeUtc(stream.SafeFileHandle) != File.GetLastWriteTimeUtc(file))
            {
                stream.Dispose();
                stream = null;
            }
            if (stream == null)
            {
                stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                errorFiles[file] = stream;
                if (!print)
                    stream.Seek(0, SeekOrigin.End);
            }
            string[] lines = new StreamReader(stream).ReadToEnd().Replace("\r", "").Split('\n');
            bool isNote = false;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] == EntrySeparator)
                {
                    // TellTheDeveloper entries are notes (mostly art and sound files, which are not
                    // shipped), not errors: they are counted and reported at the end.
                    isNote = i + 1 < lines.Length && lines[i + 1].EndsWith(" TellTheDeveloper");
                    if (isNote)
                        developerNotes++;
                    continue;
                }
                if (!isNote && lines[i].Trim() != "")
                    Console.WriteLine("ERROR [" + Path.GetFileName(file) + "] " + lines[i]);
            }
        }
    }
}
