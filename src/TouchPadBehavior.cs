/*
 * Runs an on-screen joystick: a GUIBehavior sizes and places the pad texture, and the knob is a
 * quarter of its size, centered on it. A caller begins a drag with StartDrag, polls GetDelta for a
 * smoothed offset and ends with Reset. A drag only counts if it starts inside the pad's circle.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TouchPadBehavior : MonoBehaviour {
	public GUITexture pad;
	public GUITexture joystick;
	Vector2 oldDelta;
	Vector2 delta;
	float radius;
	float invRatio;
	bool inDragRegion = false;
	Vector2 posRatio = new Vector2(0.75f, 0.45f);
	Vector2 sizRatio = new Vector2(0.2f, 0.2f);

	public void Start () {
		this.oldDelta = new Vector2();
		this.delta = new Vector2();
		
		if(UIController.Instance != null){
			pad.texture = UIController.Instance.touchPadTexture;
		}
		GUIBehavior gb = pad.gameObject.GetComponent<GUIBehavior>();
		if(gb == null){gb = pad.gameObject.AddComponent<GUIBehavior>();}
		
		gb.posRatio = this.posRatio;
		gb.sizRatio = this.sizRatio;
		gb.ReScale();
	
		// The radius is half the pad's pixel width, and invRatio turns a knob offset into a range
		// of -1 to 1.
		this.radius = pad.pixelInset.width * 0.5f;
		this.invRatio = 1/radius;
		
		Rect inset = joystick.pixelInset;
		inset.size = new Vector2(pad.pixelInset.size.x * 0.25f, pad.pixelInset.size.y * 0.25f);
		inset.center = pad.pixelInset.center;
		joystick.pixelInset = inset;
	}
	
	public void StartDrag(Vector2 pos){
		this.delta.Set(pos.x, pos.y);
		this.delta -= pad.pixelInset.center;
		if(this.delta.magnitude < radius){
			inDragRegion = true;
		}
	}

	public Vector2 GetDelta(Vector2 pos){
		if(!inDragRegion){
			return Vector2.zero;
		}
		this.delta.Set(pos.x, pos.y);
		this.delta -= pad.pixelInset.center;
		
		// Offsets beyond the rim are clamped to it, so the knob never leaves the pad.
		if(this.delta.magnitude > radius){
			delta.Normalize();
			delta *= radius;
		}
		
		Rect inset = joystick.pixelInset;
		inset.center = pad.pixelInset.center + delta;
		joystick.pixelInset = inset;
		
		// Averages the new normalized offset with the last result, so a full-right drag from rest
		// returns 0.5 and then 0.75.
		this.delta = delta * invRatio * 0.5f + this.oldDelta * 0.5f;	
		this.oldDelta = this.delta;
		
		return this.delta;
	}
	
	public void Reset(){
		inDragRegion = false;
		Rect inset = joystick.pixelInset;
		inset.center = pad.pixelInset.center;
		joystick.pixelInset = inset;
		this.delta.Set(0, 0);
		this.oldDelta.Set(0, 0);
	}
	
	public void SetRightHanded(bool rightHanded){
		// Left-handed places the pad 5% from the left edge.
		posRatio = new Vector2(rightHanded ? 0.75f : 0.05f, 0.45f);
		GUIBehavior gb = pad.gameObject.GetComponent<GUIBehavior>();
		if(gb == null){gb = pad.gameObject.AddComponent<GUIBehavior>();}
		
		gb.posRatio = this.posRatio;
		gb.sizRatio = this.sizRatio;
		gb.ReScale();
	
		this.radius = pad.pixelInset.width * 0.5f;
		this.invRatio = 1/radius;
		
		Rect inset = joystick.pixelInset;
		inset.size = new Vector2(pad.pixelInset.size.x * 0.25f, pad.pixelInset.size.y * 0.25f);
		inset.center = pad.pixelInset.center;
		joystick.pixelInset = inset;
	}
}
