/*
 * Lazily creates a persistent object that samples real time since startup each frame, so time and
 * deltaTime ignore Time.timeScale.
 */
using UnityEngine;

public class RealTime:MonoBehaviour
{
    private static RealTime instance;
    private float _time;
    private float _deltaTime;    

    public static float time { get { if(instance == null)Create(); return instance._time; } }
    public static float deltaTime { get { if(instance == null)Create(); return instance._deltaTime; } }

	private static void Create()
	{
		var TimerObj = new GameObject("RealTimer");
        DontDestroyOnLoad(TimerObj);
        instance = TimerObj.AddComponent<RealTime>();
        instance._time = Time.realtimeSinceStartup;
    }

	private void Update ()
    {
        var newTime = Time.realtimeSinceStartup;
        // Clamped to at most 1 s, so a 3 s stall yields 1.
        _deltaTime = Mathf.Clamp01(newTime - _time);
        _time = newTime;
    }
}
