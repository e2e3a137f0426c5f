/*
 * A door of two halves, Origin1 and Origin2, whose y scale shows how far closed it is, plus a kill
 * zone between them. In Loop state the door swings on a sine wave while powered. In the other
 * states, power at zero closes it and full power opens it, and FixedUpdate eases the scale using a
 * Timer. A player who stays in the kill zone dies once Origin1's y scale passes 1.55.
 */
using UnityEngine;

public class DoorBehavior : PoweredEntity
{
	public float timeOffset;

	public enum State
	{
		Loop,
		Closed,
		Opening,
		Open,
		Closing,
	}
	public State state;

	private Transform origin1;
	private Transform origin2;

	public float duration = 3f;
	private float curTime;
	private Vector3 scale;

	PlinkController ballController;
	Timer timer;

	void Start() 
	{
		scale = new Vector3(1f, 1f, 2f);

		origin1 = transform.FindChild("Origin1");
		origin2 = transform.FindChild("Origin2");

		var killZone = transform.FindChild("KillZone");
		// The kill zone is 0.5 wide, which is scale.x of 1 minus 0.5.
		killZone.localScale = new Vector3(scale.x - 0.5f, 1f, 1f);

		AddCollisionEvent(killZone.gameObject);

		// General Variables
		ballController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
		timer = new Timer(duration);

		base.Start();
	}

	protected override void OnPowerEvent(float ratio)
	{
		if(state == State.Loop) return;

		if(ratio == 0f) Close();
		else if(ratio == 1f) Open();
	}

	// Y Position Dependent on Current State
	void FixedUpdate()
	{
		base.FixedUpdate();

		switch(state)
		{
			case State.Loop:
			{
				// A Loop door freezes in place when power is zero.
				if(power == 0) return;

				curTime += Time.deltaTime;
				// The target y is 1 + sin, so it ranges from 0 to 2. With a blend of 0.8, each
				// step moves 20% of the way toward it.
				SetClosedPercent(1f + Mathf.Sin(curTime / duration + timeOffset), 0.8f);

				break;
			}

			case State.Opening:
			{
				if(timer.Update(Time.deltaTime)) state = State.Open;
				// Opening keeps 90% of the old scale each step, so it eases in. Closing below uses
				// a blend of 0 and jumps straight to its target.
				SetClosedPercent(2f * timer.InvRatio(), 0.9f);
			} break;

			case State.Closing:
			{
				if(timer.Update(Time.deltaTime)) state = State.Closed;
				SetClosedPercent(2f * timer.Ratio(), 0f);
			} break;
		}
	}
	
	public void Open()
	{
		if(state == State.Open) return;

		// The timer resets only if it has finished, so reversing direction mid-motion keeps the
		// elapsed time.
		if(timer.IsDone()) timer.Reset();
		state = State.Opening;
	}
	
	public void Close()
	{
		if(state == State.Closed) return;

		if(timer.IsDone()) timer.Reset();
		state = State.Closing;
	}
	
	private void SetClosedPercent(float percent, float ratio)
	{
		scale.y = percent;

		// New scale = target × (1 − ratio) + old × ratio. For example, with a target of 2, an old
		// value of 1 and a ratio of 0.8, the result is 0.4 + 0.8 = 1.2.
		origin1.localScale = scale * (1f - ratio) + origin1.localScale * ratio;
		origin2.localScale = scale * (1f - ratio) + origin2.localScale * ratio;
	}

	public override void OnTriggerEvent(Type type, Collider2D mCollider, Collider2D collider)
	{
		if(type == Type.OnStay && collider.gameObject == ballController.gameObject)
		{
			// close enough
			if(origin1.localScale.y > 1.55f)
			{
				ballController.Kill();
			}
		}
	}

	public override Vector3 GetPowerOrigin()
	{
		return transform.FindChild("Origin1").position;
	}
}
