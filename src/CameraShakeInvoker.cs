/*
 * Plays the named camera shake animation once, delay seconds after Start, unless the object is
 * inactive and shakeWhenInActive is false.
 */
using UnityEngine;

public class CameraShakeInvoker : MonoBehaviour {

    public string animationName;
    public float delay;
    public bool shakeWhenInActive = true;
    void IM_CameraShake() 
    {
        if (gameObject.activeInHierarchy || shakeWhenInActive)
        {
            InGameCamera.PlayShakeAnimation(animationName);
        }
    }

    void Start()
    {
        Invoke("IM_CameraShake", delay);
    }
}
