// Stand-in for NGUI's UITweener: the base of the tweens. A factor runs from 0 to 1 (or back) over
// duration seconds of unscaled time after Play, and onFinished is called when it reaches the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<Action> onFinished = new List<Action>();

    private float factor;
    private bool forward = true;
    private bool playing;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward = true)
    {
        this.forward = forward;
        playing = true;
    }

    public void ResetToBeginning()
    {
        playing = false;
        factor = forward ? 0f : 1f;
        Apply(factor);
    }

    // Sets the tweened value for the given factor (0 = from, 1 = to).
    protected abstract void Apply(float factor);

    protected void Update()
    {
        if (!playing)
        {
            return;
        }
        float step = duration <= 0f ? 1f : Time.unscaledDeltaTime / duration;
        factor = Mathf.Clamp01(forward ? factor + step : factor - step);
        Apply(factor);
        if (factor == (forward ? 1f : 0f))
        {
            playing = false;
            foreach (Action handler in onFinished.ToArray())
            {
                handler();
            }
        }
    }
}
