/*
 * A powered force field that pushes every body staying in its trigger along the object's up
 * direction by curForce, which scales with power. The player gains a Move link on enter and loses
 * it on other non-stay events. A looping sound plays while anything stays inside, and LateUpdate
 * fades it out once the audio timer runs out without contact.
 */
using UnityEngine;

public class FieldForce : PoweredEntity
{
	public float force = 10f;
	private float curForce;

	private Transform origin;
	private ParticleSystem particles;
	
	private Vector3 tempVec3 = new Vector3();
	private float distance;
	private Timer audioTimer = new Timer(1f);

	public AudioClip clip;

	private BaseEntity.LinkRef moveLink;
	private PlinkController plink;

	void Start () 
	{
		origin = transform.FindChild("Origin");
		distance = origin.localScale.y;

		AddCollisionEvent( GetComponentInChildren<BoxCollider2D>().gameObject );

		particles = origin.transform.FindChild("Particles").particleSystem;
		particles.startSpeed = 0.1f + force / 15f;
		curForce = force;

		moveLink = new BaseEntity.LinkRef( BaseEntity.Link.Move , this );
		plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();

		base.Start();

		SetPowerDelay(4f);
	}

	protected override void OnPowerEvent( float ratio ) 
	{
		// The field's length runs from 5% of full distance at ratio 0 up to 100% at ratio 1.
		tempVec3.Set( 1f , distance * ( 0.05f + ratio * 0.95f ) , 1f );
		origin.localScale = tempVec3;
		particles.startLifetime = 2f + ratio * 3f;
		particles.startSize = 0.5f + ratio * 0.5f;
		particles.startSpeed = 0.1f + ratio * force * 0.08f;
		
		curForce = force * ratio;
	}

	public override void OnTriggerEvent( Type type, Collider2D mCollider, Collider2D collider ) 
	{
		if(type == Type.OnStay) 
		{
			// Force goes to any collider staying inside, not only the player, and needs its
			// Rigidbody2D.
			collider.gameObject.rigidbody2D.AddForce( transform.up * curForce );
			PlayAudio(clip, true, 0.08f, 0.7f);
			// Each stay restarts the timer, so StopAudio fires only after the timer runs out
			// without contact.
			audioTimer.Reset();
		}
		else if( collider.gameObject == plink.gameObject )
		{
			if( type == Type.OnEnter )
			{
				plink.AddLink( moveLink );
			}
			else
			{
				plink.RemoveLink( moveLink );
			}
		}
	}

	private void LateUpdate()
	{
		if(audioTimer.Update(Time.deltaTime))
			StopAudio(clip);
	}
}
