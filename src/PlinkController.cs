/*
 * The player. A drag on the touch pad keeps a launch, shown as a path, and a release applies it
 * and spends energy. Lives are lost on Kill and shown on the power bar; the last checkpoint
 * respawns the player, which then grows back to its full size. Reaching LevelFinish completes
 * the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlinkController : BaseEntity {
	// A full drag (pad delta of magnitude 1) over one fixed step gives a launch speed of 12 units/s.
	private const float launchForce = 600f;
	private const int startLives = 5;

	public SpawnPoint lastCheckpoint;

	private int lives = startLives;
	private float energy = 1f;
	private Vector2 launch;
	private bool isDead, isGrowing, isFinished;
	private Vector3 fullScale;
	private PathController path;

	void Start () {
		fullScale = transform.localScale;
		path = GetComponent<PathController> ();
	}

	void FixedUpdate () {
		// A checkpoint still busy with its last spawn respawns the player once it is free.
		if (isDead && HasLives ()) lastCheckpoint.Respawn ();
		if (!isGrowing) return;
		transform.localScale = transform.localScale * 0.9f + fullScale * 0.1f;
		if ((transform.localScale - fullScale).magnitude < 0.01f) {
			transform.localScale = fullScale;
			isGrowing = false;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!isFinished && other.gameObject.name == "LevelFinish") {
			isFinished = true;
			MainScript.Instance.CompletedLevel ();
		}
	}

	private PowerBarGUI PowerBar () {
		return MainScript.Instance.powerBarGUI.GetComponent<PowerBarGUI> ();
	}

	private bool HasLink (Link link) {
		return links.Exists (lR => lR.link == link);
	}

	public bool HasLives () {
		return lives > 0;
	}

	public void AddEnergy (float e) {
		energy = Mathf.Min (1f, Mathf.Max (0f, energy + e));
		PowerBar ().SetPower (energy);
	}

	public void SetPathDelta (Vector2 delta) {
		if (HasLink (Link.Lock)) return;
		launch = delta * launchForce;
		path.SetPath (launch, !HasLink (Link.Hold));
	}

	public void Jump () {
		float strength = launch.magnitude / launchForce;
		path.ClearPath ();
		if (HasLink (Link.Lock) || energy <= 0f || strength == 0f) return;
		// Not locked, so every link left is a Hold or Move link.
		foreach (LinkRef lR in new List<LinkRef> (links)) {
			RemoveLink (lR);
		}
		rigidbody2D.AddForce (launch);
		AddEnergy (-0.25f * strength);
		launch = Vector2.zero;
	}

	public void SetVelocity (Vector2 v, float ratio) {
		rigidbody2D.velocity = rigidbody2D.velocity * ratio + v * (1f - ratio);
	}

	public void AddVelocity (Vector2 v) {
		rigidbody2D.velocity += v;
	}

	public void DampenAngularVelocity (float r) {
		rigidbody2D.angularVelocity *= r;
	}

	public override bool CanLink (LinkRef lR) {
		return !HasLink (Link.Lock);
	}

	public void Kill () {
		if (isDead) return;
		isDead = true;
		lives--;
		PowerBar ().SetLives (lives);
		if (HasLives ()) {
			lastCheckpoint.Respawn ();
		} else {
			Stop ();
			UIController.Instance.OnGameEvent ("LevelFailed");
		}
	}

	public void ReSpawn () {
		isDead = false;
		Stop ();
		isGrowing = true;
	}

	public void Revive () {
		lives = startLives;
		PowerBar ().SetLives (lives);
		lastCheckpoint.Respawn ();
	}

	private void Stop () {
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.angularVelocity = 0f;
	}
}
