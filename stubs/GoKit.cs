// Stand-in for the GoKit tween library, which no registry serves: linear tweens of a Transform's
// position and of a Vector2 property, run on the frame loop, each calling its onComplete handler
// once at its end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Go {

    public static AbstractGoTween to(object target, float duration, GoTweenConfig config) {
        AbstractGoTween tween = new AbstractGoTween(target, duration, config);
        GoTweens runner = UnityEngine.Object.FindObjectOfType<GoTweens>() ?? new GameObject("Go").AddComponent<GoTweens>();
        runner.tweens.Add(tween);
        return tween;
    }
}

/// <summary>
/// The properties to tween, each captured at the tween's start and moved linearly to its end.
/// </summary>
public class GoTweenConfig {

    internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
    internal Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) {
        properties.Add(target => {
            Transform transform = (Transform)target;
            Vector3 start = transform.position;
            Vector3 end = isRelative ? start + endValue : endValue;
            return t => transform.position = start + (end - start) * t;
        });
        return this;
    }

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue) {
        properties.Add(target => {
            PropertyInfo property = target.GetType().GetProperty(propertyName);
            Vector2 start = (Vector2)property.GetValue(target);
            return t => property.SetValue(target, start + (endValue - start) * t);
        });
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) {
        onCompleteHandler = onComplete;
        return this;
    }
}

public class AbstractGoTween {

    private readonly List<Action<float>> setters = new List<Action<float>>();
    private readonly float duration;
    private readonly Action<AbstractGoTween> onComplete;
    private float elapsed;

    internal AbstractGoTween(object target, float duration, GoTweenConfig config) {
        this.duration = duration;
        onComplete = config.onCompleteHandler;
        config.properties.ForEach(property => setters.Add(property(target)));
    }

    /// <summary>
    /// Returns true once the tween has reached its end.
    /// </summary>
    internal bool Advance(float deltaTime) {
        elapsed += deltaTime;
        float t = Mathf.Min(elapsed / duration, 1f);
        setters.ForEach(setter => setter(t));
        if (t >= 1f) {
            onComplete?.Invoke(this);
        }
        return t >= 1f;
    }
}

/// <summary>
/// Advances the running tweens each frame; a scene load ends them with the scene.
/// </summary>
internal class GoTweens : MonoBehaviour {

    internal readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

    void Update() {
        foreach (AbstractGoTween tween in tweens.ToArray()) {
            if (tween.Advance(Time.deltaTime)) {
                tweens.Remove(tween);
            }
        }
    }
}
