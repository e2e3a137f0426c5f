/*
 * Changes the main camera's zoom when the player leaves one of two child trigger zones. Leaving
 * Collider1 sets zoomWhite and leaving Collider2 sets zoomBlue, so the zoom depends on which zone
 * the player left last.
 */
using UnityEngine;

public class CameraZoomModify : ColliderCallback {
	public float zoomWhite = 12f;
	public float zoomBlue = 16f;

	private BoxCollider2D collider1, collider2;
	private CameraController camControl;
	public bool showColliders;
	private PlinkController plink;

	void Start () {
		collider1 = transform.FindChild ("Collider1").collider2D as BoxCollider2D;
		collider2 = transform.FindChild ("Collider2").collider2D as BoxCollider2D;

		AddCollisionEvent (collider1.gameObject);
		AddCollisionEvent (collider2.gameObject);

		// The renderers only make the zones visible for checking; they play no part in the trigger
		// test.
		collider1.renderer.enabled = showColliders;
		collider2.renderer.enabled = showColliders;

		camControl = Camera.main.GetComponent<CameraController> ();
		plink = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlinkController> ();
	}

	public override void OnTriggerEvent (ColliderCallback.Type type, Collider2D mCollider, Collider2D collider) {
		// Entries, and bodies other than the player, are ignored.
		if (type == ColliderCallback.Type.OnExit && collider.gameObject == plink.gameObject) {
			if (mCollider == collider1) {
				camControl.SetZoom (zoomWhite);
			}
			if (mCollider == collider2) {
				camControl.SetZoom (zoomBlue);
			}
		}
	}
}
