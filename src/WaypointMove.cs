/*
 * Moves an object along a Catmull-Rom curve through _path and restarts the timing each time it
 * reaches the end. It halts at random intervals for a special animation, and on click for an
 * action animation. Update turns elapsed move time into a curve parameter running from 1 down to
 * 0, so the curve is walked from its end toward its start. isMoving gates Update, and its setter
 * bleats whenever movement stops. The overload that Start uses only resets the timing, while
 * CalcualteMovePoints(true) rebuilds _path from the waypoints.
 */
using UnityEngine;
using System.Collections;

public class WaypointMove : MonoBehaviour {

    public float speed;
    public float minDelay = 5.0f;
    public float maxDelay = 15.0f;
    public float minAnimationDuration = 3.0f;
    public float maxAnimationDuration = 5.0f;
	public Animation animationController;

    public Transform[] waypoints;

    public AnimationClip[] moveAnimations;
    public AnimationClip[] specialAnimations;
    public AnimationClip[] actionAnimations;


	public Vector3[] _path;
	float time;
	float endT;
	float startT;
    float coeff = 1f;
    private bool _isMoving;
    private bool isActing;
    public bool isMoving
    {
        get
        {
            return _isMoving;
        }

        set
        {
            _isMoving = value;

            if (_isMoving == false && _sheepBleater != null)
            {
                _sheepBleater.PlayBleater();
            }
        }
    }

    SheepBleater _sheepBleater;


    void Awake()
    {
        _sheepBleater = gameObject.GetComponent<SheepBleater>();
    }
	void Start()
    {
        MoveToNextWaypoint();
        SpecialAction();
    }

    void OnDrawGizmos()
    {
        if (waypoints != null && waypoints.Length > 0)
        {
            iTween.DrawPath(waypoints);
        }
    }

    void MoveToNextWaypoint()
    {
        isMoving = true;

        CalcualteMovePoints();
    }

    void Update()
    {
        if (isMoving)
        {
            // time only advances while moving, so a pause resumes from the same spot on the curve.
            time += Time.deltaTime;

            // CheckFinish sees the previous frame's coeff. Once that reached 0, the timing resets
            // and the coeff below comes out as 1 again.
            if (CheckFinish())
            {
                OnMoveCompleted();
            }

            coeff = Mathf.Clamp01((endT - time) / (endT - startT));

            Vector3 loc = CurvePos(coeff);

            transform.LookAt(loc);


            transform.position = loc;
        }
    }

    void OnMoveCompleted()
    {
        MoveToNextWaypoint();
    }

    void SpecialAction()
    {
        if (specialAnimations == null || specialAnimations.Length == 0) return;
            
        Invoke("IM_PlaySpecialAnimation", Random.Range(minDelay, maxDelay));
    }

    void IM_PlaySpecialAnimation()
    {
        StartCoroutine(PlaySpecialAnimation());
    }

    IEnumerator PlaySpecialAnimation()
    {
        isMoving = false;
        // pick anim
        var waitTime = Random.Range(minAnimationDuration, maxAnimationDuration);
        var an = specialAnimations[Random.Range(0, specialAnimations.Length)];
        
        animationController.CrossFade(an.name, 0.1f);
        yield return new WaitForSeconds( waitTime );
        animationController.CrossFade(moveAnimations[Random.Range(0, moveAnimations.Length)].name, 0.1f);
        isMoving = true;
        SpecialAction();
    }

