/*
 * Places a world object at a screen point, converted through the main camera at the
 * CameraController distance, with z reset to 0. Without a GUIBehavior, the point is a fraction of
 * the screen. With one, it is the center of that texture's inset plus a screen-fraction offset,
 * and LateUpdate checks it again each frame.
 */
using UnityEngine;

public class PositionSetter : MonoBehaviour {
	public GUIBehavior guiBehavior;
	public Vector2 posRatio = new Vector2(0.5f, 0.5f);
	public Vector2 offsetRatio = new Vector2(0.0f, 0.0f);

	Rect rect;
	Vector3 scrPos;

	void Start () {
		if(guiBehavior == null){
			float distance = Camera.main.GetComponent<CameraController>().distance;
			this.scrPos = new Vector3(Screen.width * posRatio.x, Screen.height * posRatio.y, distance);
			Vector3 pos = Camera.main.ScreenToWorldPoint(scrPos);
			pos.z = 0;
			this.transform.position = pos;
		}
		else{
			float distance = Camera.main.GetComponent<CameraController>().distance;
			this.rect = guiBehavior.GetInset();
			this.scrPos = new Vector3(rect.center.x + Screen.width * offsetRatio.x, rect.center.y + Screen.height * offsetRatio.y, distance);
			Vector3 pos = Camera.main.ScreenToWorldPoint(scrPos);
			pos.z = 0;
			this.transform.position = pos;
		}
	}

	void LateUpdate () {
		if(guiBehavior != null){
			// Moves only when the inset center has shifted by more than one pixel, for example
			// after a ReScale.
			if(Vector2.Distance(rect.center, guiBehavior.GetInset().center) > 1){
				float distance = Camera.main.GetComponent<CameraController>().distance;
				this.rect = guiBehavior.GetInset();
				this.scrPos = new Vector3(rect.center.x + Screen.width * offsetRatio.x, rect.center.y + Screen.height * offsetRatio.y, distance);
				Vector3 pos = Camera.main.ScreenToWorldPoint(scrPos);
				pos.z = 0;
				this.transform.position = pos;
			}
		}
	}
}
