/*
 * A powered beam between StartPoint and EndPoint that kills the player on contact while it is on.
 * BuildEntity aims and stretches Origin along the segment, and OnPowerEvent scales the beam's
 * width and the end particles with the power ratio. The trigger handler kills the player on enter,
 * or while staying inside once the beam has just reached full power.
 */
using UnityEngine;

public class DeathRay : PoweredEntity
{
	private Transform origin;
	private float distance;
	private PlinkController plink;
	private ParticleSystem[] particles;
	private ParticleSystem damageParticles;

	private Vector3 tempVec3 = new Vector3();
	private Timer audioTimer = new Timer(1f);

	public AudioClip clip;
	private bool justTurnedOn = false;

	void Start() 
	{
		BuildEntity();
		AddCollisionEvent(GetComponentInChildren<BoxCollider2D>().gameObject);
		
		plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
		damageParticles = transform.FindChild("DamageParticles").particleSystem;

		SetPowerDelay(0.25f);

		base.Start();
	}

	public override void BuildEntity() 
	{
		origin = transform.FindChild("Origin");

		var sP = transform.FindChild("StartPoint");
		var eP = transform.FindChild("EndPoint");

		var vec = eP.position - sP.position;
		distance = vec.magnitude;
		vec.Normalize();
		
		origin.up = vec;
		origin.position = sP.position;

		// The y scale is set to the measured start-to-end distance, and OnPowerEvent keeps this y
		// value when it changes x.
		origin.localScale = new Vector3(1.0f, distance, 0);

		// Particles
		particles = new ParticleSystem[2];
		particles[0] = sP.GetComponentInChildren<ParticleSystem>();
		particles[1] = eP.GetComponentInChildren<ParticleSystem>();
		foreach(var particle in particles)
			particle.startSpeed = distance / 5f;

		sP.up = vec;
		eP.up = -vec;
	}

	protected override void OnPowerEvent(float ratio)
	{
		// Particle Ratio
		foreach(var particle in particles)
			particle.emissionRate = (int)(ratio * 5f);

		// Length Ratio
		tempVec3.Set(ratio, distance, 0);
		origin.localScale = tempVec3;

		// Just Turned On
		if(ratio == 1f) justTurnedOn = true;
	}

	public override void OnTriggerEvent(Type type, Collider2D mCollider, Collider2D collider)
	{
		// Test to See if Turned On
		if(!IsOn() || collider.gameObject != plink.gameObject) return;

		if(type == Type.OnEnter || (type == Type.OnStay && justTurnedOn)) 
		{
			plink.Kill();

			damageParticles.transform.position = plink.transform.position;
			damageParticles.Emit(15);
		}

		// The flag is cleared after any player trigger event while the beam is on, so the extra
		// OnStay kill happens only once per switch-on.
		justTurnedOn = false;
	}

	private void LateUpdate()
	{
		// Stop Audio when Timer Finished
		if(audioTimer.Update(Time.deltaTime))
		{
			StopAudio(clip);
		}
	}
}
