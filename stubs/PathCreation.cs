// A small working replacement for the path library that src/ names (PathCreation): a polyline
// path through world points. Written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class PathCreator : MonoBehaviour
    {
        VertexPath vertexPath;

        /// <summary>Raised when the path is replaced.</summary>
        public event Action pathUpdated;

        public VertexPath path
        {
            get => vertexPath;
            set
            {
                vertexPath = value;
                pathUpdated?.Invoke();
            }
        }
    }

    public class VertexPath
    {
        readonly Vector3[] points;
        readonly float[] distances;

        /// <summary>
        /// The path is the straight polyline through the given points, with cumulative distances,
        /// whereas the library builds its vertex path from a Bezier path.
        /// </summary>
        public VertexPath(IEnumerable<Vector3> worldPoints)
        {
            points = worldPoints.ToArray();
            distances = new float[points.Length];
            for (int i = 1; i < points.Length; i++) distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
        }

        public float length => distances[distances.Length - 1];

        public Vector3 GetPointAtDistance(float distance, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            if (length <= 0f) return points[0];
            if (endOfPathInstruction == EndOfPathInstruction.Loop) distance = ((distance % length) + length) % length;
            else if (endOfPathInstruction == EndOfPathInstruction.Reverse)
            {
                distance = ((distance % (2 * length)) + 2 * length) % (2 * length);
                if (distance > length) distance = 2 * length - distance;
            }
            else distance = Mathf.Clamp(distance, 0f, length);
            for (int i = 1; i < points.Length; i++)
                if (distance <= distances[i])
                {
                    float segment = distances[i] - distances[i - 1];
                    return segment <= 0f ? points[i] : Vector3.LerpUnclamped(points[i - 1], points[i], (distance - distances[i - 1]) / segment);
                }
            return points[points.Length - 1];
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            float best = float.PositiveInfinity, result = 0f;
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 segment = points[i] - points[i - 1];
                float lengthSquared = Vector3.Dot(segment, segment);
                float t = lengthSquared <= 0f ? 0f : Mathf.Clamp01(Vector3.Dot(worldPoint - points[i - 1], segment) / lengthSquared);
                float gap = Vector3.Distance(worldPoint, points[i - 1] + segment * t);
                if (gap < best) { best = gap; result = distances[i - 1] + (float)Math.Sqrt(lengthSquared) * t; }
            }
            return result;
        }
    }
}
