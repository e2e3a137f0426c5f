/*
 * On contact, caps the other body's speed at threshold, keeps its direction and divides its
 * angular velocity by the speed it had before the cap.
 */
using UnityEngine;

public class ImpactModify : MonoBehaviour {
	public float threshold = 4f;

	void OnCollisionEnter2D (Collision2D collision) {
		Rigidbody2D rigi = collision.gameObject.rigidbody2D;
		if (rigi.velocity.magnitude > threshold) {
			Vector2 velocity = rigi.velocity;
			velocity.Normalize();
			rigi.angularVelocity /= rigi.velocity.magnitude;
			rigi.velocity = velocity * threshold;
		}
	}
}
