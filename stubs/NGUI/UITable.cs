// Stand-in for NGUI's UITable: places its (active) children in rows and columns sized by the children's widget bounds,
// sorted by name when asked; Reposition runs on Start and on the frame after repositionNow is set, then raises onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition ();

	/// <summary>Children per row; 0 puts all in one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	/// <summary>Whether inactive children are left out.</summary>
	public bool hideInactive = true;
	/// <summary>Whether children are placed in the order of their names rather than their order under the table.</summary>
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

	/// <summary>The children placed, in order.</summary>
	List<Transform> children
	{
		get
		{
			Transform myTrans = transform;
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform t = myTrans.GetChild(i);
				if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
			}
			if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
	}

	/// <summary>Places each child's bounds at the top-left of its cell; a column is as wide as its widest child and a
	/// row as tall as its tallest. Then raises onReposition.</summary>
	public void Reposition ()
	{
		List<Transform> list = children;
		int count = list.Count;
		int cols = columns > 0 ? columns : Mathf.Max(count, 1);
		int rows = (count + cols - 1) / cols;

		Bounds[] bounds = new Bounds[count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}

		float yOffset = 0f;
		for (int row = 0; row < rows; ++row)
		{
			float xOffset = 0f;
			for (int col = 0; col < cols; ++col)
			{
				int i = row * cols + col;
				if (i >= count) break;
				Transform t = list[i];
				Bounds b = bounds[i];
				Vector3 pos = t.localPosition;
				pos.x = xOffset + padding.x - b.min.x;
				pos.y = -(yOffset + padding.y) - b.max.y;
				t.localPosition = pos;
				xOffset += colWidth[col] + padding.x * 2f;
			}
			yOffset += rowHeight[row] + padding.y * 2f;
		}

		if (onReposition != null) onReposition();
	}
}
