/*
 * Plays the opening. The player is stopped and given a Lock link while its light and spin ramp up.
 * Then the link is removed, the camera's vertical offset follows a 1.5-second timer, and the start
 * frame is shown, after which the script idles.
 */
using UnityEngine;

public class IntroScript : BaseEntity {
	public UIController uiController;

	private enum State {
		Starting,
		Delay,
		Active
	}

	private State state;
	private PlinkController plink;
	private CameraController cameraController;
	private LinkRef lockLink;
	private Light light;
	private Timer timer;

	// Use this for initialization
	void Start () {
		state = State.Starting;
		lockLink = new LinkRef (Link.Lock, this);
		plink = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlinkController> ();
		plink.rigidbody2D.velocity = Vector2.zero;
		plink.AddLink (lockLink);
		cameraController = Camera.main.GetComponent<CameraController> ();
		light = plink.GetComponentInChildren<Light> ();
		light.intensity = 0f;
		light.range = 0f;
		timer = new Timer (5f);
		// Returning players with more than one unlocked level get a 2-second ramp instead of 5.
		if (MainScript.Instance.unlockedLevels > 1) {
			timer.SetDuration(2f);
		}
	}
	
	void FixedUpdate () {
		switch (state) {
		case State.Starting:
			// Squaring the ratio eases the ramp in: a ratio of 0.5 gives intensity 0.25, range
			// 12.5 and angular velocity -8.75.
			float ratio = Mathf.Pow(timer.Ratio(), 2f);
			light.intensity = ratio * 1f;
			light.range = ratio * 50f;
			plink.rigidbody2D.angularVelocity = -ratio * 35f;

			if (timer.Update (Time.deltaTime)) {
				plink.RemoveLink(lockLink);
				timer.SetDuration(1.5f);
				timer.Reset ();
				state = State.Delay;
			}
			break;
		case State.Delay:
			cameraController.offset.y = timer.Ratio ();
			if (timer.Update(Time.deltaTime)) {
				uiController.ShowStartFrame();
				timer.Reset();
				state = State.Active;
			}
			break;
		case State.Active:
			break;
		}
	}
}
