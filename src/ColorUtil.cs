/*
 * Blends two colors channel by channel, alpha included.
 */
using UnityEngine;

public static class ColorUtil
{
	public static Color InterpColor(Color c1, Color c2, float ratio)
	{
		return InterpColor(c1,c2,new Color(),ratio);
    }
    
	public static Color InterpColor(Color c1, Color c2, Color result, float ratio)
	{
		// Ratio 0 returns c1 and ratio 1 returns c2; black to white at 0.5 gives grey 0.5. Ratio
		// is not clamped, so values outside 0..1 extrapolate.
		float invRatio = 1 - ratio;
        result.r = c1.r * invRatio + c2.r * ratio;
        result.g = c1.g * invRatio + c2.g * ratio;
        result.b = c1.b * invRatio + c2.b * ratio;
        result.a = c1.a * invRatio + c2.a * ratio;
		return result;
    }
}
