/*
 * Base class for receivers of collision, trigger and click events. AddCollisionEvent and
 * AddClickEvent remove any existing forwarder of that kind from a GameObject, add a fresh one and
 * point it back here. Subclasses override the empty virtual handlers.
 */
using UnityEngine;

public class ColliderCallback : MonoBehaviour
{
	public enum Type
	{
		OnEnter,
		OnStay,
		OnExit
	}
	/// <summary>
	/// Both aliases have the same value, OnEnter.
	/// </summary>
	public const Type TriggerEnter = Type.OnEnter;
	public const Type CollisionEnter = Type.OnEnter;
	
	public virtual void OnCollisionEvent(Type type, Collider2D mCollider, Collision2D collision) {}
	public virtual void OnTriggerEvent(Type type, Collider2D mCollider, Collider2D collider) {}
	public virtual void OnClickEvent(Type type, Collider2D collider) {}
	
	protected void AddCollisionEvent(GameObject obj)
	{
		foreach(ColliderEvent colEvt in obj.GetComponents<ColliderEvent>())
        {
            DestroyImmediate(colEvt);
        }
		ColliderEvent ce = obj.AddComponent<ColliderEvent>();
		ce.SetCallback(this);
	}
	
	protected void AddClickEvent(GameObject obj)
	{
		foreach(ClickEvent clickEvt in obj.GetComponents<ClickEvent>())
        {
            DestroyImmediate(clickEvt);
        }
		ClickEvent ce = obj.AddComponent<ClickEvent>();
		ce.SetCallback(this);
	}
}
