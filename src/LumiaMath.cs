using UnityEngine;

/// <summary>
/// Small geometry and GUI helpers shared by the scripts.
/// </summary>
public static class LumiaMath
{
    /// <summary>
    /// Overlaps shallower than this do not count, so edges that only touch (up to float error in
    /// the rotation) are not a collision.
    /// </summary>
    private const float collisionTolerance = 0.0001f;

    public static float DistanceSquared(Vector2 a, Vector2 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return dx * dx + dy * dy;
    }

    public static float DistanceSquared(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        float dz = a.z - b.z;
        return dx * dx + dy * dy + dz * dz;
    }

    /// <summary>
    /// Each rect is centred on its x and y and turned by its angle (radians) about that centre, so
    /// its width runs along (cos angle, sin angle). Separating axis test over the four edge
    /// directions.
    /// </summary>
    public static bool IsTransformedRectangleCollision(Rect rect1, float angle1, Rect rect2, float angle2)
    {
        Vector2 widthAxis1 = new Vector2(Mathf.Cos(angle1), Mathf.Sin(angle1));
        Vector2 heightAxis1 = new Vector2(-widthAxis1.y, widthAxis1.x);
        Vector2 widthAxis2 = new Vector2(Mathf.Cos(angle2), Mathf.Sin(angle2));
        Vector2 heightAxis2 = new Vector2(-widthAxis2.y, widthAxis2.x);
        Vector2 centreOffset = new Vector2(rect2.x - rect1.x, rect2.y - rect1.y);

        Vector2[] axes = { widthAxis1, heightAxis1, widthAxis2, heightAxis2 };
        foreach (Vector2 axis in axes)
        {
            float radius1 = ProjectedHalfLength(rect1, widthAxis1, heightAxis1, axis);
            float radius2 = ProjectedHalfLength(rect2, widthAxis2, heightAxis2, axis);
            if (Mathf.Abs(Dot(centreOffset, axis)) >= radius1 + radius2 - collisionTolerance)
                return false;
        }
        return true;
    }

    private static float ProjectedHalfLength(Rect rect, Vector2 widthAxis, Vector2 heightAxis, Vector2 axis)
    {
        return rect.width / 2f * Mathf.Abs(Dot(widthAxis, axis)) + rect.height / 2f * Mathf.Abs(Dot(heightAxis, axis));
    }

    private static float Dot(Vector2 a, Vector2 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    public static int BoolToInt(bool value)
    {
        return value ? 1 : 0;
    }

    /// <summary>
    /// GUI coordinates: origin at the top left of the screen.
    /// </summary>
    public static bool IsMouseOnRectangle(Rect rectangle)
    {
        return rectangle.Contains(LumiaCore.MousePosition);
    }

    public static bool IsMouseOnGUIElement(Rect rectangle)
    {
        return IsMouseOnRectangle(rectangle);
    }

    /// <summary>
    /// True when the target lies within the attacker's StatHolder.Range plus margin (inclusive).
    /// </summary>
    public static bool IsTargetInRange(GameObject attacker, GameObject target, float margin)
    {
        float reach = attacker.GetComponent<StatHolder>().Range + margin;
        return DistanceSquared(attacker.transform.position, target.transform.position) <= reach * reach;
    }
}
