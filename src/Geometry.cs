/*
 * Evaluates a quadratic Bezier curve: t=0 returns p0, t=1 returns p2.
 */
using UnityEngine;

public static class Geometry
{
	public static Vector3 QuadraticBezierCurve(ref Vector3 p0, ref Vector3 p1, ref Vector3 p2, float t)
    {
        float q = (1 - t);
        return q*q*p0 + 2*t*q*p1 + t*t*p2;
    }
}
