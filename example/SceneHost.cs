using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the engine's part for one scene: holds its GameObjects and sends their components the
/// messages Unity sends, each to the most derived class that declares it.
/// </summary>
public sealed class SceneHost
{
    private readonly List<GameObject> gameObjects = new List<GameObject>();

    public T Add<T>() where T : Component, new()
    {
        GameObject gameObject = new GameObject();
        gameObjects.Add(gameObject);
        return gameObject.AddComponent<T>();
    }

    public void Send(string message, bool activeOnly = false)
    {
        // ToArray copies the list, so handlers may add GameObjects during a Send. New ones get
        // only later messages.
        foreach (GameObject gameObject in gameObjects.ToArray())
        {
            // Only Update skips inactive GameObjects. Awake, Start and OnDisable reach all of
            // them.
            if (activeOnly && !gameObject.activeSelf)
            {
                continue;
            }

            foreach (Component component in gameObject.Components.ToArray())
            {
                // Walks up from the runtime type and stops at the first declaration, so an
                // override hides the base method and each component runs at most one.
                for (Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    // Only a parameterless method declared on this exact type matches.
                    MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (method != null)
                    {
                        method.Invoke(component, null);
                        break;
                    }
                }
            }
        }
    }

    public void Load()
    {
        Send("Awake");
        Send("Start");
    }

    public void Frame(float deltaTime)
    {
        // Set before Update, so every component in a frame reads the same length.
        Time.deltaTime = deltaTime;
        Send("Update", true);
    }

    public void Unload()
    {
        Send("OnDisable");
    }
}
