/*
 * Records local position and Euler rotation at Start so that Reset can restore them; subclasses
 * overriding Start must call the base version.
 */
using UnityEngine;

public class ResetableBehavior : BaseEntity
{
	Vector3 initPos;
	Vector3 initRot;
	
	// Use this for initialization
	protected virtual void Start ()
	{
		initPos = transform.localPosition;
		initRot = transform.localEulerAngles;
	}
	
	public virtual void Reset()
	{
		transform.localPosition = initPos;
		transform.localEulerAngles = initRot;
	}
}
