/*
 * Scrolls the shared material's main texture by rate, in UV units per second, every frame.
 */
using UnityEngine;

public class UVTextureOffset : MonoBehaviour {
    
    public Vector2 rate = new Vector2();
    
	private Vector2 offset = new Vector2();
	
	void LateUpdate()
	{
		offset += rate * Time.deltaTime;
		
        renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
	}
}
