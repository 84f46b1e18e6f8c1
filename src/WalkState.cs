using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Moves a unit along a Catmull-Rom curve through its path tiles, over a time window set when the
/// path is built.
/// </summary>
public class WalkState : StateBase
{
    public bool isStarLike;
    private bool needRecalcPath = false;
	private float endT;
	private float startT;
	private Tile _tile;
	private BetterList<Vector3> movePath = new BetterList<Vector3>();

	public Tile tile
	{
		get { return _tile; }
		set 
		{ 
			// Only a different tile marks the path for rebuilding; setting the same tile again
			// keeps the current motion.
			if (_tile != value)
			{
				_tile = value;
				needRecalcPath = true;
			}
		}
	}

    public Tile fromTile;
	public Callback callback = null;

    /// <summary>
    /// Set for a temporary move, the last one of a walk.
    /// </summary>
    public bool IsLastMove;

    public float speed = 2;
    private float coeff = 1f;

    public override string GetName()
    {
		return ToString();
    }

    public override void OnStart(FiniteStateAutomaton fsa)
    {
        base.OnStart(fsa);
		var unit = (BaseCharacter)fsa.Owner;
        unit.animationController.playAnim(AnimationType.WALK);
    }

	public override StateResult Run(FiniteStateAutomaton fsa)
	{
		var unit = (BaseCharacter)fsa.Owner;

        // On replay skip the unit jumps to the target tile at once.
        if(GameController.Instance.SkipReplay)
        {
            unit.MoveToTile(tile);
            return new StateResult(StateResult.Code.RunNewState, unit.stateIdle);
        }

		//prepare to move
		if (needRecalcPath)
		{
			CalcualteMovePoints(unit.GetTile());
		}

		//move step by step
		if (movePath.size > 0)
		{
			bool finish = CheckFinish();

			if(finish)
			{
				unit.MoveToTile(tile);
				return new StateResult (StateResult.Code.RunNewState, unit.stateIdle);
			}

			float now = Time.time;

			finish = CheckFinish();

			if(finish)
			{
				unit.MoveToTile(this.tile);
				return new StateResult (StateResult.Code.RunNewState, unit.stateIdle);
			}

			// coeff runs from 1 at startT to 0 at endT, and CurvePos is fed this value directly.
			coeff = Mathf.Clamp01( (endT - now) / (endT - startT) );

			Vector3 loc = CurvePos(coeff);

			unit.transform.LookAt(loc);

			unit.transform.position = loc;

			return StateResult.KeepCurrentStateResult;
		}
        return new StateResult(StateResult.Code.RunNewState, unit.stateIdle);
    }

	/// <summary>
	/// Each piece of the spline uses four consecutive points, so movePath needs at least 4 entries.
	/// With 6 points, n = 3, and f = 0.5 gives piece 1 at u = 0.5.
	/// </summary>
	Vector3 CurvePos(float f)
	{
		// вычисляем кусочки. их всего n-3 
		int n = movePath.size - 3;
		// Clamping to n - 1 keeps f = 1 inside the last piece rather than indexing past the end.
		int i = Mathf.Min(Mathf.FloorToInt(f * n), n - 1); // номер текущего кусочка
		float u = f * (float)n - (float)i; // текущая координата внутри кусочка, которую мы непосредственно передадим в формулу
		Vector3 a = movePath[i]; // берём четыре точки, по которым строим текущий кусочек и задствуем формулу
		Vector3 b = movePath[i + 1];
		Vector3 c = movePath[i + 2];
		Vector3 d = movePath[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b); // вот и всё :-D		
	}

	bool CheckFinish()
	{
		return coeff <= 0;
	}

	void CalcualteMovePoints(Tile fromTile)
	{
		
		movePath.Clear();
		coeff = 1;
		Path<Tile> path = null;
		if(!isStarLike)
		{
			path = PathFinder.FindPath2( fromTile, this.tile);
		}
		else
		{
			path = new Path<Tile>(fromTile);
			path = path.AddStep(this.tile, 1d);
		}
		if (path != null)
		{
            var steps = path.ToList();
			startT = Time.time;

			// Straight moves take tile distance divided by speed; path moves take one tile per
			// 1/speed seconds, so 5 tiles at speed 2 take 2 seconds.
			if (isStarLike)
				endT = startT + (fromTile.GetDirection(this.tile).magnitude / GridManager.Instance.Grid.TileSize / speed);
			else 
                endT = startT + (steps.Count-1) / speed;


			//move path for transform
			if (steps.Count >= 2)
			{
				movePath.Add(Vector3.zero); // см. формулы
				for (int i = 0; i < steps.Count ; i++)
				{
					movePath.Add(steps[i].GetPosition());
                }

				movePath.Add(Vector3.zero); // см. формулы

                // сам выбираем последнюю и первую точку
                // ставим, чтобы начальная точка для движения была там же где конечная, тогда съезжание будет плавное.
                //путешествие по CatmullRomSpline так работает, что линия не будет 
                //ровно через стартовую и последнюю точки проходить, а ближе к центру будет.
                movePath[0] = movePath[1] + (movePath[1] - movePath[2]);
                // Mirroring the neighbor gives the end point, so the curve stops exactly on the
                // last tile.
                movePath[movePath.size - 1] = movePath[movePath.size - 2] + (movePath[movePath.size - 2] - movePath[movePath.size - 3]);

                // For a closed loop the extra points wrap to the opposite neighbors so the join is
                // smooth.
                if (movePath[1] == movePath[movePath.size - 2])
                {
                    movePath[0] = movePath[movePath.size - 3];
                    movePath[movePath.size - 1] = movePath[2];
                }
			}
		}
		needRecalcPath = false;
	}

	public override void RunEnterCallback(FiniteStateAutomaton fsa)
	{
		base.RunEnterCallback(fsa);
        _tile = null;

		movePath.ClearAndFree();
	}

	public override void RunExitCallback(FiniteStateAutomaton fsa)
	{
		base.RunExitCallback(fsa);
		if (callback != null)
		{
			callback();
		}
	}

	public Vector3 GetEnd()
	{
		if (needRecalcPath)
		{
			//just to recalculate move points
			CalcualteMovePoints(this.fromTile);
			// The flag is set back so Run still rebuilds the path with the unit's real tile and
			// fresh times.
			needRecalcPath = true;
		}
		
		// This is the last real path point, just before the added end point.
		return movePath[movePath.size-2];
	}

    /// <summary>
    /// Skipped, the unit is placed on the target tile and returned to idle.
    /// </summary>
    public override void Enter(FiniteStateAutomaton fsa)
    {
        var unit = (BaseCharacter)fsa.Owner;
        unit.MoveToTile(tile);
        fsa.SetState(unit.stateIdle);
    }
}
