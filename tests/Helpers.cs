using System;
using System.Collections.Generic;
using System.Reflection;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> A fresh scene for each test, with what was logged. </summary>
public abstract class GameTest
{
    protected readonly List<string> Logs = new List<string>();

    protected GameTest()
    {
        Host.Reset();
        Game.Paused = false;
        InputModule.BlockInput = false;
        Application.logMessageReceived += (message, trace, type) => Logs.Add(type + ": " + message);
    }

    protected static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary> The component on go (added when missing), with inspector values given as name, value pairs. </summary>
    protected static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
                return (T)f.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    /// <summary> A SkeletonAnimation whose animations all last the given seconds. </summary>
    protected static SkeletonAnimation Skeleton(GameObject go, float duration, params string[] animations)
    {
        var data = new Spine.SkeletonData();
        foreach (string name in animations)
            data.animations.Add(new Spine.Animation(name, duration));
        return Add<SkeletonAnimation>(go, "skeletonData", data);
    }

    protected static string Playing(SkeletonAnimation skeleton)
    {
        return skeleton.state.GetCurrent(0)?.Animation.Name;
    }

    protected static void Run(float seconds) { Host.Run(seconds); }
}
