/*
 * Fades a TextMesh in as the target comes within the radius. On the first frame the target is
 * farther away than before, it starts a timed fade-out and then disables itself.
 */
using UnityEngine;

public class TextFadeTimed : MonoBehaviour {
	public Transform target;
	public Transform region;
	public float radius = 5;	
	public float fadeDelay = 2.5f;
	public Color color = new Color(1,1,1,1);
	float lastDist;
	Timer timer;
	bool isTriggered;
	TextMesh textMesh;
	
	void Start () {
		textMesh = GetComponent<TextMesh>();
		color.a = 0;
		textMesh.color = color;
		
		// Starting at the radius means the first frame inside the radius cannot trigger the
		// fade-out.
		lastDist = radius;
		timer = new Timer(fadeDelay);
		
		if(target == null){
			target = GameObject.FindWithTag("Player").transform;
		}
		if(region == null){
			region = transform;
		}
	}

	void LateUpdate () {
		if(isTriggered){
			if(timer.Update(Time.deltaTime)){
				color.a = 0;
				// Disabling stops LateUpdate, so the text stays hidden.
				enabled = false;
			}
			else{
				color.a = color.a * 0.9f + timer.InvRatio() * 0.1f;
			}
			textMesh.color = color;
		}
		else{
			float dist = Vector2.Distance(target.position, region.position);
			
			if(dist < radius){
				color.a = color.a * 0.9f + (1-dist/radius) * 0.1f;
				textMesh.color = color;
				if(lastDist < dist){
					isTriggered = true;
				}
				lastDist = dist;	
			}
		}
	}
}
