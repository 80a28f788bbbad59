// Stand-in for GoKit, the tween library: moves a transform over game time to a position or along a
// spline, shaped by an easing curve. Ticked by the engine stand-in's host each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only five of GoKit's ease types; the library has many more, such as sine, cubic and elastic
/// curves.
/// </summary>
public enum GoEaseType
{
    Linear,
    QuartIn,
    QuartOut,
    QuintOut,
    BounceOut
}

/// <summary>
/// A path through the nodes: straight segments, or a curve (Catmull-Rom) when useStraightLines is false.
/// </summary>
public class GoSpline
{
    readonly Vector3[] nodes;
    readonly bool straight;

    public GoSpline(Vector3[] nodes, bool useStraightLines)
    {
        this.nodes = nodes;
        straight = useStraightLines;
    }

    internal Vector3 PointAt(float t)
    {
        int segments = nodes.Length - 1;
        int i = Math.Min((int)(t * segments), segments - 1);
        float u = t * segments - i;
        Vector3 p1 = nodes[i];
        Vector3 p2 = nodes[i + 1];
        if (straight)
        {
            return p1 + (p2 - p1) * u;
        }
        Vector3 p0 = nodes[Math.Max(i - 1, 0)];
        Vector3 p3 = nodes[Math.Min(i + 2, segments)];
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }
}

public class GoTweenConfig
{
    internal Vector3? endPosition;
    internal Vector3? endLocalPosition;
    internal GoSpline path;
    internal GoEaseType easeType = GoEaseType.Linear;

    public GoTweenConfig position(Vector3 end)
    {
        endPosition = end;
        return this;
    }

    public GoTweenConfig localPosition(Vector3 end)
    {
        endLocalPosition = end;
        return this;
    }

    public GoTweenConfig positionPath(GoSpline spline)
    {
        path = spline;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType ease)
    {
        easeType = ease;
        return this;
    }
}

public class GoTween
{
    internal Transform target;
    internal float duration;
    internal float elapsed;
    internal Vector3 start;
    internal GoTweenConfig config;
}

public static class Go
{
    static readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(Transform target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween { target = target, duration = duration, config = config, start = config.endLocalPosition.HasValue ? target.localPosition : target.position };
        tweens.Add(tween);
        return tween;
    }

    public static void killAllTweensWithTarget(object target)
    {
        tweens.RemoveAll(t => ReferenceEquals(t.target, target));
    }

    internal static void Clear()
    {
        tweens.Clear();
    }

    internal static void Tick(float deltaTime)
    {
        foreach (GoTween tween in tweens.ToArray())
        {
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += deltaTime;
            float t = tween.duration <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
            float e = Ease(tween.config.easeType, t);
            // Each tween moves only one property: a path first, then a local position, then a
            // position. GoKit tweens every property added to the config.
            if (tween.config.path != null)
            {
                tween.target.position = tween.config.path.PointAt(e);
            }
            else if (tween.config.endLocalPosition.HasValue)
            {
                tween.target.localPosition = tween.start + (tween.config.endLocalPosition.Value - tween.start) * e;
            }
            else if (tween.config.endPosition.HasValue)
            {
                tween.target.position = tween.start + (tween.config.endPosition.Value - tween.start) * e;
            }
            if (t >= 1f)
            {
                tweens.Remove(tween);
            }
        }
    }

    static float Ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.QuartIn:
                return t * t * t * t;
            case GoEaseType.QuartOut:
                return 1f - (float)Math.Pow(1f - t, 4);
            case GoEaseType.QuintOut:
                return 1f - (float)Math.Pow(1f - t, 5);
            case GoEaseType.BounceOut:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }
}
