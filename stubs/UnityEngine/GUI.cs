// Stand-in for the Unity engine (namespace UnityEngine): the immediate-mode GUI parts the game
// calls (its own GUI is drawn with sprites; the engine's GUI only serves the text field being
// typed in). Nothing is drawn; styles and skins hold what is set. The text fields edit their text
// from the key events the Player puts in Event.current.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static string nextControlName = "";
        private static string focusedControlName = "";

        public static GUISkin skin { get; set; }
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static string GetNameOfFocusedControl()
        {
            return focusedControlName;
        }

        public static void FocusControl(string name)
        {
            focusedControlName = name;
            GUIUtility.keyboardControl = name == null || name == "" ? 0 : name.GetHashCode() | 1;
        }

        public static string TextField(Rect position, string text)
        {
            return EditField(text);
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            return EditField(password);
        }

        /// <summary>
        /// When this field has the keyboard focus, a key event types its character at the end of
        /// the text (Backspace takes the last one off) and is used up. Control characters are not
        /// typed: the field is one line.
        /// </summary>
        private static string EditField(string text)
        {
            string controlName = nextControlName;
            nextControlName = "";
            Event current = Event.current;
            if (controlName == "" || controlName != focusedControlName || current == null || current.type != EventType.KeyDown)
                return text;
            if (current.keyCode == KeyCode.Backspace || current.character == '\b')
            {
                if (text.Length > 0)
                    text = text.Substring(0, text.Length - 1);
                current.Use();
            }
            else if (current.character >= ' ')
            {
                text += current.character;
                current.Use();
            }
            return text;
        }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<int, object> stateObjects = new Dictionary<int, object>();

        public static int keyboardControl { get; set; }

        /// <summary>
        /// The state object kept for a control id, made on first use.
        /// </summary>
        public static object GetStateObject(Type t, int controlID)
        {
            object state;
            if (!stateObjects.TryGetValue(controlID, out state) || state.GetType() != t)
            {
                state = Activator.CreateInstance(t);
                stateObjects[controlID] = state;
            }
            return state;
        }
    }

    public class TextEditor
    {
        /// <summary>
        /// The stand-in's text fields always type at the end of the text, where this puts the cursor.
        /// </summary>
        public void MoveTextEnd()
        {
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
            normal = new GUIStyleState();
            active = new GUIStyleState();
            focused = new GUIStyleState();
        }

        public GUIStyleState normal { get; set; }
        public GUIStyleState active { get; set; }
        public GUIStyleState focused { get; set; }
    }

    /// <summary>
    /// In the engine a skin is an asset set up in the editor; here `new GUISkin()` gives one with an
    /// empty text field style and no custom styles.
    /// </summary>
    public sealed class GUISkin : Object
    {
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
    }
}
