/*
 * Forwards each 2D collision and trigger enter, stay and exit message on its object to the
 * registered ColliderCallback, with the matching Type and this object's own collider2D.
 * SetCallback must run before the first physics message, because callback is used without a null
 * check.
 */
using UnityEngine;

public class ColliderEvent : MonoBehaviour
{
	private ColliderCallback callback;

	public void SetCallback(ColliderCallback callback)
	{
		this.callback = callback;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		callback.OnCollisionEvent(ColliderCallback.Type.OnEnter, collider2D, collision);
	}
	
	void OnCollisionStay2D(Collision2D collision)
	{
		callback.OnCollisionEvent(ColliderCallback.Type.OnStay, collider2D, collision);
	}
	
	void OnCollisionExit2D(Collision2D collision)
	{
		callback.OnCollisionEvent(ColliderCallback.Type.OnExit, collider2D, collision);
	}
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		callback.OnTriggerEvent(ColliderCallback.Type.OnEnter, collider2D, collider);
	}
	
	void OnTriggerStay2D(Collider2D collider)
	{
		callback.OnTriggerEvent(ColliderCallback.Type.OnStay, collider2D, collider);
	}
	
	void OnTriggerExit2D(Collider2D collider)
	{
		callback.OnTriggerEvent(ColliderCallback.Type.OnExit, collider2D, collider);
	}
}
