/*
 * Runs the closing sequence. It adds a Lock link to the player and waits 16 seconds, then drives
 * the camera zoom from the timer ratio for 12 seconds before loading the intro scene.
 */
using UnityEngine;

public class EndingScript : BaseEntity {
	private enum State {
		Starting,
		Active
	}

	private State state;
	private PlinkController plink;
	private LinkRef lockLink;
	private CameraController cam;
	private Timer timer;

	// Use this for initialization
	void Start () {
		timer = new Timer (16f);
		lockLink = new LinkRef (Link.Lock, this);
		plink = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlinkController> ();
		plink.AddLink (lockLink);
		cam = Camera.main.GetComponent<CameraController> ();
	}
	
	void FixedUpdate () {
		switch (state) {
		case State.Starting:
			if (timer.Update (Time.deltaTime)) {
				timer.SetDuration (12f);
				timer.Reset ();
				state = State.Active;
			}
			break;
		case State.Active:
			// Zoom is 8 plus 24 times the ratio, so a ratio of 0.5 gives 20.
			cam.SetZoom (8f + (timer.Ratio () * 24f));
			if (timer.Update (Time.deltaTime)) {
				Application.LoadLevel ("IntroScene01");
			}
			break;
		}
	}

}
