/*
 * Sizes a rectangle from screen ratios in MainScript.Instance and applies it to every GUITexture
 * on the object and its children, moving child GUIText offsets to the anchor point.
 * ReScaleAtCenter stores the full-size rect, which the scale methods then shrink or grow.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UIBehavior : MonoBehaviour {
	public Vector2 posRatio = new Vector2(0.5f, 0.5f);
	public Vector2 sizeRatio = new Vector2(0.5f, 0.5f);
	public Vector2 sclPosRatio = new Vector2(0.5f, 0.5f);

	float aspect;
	Rect ins, ins2;
	
	void Start () {
		this.ins = new Rect();
		this.ins2 = new Rect();
		this.aspect = MainScript.Instance.mAspect;
		ReScaleAtCenter();
	}
	
	public void ReScaleAtCenter(){
		Vector2 origin = MainScript.Instance.mScreen;
		this.aspect = MainScript.Instance.mAspect;
		
		this.ins.size = new Vector2(sizeRatio.x * origin.x, sizeRatio.y * origin.y * aspect);
		// posRatio.y counts down from the top, and sclPosRatio picks which point of the rect sits
		// on the anchor, with 0.5 meaning its center.
		this.ins.position = new Vector2(origin.x * posRatio.x - ins.size.x * sclPosRatio.x, origin.y - origin.y * posRatio.y - ins.size.y * sclPosRatio.y);
		UpdateGUI(this.ins, new Vector2(origin.x * posRatio.x, origin.y - origin.y * posRatio.y));
	}
	
	public void SetScaleRatioCentered(float ratio){
		Vector2 origin = MainScript.Instance.mScreen;
		this.ins2.size = new Vector2(this.ins.width * ratio, this.ins.height * ratio);
		this.ins2.position = new Vector2(origin.x * posRatio.x - ins2.size.x * 0.5f, origin.y - origin.y * posRatio.y - ins2.size.y * 0.5f);
		UpdateGUI(this.ins2, new Vector2(origin.x * posRatio.x, origin.y - origin.y * posRatio.y));
	}
	
	
	public void SetScaleRatios(float rX, float rY){
		// Keeps the full rect's corner, so the texture scales from its bottom-left.
		this.ins2.size = new Vector2(this.ins.width * rX, this.ins.height * rY);
		this.ins2.position = this.ins.position;
		if(this.guiTexture != null){
			this.guiTexture.pixelInset = this.ins2;
		}
	}
	
	void UpdateGUI(Rect ins, Vector2 offset){
		foreach(GUITexture gui in GetComponentsInChildren<GUITexture>()){
			gui.pixelInset = ins;
			// Textures shrunk to almost nothing are disabled, so a button scaled to zero is
			// hidden.
			gui.enabled = ins.size.magnitude > 0.05f;
		}	
		foreach(GUIText gui in GetComponentsInChildren<GUIText>()){
			gui.pixelOffset = offset;
		}	
	}
}
