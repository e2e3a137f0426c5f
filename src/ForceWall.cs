/*
 * A powered one-sided wall between StartPoint and EndPoint that bounces the player back along its
 * normal, which is Origin's up. BuildEntity centres Origin on the segment and lines it up with it.
 * FixedUpdate records how far the wall moved each physics step, so the trigger handler can use the
 * player's velocity relative to a moving wall. On enter, a player moving against the normal is
 * reflected with damping and an impact sound. While the player stays, a push along the normal
 * grows by 10% per step.
 */
using UnityEngine;

public class ForceWall : PoweredEntity
{
	private Transform origin;
	private Transform arrow;
	private Vector3 normal;
	private float distance;
	private PlinkController plink;
	private ParticleSystem[] particles;
	private ParticleSystem dirParticles;
	
	private Vector3 tempVec3 = new Vector3();
	public AudioClip clip;

	void Start() 
	{
		BuildEntity();
		AddCollisionEvent(origin.gameObject.GetComponentInChildren<BoxCollider2D>().gameObject);

		plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
		arrow.renderer.enabled = false;
		
		SetPowerDelay(0.5f);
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
		
		// Origin is placed at the segment's midpoint.
		origin.transform.position = sP.position + vec * distance * 0.5f;
		origin.transform.right = vec;

		// Only a segment pointing exactly along −x gets a 180° turn about the x axis.
		if(vec.x == -1f)
			origin.transform.Rotate(180.0f, 0f, 0f);

		origin.transform.localScale = new Vector3(distance, 1, 1);

		sP.eulerAngles = origin.eulerAngles;
		eP.eulerAngles = origin.eulerAngles;
		normal = origin.up;

		// Particles
		particles = new ParticleSystem[2];
		particles[0] = sP.GetComponentInChildren<ParticleSystem>();
		particles[1] = eP.GetComponentInChildren<ParticleSystem>();
		foreach(var particle in particles)
			particle.startSpeed = distance / 3f;

		// Direction Particles
		dirParticles = origin.FindChild("Particles").particleSystem;

		arrow = transform.FindChild("Arrow");
		arrow.position = origin.position + normal * 0.5f;
		arrow.up = normal;
	}

	protected override void OnPowerEvent(float ratio)
	{
		// Height Ratio
		tempVec3.Set(distance, ratio, ratio);
		origin.localScale = tempVec3;

		// Off Ratio
		foreach(var particle in particles)
			particle.emissionRate = (int)(ratio * 10f);

		dirParticles.emissionRate = (int)(ratio * 20f);
	}
	
	public override void OnTriggerEvent(Type type, Collider2D mCollider, Collider2D collider)
	{
		if(!IsOn() || collider.gameObject != plink.gameObject) return;

		normal = origin.up;
		
		if(type == Type.OnEnter) 
		{
			// This turns the step displacement into a velocity. For example, 0.1 units in a 0.02
			// step gives 5 units per second.
			dispDiff /= Time.fixedDeltaTime;
			var relVelocity = plink.rigidbody2D.velocity - dispDiff;

			// An angle above 90° means the player is moving into the wall against its normal.
			if(Vector2.Angle(relVelocity, normal) > 90f)
			{
				// velRatio falls from 0.4 at rest to 0 at speeds of 15 or more. For example, a
				// speed of 7.5 gives 0.2.
				float velRatio = 0.4f - Mathf.Min(relVelocity.magnitude / 15f, 1f) * 0.4f;
				plink.SetVelocity(Vector2Util.Reflect(relVelocity, normal), velRatio);
				// Harder hits are louder and higher: a speed of 7.5 gives a volume of 0.25 and a
				// pitch of 0.8.
				PlayNewAudio(clip, (1f - (velRatio / 0.4f)) * 0.5f, 1f - velRatio);
			}
		}
		else if(type == Type.OnStay) 
		{
			dispDiff /= Time.fixedDeltaTime;
			var relVelocity = plink.rigidbody2D.velocity - dispDiff;

			if(Vector2.Angle(relVelocity, normal) > 90f)
				plink.AddVelocity(normal * (forceScaleStay *= 1.1f));
		}
		else forceScaleStay = 1f;
	}

	Vector2 lastPos2D = new Vector2();
		Vector2 dispDiff = new Vector2();
	float forceScaleStay = 1f;

	public void FixedUpdate()
	{
		base.FixedUpdate();

		// This is the wall's displacement since the previous physics step.
		dispDiff.Set(transform.position.x - lastPos2D.x, transform.position.y - lastPos2D.y);
		lastPos2D.Set(transform.position.x, transform.position.y);
	}
}
