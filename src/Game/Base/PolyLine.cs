// The game's own path type: a line through points, walked by arc length.
using System;
using UnityEngine;

[Serializable]
public class PolyLine
{
    /// <summary>
    /// _waypoints are the source transforms; _points holds their world positions, and it is the
    /// only thing the path math reads.
    /// </summary>
    public Transform[] _waypoints;
    public Vector3[] _points = new Vector3[0];

    public PolyLine()
    {
    }

    public PolyLine(Transform[] pTransforms)
    {
        _waypoints = pTransforms;
        SetPoints();
    }

    public void SetPoints()
    {
        // Without waypoints, _points is kept as it is, for example points set directly. Positions
        // are a snapshot, so SetPoints must run again after the transforms move.
        if (_waypoints == null || _waypoints.Length == 0)
        {
            return;
        }

        _points = new Vector3[_waypoints.Length];
        for (int i = 0; i < _waypoints.Length; i++)
        {
            _points[i] = _waypoints[i].position;
        }
    }

    /// <summary>
    /// Maps a percent to distance along the whole line. For points (0,0), (3,0), (3,4) the length
    /// is 7; 0.5 gives 3.5, which passes the first leg of 3 and lands 0.5 up the second leg at
    /// (3,0.5).
    /// </summary>
    public Vector3 GetPointOnPathPercent(float pPercent)
    {
        if (_points == null || _points.Length == 0)
        {
            return Vector3.zero;
        }

        float tLength = 0;
        for (int i = 1; i < _points.Length; i++)
        {
            tLength += GetDistance(_points[i - 1], _points[i]);
        }

        // A zero-length line or a percent of 0 or less gives the first point; a percent above 1 is
        // clamped.
        if (tLength <= 0 || pPercent <= 0)
        {
            return _points[0];
        }

        float tDistance = tLength * Math.Min(pPercent, 1f);
        for (int i = 1; i < _points.Length; i++)
        {
            float tLeg = GetDistance(_points[i - 1], _points[i]);
            // Zero-length legs are skipped, which avoids dividing by zero.
            if (tLeg > 0 && tDistance <= tLeg)
            {
                return _points[i - 1] + (_points[i] - _points[i - 1]) * (tDistance / tLeg);
            }
            tDistance -= tLeg;
        }

        // Reached only when float rounding leaves distance past the last leg.
        return _points[_points.Length - 1];
    }

    public void DrawHelperLine()
    {
        // Editor gizmo drawing of the path: nothing to draw here.
    }

    static float GetDistance(Vector3 pFrom, Vector3 pTo)
    {
        Vector3 tDelta = pTo - pFrom;
        return (float)Math.Sqrt(tDelta.x * tDelta.x + tDelta.y * tDelta.y + tDelta.z * tDelta.z);
    }
}