    /// <summary>
    /// f picks one of the Length-3 segments and u the place within it. Six points with f 0.5 give i
    /// 1 and u 0.5, halfway between _path[2] and _path[3], which the segment passes through at u 0
    /// and u 1.
    /// </summary>
    Vector3 CurvePos(float f)
    {
        int n = _path.Length - 3;
        int i = Mathf.Min(Mathf.FloorToInt(f * n), n - 1);
        float u = f * (float)n - (float)i;
        Vector3 a = _path[i];
        Vector3 b = _path[i + 1];
        Vector3 c = _path[i + 2];
        Vector3 d = _path[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
	
	bool CheckFinish()
	{
		return coeff <= 0;
	}

	void CalcualteMovePoints()
	{
        CalcualteMovePoints(false);
	}

    void OnClick()
    {
        // Ignored while an action plays. Cancelling coroutines and invokes stops the
        // special-animation cycle until the action ends.
        if (isActing) return;

        isActing = true;
        if (_sheepBleater != null) _sheepBleater.PlayActionSound();
        StopAllCoroutines();
        _isMoving = false;
        CancelInvoke();

        AnimationClip clip = actionAnimations[Random.Range(0, actionAnimations.Length)];
        animationController.CrossFade(clip.name, 0.1f);
        Invoke("IM_OnActionFinished", clip.length);
    }

    void IM_OnActionFinished()
    {
        isActing = false;

        // Resumes through a fresh special animation, which also schedules the next one; without
        // any, movement just resumes.
        if (specialAnimations != null && specialAnimations.Length != 0)
        {
            StartCoroutine(PlaySpecialAnimation());
        }
        else
        {
            _isMoving = true;
        }
    }

    public void CalcualteMovePoints(bool rebuild)
    {

        coeff = 1;

        startT = Time.time;
        // The duration is the waypoints' path length over speed, so waypoints must be set even
        // when rebuild is false.
        endT = startT + (float)iTween.PathLength(waypoints) / speed;
        time = Time.time;

    
        if (rebuild && waypoints != null && waypoints.Length > 0)
        {
           

            if (waypoints.Length >= 2)
            {
                _path = new Vector3[waypoints.Length + 2];
                _path[0] = Vector3.zero;

                for (int i = 0; i < waypoints.Length; i++)
                {
                    _path[i + 1] = waypoints[i].position;
                }
                _path[_path.Length - 1] = Vector3.zero;
                // Mirrored end points make the curve start and end on the first and last
                // waypoints: A, B, C gives A+(A-B), A, B, C, C+(C-B). A closed loop, where first
                // equals last, takes the neighbours instead for a smooth seam.
                _path[0] = _path[1] + (_path[1] - _path[2]);
                _path[_path.Length - 1] = _path[_path.Length - 2] + (_path[_path.Length - 2] - _path[_path.Length - 3]);
                if (_path[1] == _path[_path.Length - 2])
                {
                    _path[0] = _path[_path.Length - 3];
                    _path[_path.Length - 1] = _path[2];
                }
            }

            Vector3 last = _path[1];
            BetterList<Vector3> steps = new BetterList<Vector3>();
            steps.Add(_path[0]);
            float step = 0f;
            float stepLength = 0f;
            float moveLength = 0f;
            BetterList<Vector3> movePath = new BetterList<Vector3>();
            movePath.Add(_path[0]);
            float distance  = endT - startT;
            // With length 20 and speed 2, distance is 10 seconds. Three waypoints give 30 steps of
            // 0.33 s, and each added point sits 0.67 units from the last, so movePath is roughly
            // evenly spaced by distance.
            float deltaStep = distance / ((_path.Length-2)*10);

            for (float t = 0f; t <= distance; t += deltaStep)
            {
                step = Mathf.Clamp01(t / distance);
                Vector3 loc = CurvePos(step);
                steps.Add(loc);
                stepLength = iTween.PathLength(steps.ToArray());
                
                // first check if we need to move forward until steplength >= distance travelled via Move() chain.
                // this code was borrowed from iTween's MoveUpdate.
                while (moveLength <= stepLength)
                {
                    movePath.Add(last + (loc - last).normalized * deltaStep*speed);
                    last = movePath[movePath.size - 1];
                    moveLength = iTween.PathLength(movePath.ToArray());
                }
            }

            // For a closed loop the first two resampled points are dropped and three early ones
            // appended, so the end wraps onto the start.
            if (_path[1] == _path[_path.Length - 2])
            {
                movePath.Add(movePath[2]);
                movePath.Add(movePath[3]);
                movePath.Add(movePath[4]);
                movePath.RemoveAt(1);
                movePath.RemoveAt(0);
            }

            _path = movePath.ToArray();
            
        }
    }
}
