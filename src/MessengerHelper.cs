using System;
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
    private void Awake()
    {
        // !!! Don't destroy currentScene, otherwise GC will destroy objects which we do not want to destroy after load next scene.
        DontDestroyOnLoad(gameObject);
    }

    public void OnDisable()
    {
        // Clears every EventBus listener of every subscriber, not only this object's.
        EventBus.RemoveAllListeners();
    }
}
