// Stand-in for the Unity engine (namespace UnityEngine): engine objects, game objects and their
// components, and the coroutine runner. Objects only hold state; the Player (stubs/Player) builds
// the scene with GameObject/AddComponent, calls the components' lifecycle methods itself and steps
// the coroutines once a frame through MonoBehaviour.StepCoroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. As in the engine, a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private bool destroyed = false;

        public string name { get; set; }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null)
                return;
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
        }

        /// <summary>
        /// Copies the object; a game object is copied with a copy of each of its components.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return original.CloneObject();
        }

        internal virtual Object CloneObject()
        {
            return (Object)MemberwiseClone();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
                return true;
            if (yNull)
                return x.destroyed;
            if (xNull)
                return y.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (other != null && (object)otherObject == null)
                return false;
            return this == otherObject;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> allGameObjects = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            allGameObjects.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        /// <summary>
        /// Creates the component and attaches it; its lifecycle methods are the Player's to call.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void Detach(Component component)
        {
            components.Remove(component);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T)
                    return (T)component;
            return null;
        }

        /// <summary>
        /// Finds the component by its type's name, e.g. "AudioSource".
        /// </summary>
        public Component GetComponent(string type)
        {
            foreach (Component component in components)
                if (component.GetType().Name == type)
                    return component;
            return null;
        }

        /// <summary>
        /// The first game object made with this name and not destroyed, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in allGameObjects)
                if (gameObject.name == name)
                    return gameObject;
            return null;
        }

        internal override void OnDestroyed()
        {
            allGameObjects.Remove(this);
            foreach (Component component in components.ToArray())
                Destroy(component);
        }

        internal override Object CloneObject()
        {
            GameObject copy = new GameObject(name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component componentCopy = (Component)component.CloneObject();
                copy.Attach(componentCopy);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public Camera camera { get { return gameObject.camera; } }

        internal override void OnDestroyed()
        {
            if ((object)gameObject != null)
                gameObject.Detach(this);
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public sealed class Camera : Component
    {
        public float orthographicSize { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }

        public Camera()
        {
            clearFlags = CameraClearFlags.Skybox;
        }

        /// <summary>
        /// The camera fills the whole screen.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
    }

    /// <summary>
    /// What StartCoroutine hands back: one running coroutine, a stack of nested iterators.
    /// </summary>
    public sealed class Coroutine
    {
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private object waitingFor = null;
        internal bool IsFinished = false;

        internal Coroutine(IEnumerator routine)
        {
            routines.Push(routine);
        }

        /// <summary>
        /// Runs to the next yield. A yielded WWW or Coroutine holds the coroutine until it is done,
        /// a yielded IEnumerator runs nested at once, anything else (null) waits one frame.
        /// </summary>
        internal void Advance()
        {
            WWW waitingForWWW = waitingFor as WWW;
            if (waitingForWWW != null && !waitingForWWW.isDone)
                return;
            Coroutine waitingForCoroutine = waitingFor as Coroutine;
            if (waitingForCoroutine != null && !waitingForCoroutine.IsFinished)
                return;
            waitingFor = null;
            try
            {
                while (routines.Count > 0)
                {
                    IEnumerator routine = routines.Peek();
                    if (!routine.MoveNext())
                    {
                        routines.Pop();
                        continue;
                    }
                    object yielded = routine.Current;
                    IEnumerator nested = yielded as IEnumerator;
                    if (nested != null)
                    {
                        routines.Push(nested);
                        continue;
                    }
                    if (yielded is WWW || yielded is Coroutine)
                        waitingFor = yielded;
                    return;
                }
            }
            catch (Exception e)
            {
                // As in the engine, a coroutine that throws is logged and ends; the others go on.
                Application.CallLogCallback(e.ToString(), e.StackTrace, LogType.Exception);
                routines.Clear();
            }
            IsFinished = true;
        }
    }

    public class MonoBehaviour : Component
    {
        private static readonly List<Coroutine> runningCoroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the coroutine to its first yield at once, as the engine does, and then one step a
        /// frame from StepCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Advance();
            if (!coroutine.IsFinished)
                runningCoroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Host hook, called by the Player once a frame: advances each running coroutine one step.
        /// </summary>
        public static void StepCoroutines()
        {
            foreach (Coroutine coroutine in runningCoroutines.ToArray())
            {
                coroutine.Advance();
                if (coroutine.IsFinished)
                    runningCoroutines.Remove(coroutine);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
        }
    }

    /// <summary>
    /// No assets ship with this build, so nothing is ever found.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return new Object[0];
        }
    }
}
