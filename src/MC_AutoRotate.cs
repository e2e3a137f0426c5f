/*
 * Spins the object about world axes, in degrees per second.
 */
using UnityEngine;

public class MC_AutoRotate : MonoBehaviour {
	public Vector3 rotation;
	
	void Update () {
		transform.Rotate(rotation * Time.deltaTime, Space.World);
	}
}
