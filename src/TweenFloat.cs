/*
 * Tweens a float between two values and passes each interpolated value to a callback.
 */
using UnityEngine;

public class TweenFloat : UITweener
{
    public float from;
    public float to;

    Callback<float> callback;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (callback != null) {
            // A linear blend: with from 0, to 100 and factor 0.25, this passes 25.
            callback(from * (1f - factor) + to * factor);
        }
    }

    static public TweenFloat Begin(GameObject go, float duration, float from, float to, Callback<float> callback)
    {
        TweenFloat comp = UITweener.Begin<TweenFloat>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.callback = callback;

        // A zero or negative duration jumps straight to the end value and stops the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
