using UnityEngine;

/// <summary>
/// Geometry helpers for screen-space overlays.
/// </summary>
public class Geometric
{
    /// <summary>
    /// Returned when there is no intersection point.
    /// </summary>
    public static readonly Vector2 VECTOR2_NULL = new Vector2(float.MinValue, float.MinValue);

    /// <summary>
    /// Where the segment from center to point leaves the rectangle [rectOrigin, rectOrigin +
    /// (width, height)]. VECTOR2_NULL when point lies inside the rectangle (border included) or the
    /// segment misses it. Example: center (50, 50), point (250, 50), rectangle (0, 0) 100x100 gives
    /// (100, 50).
    /// </summary>
    public static Vector2 intersectionRectangle(Vector2 center, Vector2 point, Vector2 rectOrigin, float width, float height)
    {
        float minX = rectOrigin.x;
        float minY = rectOrigin.y;
        float maxX = rectOrigin.x + width;
        float maxY = rectOrigin.y + height;

        if (point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY)
        {
            return VECTOR2_NULL;
        }

        // Clips the segment center + t * (point - center), t in [0, 1], against the four sides
        // (Liang-Barsky); tExit is where it leaves the rectangle.
        float dx = point.x - center.x;
        float dy = point.y - center.y;
        float tEnter = 0f;
        float tExit = 1f;
        if (!clip(-dx, center.x - minX, ref tEnter, ref tExit)
            || !clip(dx, maxX - center.x, ref tEnter, ref tExit)
            || !clip(-dy, center.y - minY, ref tEnter, ref tExit)
            || !clip(dy, maxY - center.y, ref tEnter, ref tExit))
        {
            return VECTOR2_NULL;
        }

        return new Vector2(center.x + tExit * dx, center.y + tExit * dy);
    }

    /// <summary>
    /// One Liang-Barsky step for the side p * t &lt;= q; false when the segment lies outside it.
    /// </summary>
    private static bool clip(float p, float q, ref float tEnter, ref float tExit)
    {
        if (p == 0f)
        {
            return q >= 0f;
        }
        float t = q / p;
        if (p < 0f)
        {
            if (t > tExit)
            {
                return false;
            }
            if (t > tEnter)
            {
                tEnter = t;
            }
        }
        else
        {
            if (t < tEnter)
            {
                return false;
            }
            if (t < tExit)
            {
                tExit = t;
            }
        }
        return true;
    }
}
