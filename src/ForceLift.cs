/*
 * A lift that catches the player and carries it from StartPoint to EndPoint. Its states cycle Idle
 * → Active (climb) → Reset (shrink) → Start (grow) → Idle. A successful Hold link on enter sets
 * plinkLocked, and each stay while locked pulls the player toward the lift's centre. Power scales
 * the beam and lift and turns the collider off at zero. ReleaseLink, called back when the player
 * removes the hold link, clears plinkLocked and stops the sound.
 */
using UnityEngine;

public class ForceLift : PoweredEntity
{
	public enum State
	{
		Start,
		Idle,
		Active,
		Reset,
	}
	
	public State state = State.Idle;
	public float speed = 1.0f;

	Transform origin, lift;
	Vector3 start, end;
	Vector3 delta;
	float distance, speedRatio;
	
	BaseEntity.LinkRef holdLink;
	bool plinkLocked;

	float powerRatio = 1;

	PlinkController plink;
	Timer timer;
	Vector3 tempVec3 = new Vector3();
	
	public AudioClip audio;

	void Start() 
	{
		BuildEntity();

		holdLink = new BaseEntity.LinkRef( BaseEntity.Link.Hold , this );
		timer = new Timer( 2f );

		plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
		AddCollisionEvent(lift.gameObject);

		base.Start();
	}

	public override void BuildEntity() 
	{
		origin = transform.FindChild("Origin");
		lift = transform.FindChild("Lift");

		var sP = transform.FindChild("StartPoint");
		var eP = transform.FindChild("EndPoint");

		var vec = eP.position - sP.position;
		distance = vec.magnitude;
		vec.Normalize();

		// The lift's path is inset 1.25 units from each end point.
		start = sP.position + vec * 1.25f;
		end = eP.position - vec * 1.25f;

		// The per-step move is computed once here, so later changes to speed have no effect. For
		// example, a speed of 1 with a 0.02 step gives 0.02 units per step at full speedRatio.
		delta = vec * speed * Time.fixedDeltaTime;
		
		origin.up = vec;
		origin.position = sP.position;

		origin.localScale = new Vector3(1.0f, distance, 0);
		
		sP.eulerAngles = origin.eulerAngles;
		eP.eulerAngles = origin.eulerAngles;
		
		lift.position = start;
		lift.up = vec;
	}

	public override void OnTriggerEvent( Type type, Collider2D mCollider, Collider2D collider ) 
	{
		if( collider.gameObject != plink.gameObject ) return;

		if(type == Type.OnEnter) 
		{
			// AddLink returns false if the player already holds this link or CanLink refuses it,
			// and then nothing changes.
			if( plink.AddLink( holdLink ))
			{
				PlayAudio(audio, lift.gameObject, true, 0.1f, 1f);
				plinkLocked = true;
				if(state == State.Idle)
					state = State.Active;
			}
		}
		else if(type == Type.OnStay)
		{
			if(plinkLocked)
			{
				// The pull is 25 times the offset to the lift centre. For example, 0.2 units away
				// gives a vector of length 5 toward the lift.
				var v = ((lift.transform.position - plink.transform.position) * 25.0f);
				plink.SetVelocity(v, 0.9f);

				if(state == State.Idle)
					state = State.Active;
			}
		}
		else if(type == Type.OnExit)
		{
			StopAudio(audio);
			plink.RemoveLink( holdLink );
		}
	}

	protected override void OnPowerEvent( float ratio )
	{
		// Update Ratio
		powerRatio = ratio;

		// Height 
		tempVec3.Set(ratio, distance, 0);
		origin.localScale = tempVec3;

		// Lift Ratio
		if(state == State.Start) lift.localScale = powerRatio * timer.Ratio() * Vector3.one * 1.75f;
		else if(state == State.Reset) lift.localScale = powerRatio * timer.InvRatio() * Vector3.one * 1.75f;
		else lift.localScale = powerRatio * Vector3.one * 1.75f;

		lift.localScale = ratio * Vector3.one * 1.75f;

		// Turn off Force
		if(ratio == 0f)
		{
			lift.collider2D.enabled = false;
			// At zero power the player is let go as well as the collider being turned off.
			plink.RemoveLink( holdLink );
		}
		else lift.collider2D.enabled = true;
	}

	void FixedUpdate()
	{
		base.FixedUpdate();
		// While off, the whole state machine pauses where it is.
		if(!IsOn()) return;

		switch(state)
		{
			case State.Start: Starting( Time.deltaTime ); break;
			case State.Idle: break;
			case State.Active: Ascend(); break;
			case State.Reset: Reseting( Time.deltaTime ); break;
		}
	}
	
	private void Ascend()
	{
		// speedRatio eases toward 1: 0, then 0.05, then 0.0975, and so on.
		speedRatio = speedRatio * 0.95f + 0.05f;

		lift.transform.position += delta * speedRatio;
		// The lift snaps to the end once it is within one step, so it does not overshoot.
		if ((lift.transform.position - end).magnitude < delta.magnitude)
		{
			lift.transform.position = end;
			BeginReset();
		}
	}
	
	private void BeginReset()
	{
		if(state == State.Reset) return;
		speedRatio = 0;
		timer.Reset();
		state = State.Reset;
	}

	private void Reseting( float dT )
	{
		// The lift shrinks while the reset timer runs. Reset then moves it back to start, and
		// Starting grows it again.
		lift.localScale = powerRatio * timer.InvRatio() * Vector3.one * 1.75f;
		if(timer.Update( dT ))
		{
			Reset();
		}
	}
	
	private void Reset()
	{
		// Removing the hold link calls back into ReleaseLink here, which stops the sound and
		// clears plinkLocked.
		plink.RemoveLink( holdLink );
		lift.transform.position = start;
		BeginStart();
	}
	
	private void BeginStart()
	{
		if(state == State.Start) return;
		timer.Reset();
		state = State.Start;
	}
	
	private void Starting( float dT )
	{
		lift.localScale = powerRatio * timer.Ratio() * Vector3.one * 1.75f;
		if(timer.Update( dT ))
		{
			state = State.Idle;
		}
	}

	public override void ReleaseLink( BaseEntity bE )
	{
		// Only a release by the player matters here.
		if( bE == plink )
		{
			StopAudio(audio);
			plinkLocked = false;
		}
	}
}
