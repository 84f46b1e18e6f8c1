// Stand-in for NGUI's UIGrid: places its (active) children in cells of a fixed size, row by row or column by column,
// sorted by name when asked; Reposition runs on Start and on the frame after repositionNow is set, then raises onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition ();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells per row (per column when vertical); 0 puts all in one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Whether inactive children are left out.</summary>
	public bool hideInactive = true;
	/// <summary>Whether children are placed in the order of their names rather than their order under the grid.</summary>
	public bool sorted = false;
	/// <summary>Set to reposition on the next frame.</summary>
	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start () { Reposition(); }

	void Update ()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Places the children in their cells, then raises onReposition.</summary>
	public void Reposition ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (onReposition != null) onReposition();
	}
}
