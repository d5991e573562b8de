/*
 * Holds the shore line where the waves break, as world points joined in order, and finds the
 * point on it nearest a position.
 */
using UnityEngine;

public sealed class ShoreBreakingWave : MonoBehaviour
{
    public Vector3[] shoreLine = new Vector3[0];

    /// <summary>The nearest point on the line's segments; with no line the position itself.</summary>
    public Vector3 ClosestShorePoint(Vector3 position)
    {
        if (shoreLine.Length == 0) return position;
        Vector3 best = shoreLine[0];
        for (int index = 1; index < shoreLine.Length; ++index)
        {
            Vector3 start = shoreLine[index - 1], segment = shoreLine[index] - start;
            float along = segment.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - start, segment) / segment.sqrMagnitude) : 0f;
            Vector3 point = start + segment * along;
            if ((point - position).sqrMagnitude < (best - position).sqrMagnitude) best = point;
        }
        return best;
    }
}
