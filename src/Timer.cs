/*
 * Accumulating timer: Update adds elapsed time and reports whether the duration has been reached.
 * Ratio gives progress capped at 1, and InvRatio gives its complement.
 */
using UnityEngine;

public class Timer
{
	private float duration;
	private float invDur;
	private float curTime;
	
	public Timer(float duration)
	{
		SetDuration(duration);
	}
	
	public bool Update(float deltaTime)
	{
		// Time has passed threshold [true]
		if( (curTime += deltaTime) >= duration )
		{
			return true;
		}
		
		// Time not yet passed threshold [false]
		return false;
	}
	
	public float Ratio()
	{
		return Mathf.Min(1f, curTime * invDur);
	}
	
	public float InvRatio()
	{
		return 1f - Mathf.Min(1f, curTime * invDur);
	}
    
    public float Time()
    {
        return curTime;
    }
    
	public void Reset()
	{
		curTime = 0;
	}

	public void SetDuration(float duration)
	{
		this.duration = duration;
		// Caches the reciprocal so Ratio can multiply. Elapsed time is kept, so progress is
		// re-measured against the new duration.
		invDur = 1f / duration;
	}
	
	public bool IsDone()
	{
		return curTime >= duration;
	}
}
