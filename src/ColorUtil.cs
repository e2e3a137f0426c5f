using UnityEngine;

public static class ColorUtil
{
	public static Color InterpColor(Color c1, Color c2, float ratio)
	{
		return InterpColor(c1,c2,new Color(),ratio);
    }
    
	public static Color InterpColor(Color c1, Color c2, Color result, float ratio)
	{
		float halfRatio = 1 - ratio;
        result.r = c1.r * halfRatio + c2.r * ratio;
        result.g = c1.g * halfRatio + c2.g * ratio;
        result.b = c1.b * halfRatio + c2.b * ratio;
        result.a = c1.a * halfRatio + c2.a * ratio;
		return result;
    }
}
