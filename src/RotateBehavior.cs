/*
 * Turns its object each frame by rotateVec Euler degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateBehavior : MonoBehaviour 
{
	public Vector3 rotateVec = new Vector3(0f, 0f, 0.1f);
	
	void LateUpdate()
	{
		transform.Rotate(rotateVec * Time.deltaTime);
	}
}
