/*
 * Helpers for 2D vectors: signed angle, rotation, reflection and two-decimal formatting.
 */
using UnityEngine;

public static class Vector2Util
{
    public static float GetAngle(Vector2 v1, Vector2 v2)
    {
        float cross = v1.x * v2.y - v1.y * v2.x;

        // Signed angle in radians from v1 to v2, positive counter-clockwise; (1,0) to (0,1) gives
        // π/2.
        return Mathf.Atan2(cross, Vector2.Dot(v1, v2));
    }
    
    public static Vector2 Rotate(Vector2 v, float r)
    {
        float x = v.x;
        v.x = v.x * Mathf.Cos(r) - v.y * Mathf.Sin(r);
        v.y = x * Mathf.Sin(r) + v.y * Mathf.Cos(r);
        return v;
    }
    
	public static Vector2 Reflect(Vector2 v, Vector2 norm)
	{
		// Gives a true mirror reflection only when norm has unit length.
		return v - 2f * norm * Vector2.Dot(norm, v);
	}
    
    public static string String(Vector2 vec)
    {
        return "[" + Mathf.Round(vec.x*100)*0.01f + ", " + Mathf.Round(vec.y*100)*0.01f + "]";
    }
}
