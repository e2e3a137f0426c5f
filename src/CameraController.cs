/*
 * Follows a target in x and y, by default the object tagged Player, offset by device tilt plus a
 * fixed offset, and keeps the camera at z = -distance. SetZoom eases distance toward a new value.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public Transform target;
	public float distance = 10;
	public float ratio = 0.9f;
    public Vector3 offset = new Vector3(0.00f, 1f, 0);
    private Vector3 preAcc = new Vector3();
    
    private float invRatio;
	private float targetDist;
	private bool changingZoom;
    
	// Use this for initialization
	void Start ()
	{
        if(target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");

            if( player != null )
            {
                target = player.transform;
                transform.position = target.position;
            }
        }
		invRatio = 1f - ratio;
	}
	
	void FixedUpdate ()
	{
		if(!target) return;
        
        preAcc = Input.acceleration;
        preAcc += offset;
        
        // Each step keeps ratio of the old position and moves invRatio of the way to the goal, so
        // with ratio 0.9 the camera closes 10% of the gap per fixed step.
        Vector3 pos = new Vector3(transform.position.x * ratio + (target.position.x + preAcc.x) * invRatio,
                                  transform.position.y * ratio + (target.position.y + preAcc.y) * invRatio,
                                  -distance);
        
        transform.position = pos;
		
		if(changingZoom)
		{
			// Closes 2% of the remaining zoom gap per step, then snaps to the target within 0.01
			// so the flag clears.
			distance = distance * 0.98f + targetDist * 0.02f;
			if(Mathf.Abs(distance - targetDist) < 0.01f)
			{
				distance = targetDist;
				changingZoom = false;
			}
		}
	}

	public void SetZoom(float distance)
	{
		// A request equal to the current distance starts no easing.
		if(distance == this.distance) return;
		
		changingZoom = true;
		targetDist = distance;
	}
}
