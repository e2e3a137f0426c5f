/*
 * Sizes and places a GUITexture as fractions of the screen size held by MainScript.Instance, also
 * while in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GUIBehavior : MonoBehaviour {
	public Vector2 posRatio;
	public Vector2 sizRatio = new Vector2(0.5f, 0.5f);
	
	void Start () {
		ReScale();
	}
	
	public void ReScale(){
		Vector2 origin = MainScript.Instance.mScreen;
		float aspect = MainScript.Instance.mAspect;
		
		Rect inset = new Rect();
		inset.size = new Vector2(sizRatio.x * origin.x, sizRatio.y * origin.y * aspect);
		// posRatio.y marks the top edge, because the height ratio is subtracted: a height of 300
		// on a 600 screen at 0.9 gives y 240.
		inset.position = new Vector2(origin.x * posRatio.x, origin.y * (posRatio.y - inset.size.y / origin.y));
		this.guiTexture.pixelInset = inset;
	}
	
	public Rect GetInset(){
		return guiTexture.pixelInset;
	}
}
