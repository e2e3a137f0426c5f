/*
 * On a left mouse press, or the start of a single touch, finds the 2D collider under that screen
 * point and reports OnEnter to the callback if it is this object's collider.
 */
using UnityEngine;

public class ClickEvent : MonoBehaviour
{
	private ColliderCallback callback;

	public void SetCallback(ColliderCallback callback)
	{
		this.callback = callback;
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 pos = Input.mousePosition;
			// ScreenToWorldPoint uses z as depth in front of the camera, so negating the camera's
			// z maps the point onto the world plane z = 0.
			pos.z = -Camera.main.transform.position.z;
			TryClick(pos);
		}
		else if(Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Vector3 pos = Input.GetTouch(0).position;
				pos.z = -Camera.main.transform.position.z;
				TryClick(pos);
			}
		}
	}
	
	void TryClick(Vector3 pos)
	{
		Collider2D col = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(pos));
		if(collider2D == col)
		{
			callback.OnClickEvent(ColliderCallback.Type.OnEnter, collider2D);
		}
	}
}
