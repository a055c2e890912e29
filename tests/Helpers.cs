using System.Collections.Generic;
using Stubs;
using UnityEngine;
using Xunit;
using static Stubs.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> A fresh scene for each test, with what was logged. </summary>
public abstract class GameTest
{
    /// <summary>
    /// Entries read "LogType: message", so "Error" at the start marks an error log.
    /// </summary>
    protected readonly List<string> Logs = new List<string>();

    /// <summary>
    /// Game.Paused and InputModule.BlockInput are static, so each test resets them. This shared
    /// state is also why parallel test runs are disabled.
    /// </summary>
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
        // worldPositionStays is false, so the position given next is relative to the parent, or to
        // the root when the parent is null.
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = position;
        return go;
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
        // Null when nothing plays on track 0.
        return skeleton.state.GetCurrent(0)?.Animation.Name;
    }
}
