/*
 * Fades an AudioSource linearly from strVol to endVol over the timer's duration. It then applies
 * endVol, stops playback if that is zero, and destroys itself; it also destroys itself as soon as
 * the source stops playing.
 */
using UnityEngine;

public class AudioFader : MonoBehaviour {

    private AudioSource audioSrc;
	private Timer fadeTimer = new Timer(0.5f);
	private float strVol;
	private float endVol;
	
	public void Initialize (AudioSource src, float delay, float strVol, float endVol)
	{
		audioSrc = src;
		
		this.strVol = strVol;
		this.endVol = endVol;
		
		fadeTimer.SetDuration(delay);
		fadeTimer.Reset();
	}
	
	public void SetTimer(float delay)
	{
		fadeTimer.SetDuration(delay);
	}
	
	void FixedUpdate()
	{
		if(!audioSrc.isPlaying)
		{
			DestroyImmediate(this);
			return;
		}
		
		if(fadeTimer.Update(Time.deltaTime))
		{
			if(endVol == 0)
			{
				audioSrc.Stop();
			}
			
			audioSrc.volume = endVol;
			DestroyImmediate(this);
			return;
		}
		
		// At timer ratio 0.25, with strVol 1 and endVol 0, this gives a volume of 0.75.
		audioSrc.volume = fadeTimer.InvRatio() * strVol + fadeTimer.Ratio() * endVol;
	}
}
