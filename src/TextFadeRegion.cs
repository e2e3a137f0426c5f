/*
 * Fades a TextMesh in as the target, by default the Player-tagged object, nears the region, and
 * fades it out beyond the radius.
 */
using UnityEngine;

public class TextFadeRegion : MonoBehaviour {
	public Transform target;
	public Transform region;
	public float radius = 5;	
	public Color color;
	TextMesh textMesh;
	
	void Start () {
		textMesh = GetComponent<TextMesh>();
		
		if(target == null){
			target = GameObject.FindWithTag("Player").transform;
		}
		if(region == null){
			region = transform;
		}
		color = textMesh.color;
		color.a = 0;
		textMesh.color = color;
	}

	void LateUpdate () {
		float dist = Vector2.Distance(target.position, region.position);
		
		if(dist < radius){
			// Alpha eases 10% per frame toward 1 minus distance over radius, which is 0.6 at
			// distance 2 of radius 5.
			color.a = color.a * 0.9f + (1-dist/radius) * 0.1f;	
		}
		else{
			color.a = color.a * 0.9f;
		}
		
		textMesh.color = color;
	}
}
