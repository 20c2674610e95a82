// Stand-in for the Unity engine (not the engine itself): plain classes that store what the
// launcher scripts set. The host program plays the engine's part: it builds the GameObjects,
// calls the scripts' messages (Awake, Start, Update, OnDisable) and acts on what Application.Quit
// and SceneManager.LoadScene record.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
    }

    public class GameObject : Object
    {
        public readonly List<Component> Components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMax { get; set; }
    }

    public struct Vector2
    {
        public float x;

        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public static class Time
    {
        /// <summary>Seconds of the frame the host is running; the host sets it.</summary>
        public static float deltaTime;
    }

    public static class Application
    {
        /// <summary>The game's data folder; the host sets it.</summary>
        public static string dataPath;

        /// <summary>Set by Quit, so the host can stop.</summary>
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build index last asked for by LoadScene, -1 before any; the host loads it.</summary>
        public static int requestedScene = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            requestedScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();

        public void AddListener(Action call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (Action listener in listeners)
            {
                listener();
            }
        }
    }
}
