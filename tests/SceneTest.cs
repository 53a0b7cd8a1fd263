using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the tests: each test starts in an empty world, with the Debug output captured.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter standardError = Console.Error;

    protected SceneTest()
    {
        Engine.Reset();
        Console.SetError(log);
    }

    public void Dispose()
    {
        Console.SetError(standardError);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>
    /// A new object holding the component, under the parent if one is given.
    /// </summary>
    protected static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// An inactive holder: what lies under it gets no messages, as prefabs.
    /// </summary>
    protected static GameObject Inactive(string name)
    {
        var holder = new GameObject(name);
        holder.SetActive(false);
        return holder;
    }
}
