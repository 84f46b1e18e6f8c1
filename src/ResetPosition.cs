/*
 * Resets the sibling UIScrollView's position on Start and on every later enable, unless skipOnce
 * is set.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIScrollView))]
public class ResetPosition : MonoBehaviour
{
    public bool Started { get { return mStarted; } }

    [NonSerialized]
    [HideInInspector]
    public bool skipOnce = false;

    bool mStarted = false;

    void Start()
    {
        mStarted = true;
        OnReset();
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first enable, so mStarted keeps that first reset
    /// from running twice.
    /// </summary>
    void OnEnable()
    {
        if (mStarted)
            OnReset();
    }

    void OnReset()
    {
        // skipOnce suppresses only the next reset and then clears itself.
        if (skipOnce)
        {
            skipOnce = false;
            return;
        }

        gameObject.GetComponent<UIScrollView>().ResetPosition();
    }
}
