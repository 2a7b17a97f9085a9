// Stand-in for the Unity engine (namespace UnityEngine): input, GUI events, time and screen. These
// hold what the Player (stubs/Player) feeds them each frame from its commands: Time.time and
// deltaTime, Screen.width/height, Input.mousePosition, key states through Input.SetKey and
// Input.BeginFrame, and the GUI event in Event.current.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; set; }
        public static float deltaTime { get; set; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        private static int refreshRate = 60;

        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return MakeResolution(width, height); }
        }

        /// <summary>
        /// The display modes offered: a few common sizes.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[] {
                    MakeResolution(1024, 768), MakeResolution(1280, 720), MakeResolution(1280, 800), MakeResolution(1366, 768),
                    MakeResolution(1600, 900), MakeResolution(1920, 1080)
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
            refreshRate = preferredRefreshRate;
        }

        private static Resolution MakeResolution(int width, int height)
        {
            Resolution resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            resolution.refreshRate = refreshRate;
            return resolution;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
        private static bool resetThisFrame = false;

        /// <summary>
        /// Mouse position in pixels, y up from the bottom of the screen. Set by the Player.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Host hook: presses or lets go a key or mouse button (KeyCode.Mouse0..2). The change is
        /// seen from the next BeginFrame on.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                keysHeld.Add(key);
            else
                keysHeld.Remove(key);
        }

        /// <summary>
        /// Host hook, called at the start of each frame: the keys held now become this frame's
        /// state, and the state before is kept to tell the keys that went down this frame.
        /// </summary>
        public static void BeginFrame()
        {
            keysLastFrame = keysThisFrame;
            keysThisFrame = new HashSet<KeyCode>(keysHeld);
            resetThisFrame = false;
        }

        public static bool GetKey(KeyCode key)
        {
            return !resetThisFrame && keysThisFrame.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return !resetThisFrame && keysThisFrame.Contains(key) && !keysLastFrame.Contains(key);
        }

        public static bool anyKey
        {
            get { return !resetThisFrame && keysThisFrame.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get
            {
                if (resetThisFrame)
                    return false;
                foreach (KeyCode key in keysThisFrame)
                    if (!keysLastFrame.Contains(key))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// No joystick is attached, so every axis rests at 0.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        /// <summary>
        /// All keys read as up for the rest of this frame.
        /// </summary>
        public static void ResetInputAxes()
        {
            resetThisFrame = true;
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    /// <summary>
    /// A GUI event. The Player sets Event.current before each OnGUI call.
    /// </summary>
    public sealed class Event
    {
        private EventType eventType = EventType.Ignore;

        public static Event current { get; set; }

        public Event()
        {
            rawType = EventType.Ignore;
        }

        public Event(Event other)
        {
            eventType = other.eventType;
            rawType = other.rawType;
            mousePosition = other.mousePosition;
            delta = other.delta;
            button = other.button;
            modifiers = other.modifiers;
            keyCode = other.keyCode;
            character = other.character;
        }

        /// <summary>
        /// Setting a real type sets rawType too; Used and Ignore leave rawType as it was.
        /// </summary>
        public EventType type
        {
            get { return eventType; }
            set
            {
                eventType = value;
                if (value != EventType.Used && value != EventType.Ignore)
                    rawType = value;
            }
        }

        public EventType rawType { get; set; }

        /// <summary>
        /// Mouse position in GUI pixels, y down from the top of the screen.
        /// </summary>
        public Vector2 mousePosition { get; set; }

        public Vector2 delta { get; set; }
        public int button { get; set; }
        public EventModifiers modifiers { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        public bool isMouse
        {
            get { return eventType == EventType.MouseDown || eventType == EventType.MouseUp; }
        }

        public void Use()
        {
            eventType = EventType.Used;
        }
    }
}
