/*
 * A UIComponent button that grows in when shown and shrinks while pressed. On release over itself,
 * it shrinks away and calls DoButtonClick. Update turns mouse input into states, but only while in
 * Init, Up or Over. LateUpdate eases the scale for each state through the UIBehavior.
 */
using UnityEngine;

public class UIButton : UIComponent {
	public enum State{Idle, Init, Up, Over, Down, End, Clicked};
	protected State state;
	protected UIBehavior uiBehavior;
	protected float scale;
	float sclMax = 1.0f, sclMin = 0.8f;
	/// <summary>
	/// Cleared once a target scale is reached and set again by every SetState, so AdjustScale stops
	/// writing until the state changes.
	/// </summary>
	bool isScaling = true;
	
	protected virtual void Awake () {
		uiBehavior = GetComponent<UIBehavior>();		
		scale = 0;
		SetState(State.Idle);
	}
	
	public void InitializeButton(string name, Texture texture, Vector2 posRatio, Vector2 sizeRatio){
		this.uiName = name;
		GUITexture gui = this.gameObject.AddComponent<GUITexture>();
		gui.texture = texture;
		UIBehavior uib = this.gameObject.AddComponent<UIBehavior>();
		uib.posRatio = posRatio;
		uib.sizeRatio = sizeRatio;
		uib.ReScaleAtCenter();
		this.uiBehavior = uib;	
	}

	void LateUpdate () {
		switch(state){
			case State.Idle:
			AdjustScale(0, 0);
			break;
			
			case State.Init:
			if(AdjustScale(sclMax, 0.9f)){
				SetState(State.Up);
			}
			break;

			case State.Up:
			AdjustScale(sclMax, 0.9f);
			break;
			
			case State.Over:
			AdjustScale(sclMin, 0.9f);
			break;

			case State.Clicked:
			// The click fires only after the shrink to zero completes.
			if(AdjustScale(0, 0.5f)){
				SetState(State.Idle);
				DoButtonClick();
			}
			break;
			
			case State.End:
			if(AdjustScale(0, 0.7f)){
				SetState(State.Idle);
			}
			break;
		}
	}
	
	void Update(){
		if(state != State.Init && state != State.Up && state != State.Over){
			return;
		}
		
		// Pressing or holding over the button shows the pressed size, and dragging off returns it
		// to Up.
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			if(guiTexture.HitTest(Input.mousePosition)){
				SetState(State.Over);
			}
			else{
				SetState(State.Up);
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(guiTexture.HitTest(Input.mousePosition)){
				SetState(State.Clicked);

			}
			else{
				SetState(State.Up);
			}
		}	
	}
	
	public virtual void SetState(State state){
		this.state = state;
		isScaling = true;
	}
	
	protected bool AdjustScale(float scl, float ratio){
		if(!isScaling){
			return true;
		}
		if(Mathf.Abs(scl - scale) < 0.001f){
			isScaling = false;
			scale = scl;
			uiBehavior.SetScaleRatioCentered(scale);
			return true;		
		}
		
		// ratio is how much of the old scale stays, so 0.9 from 0 toward 1 gives 0.1 and then
		// 0.19.
		scale = scale * ratio + scl * (1-ratio);
		uiBehavior.SetScaleRatioCentered(scale);
		return false;
	}
	
	public override void ShowUI(){
		this.SetState(State.Init);
	}
	public override void HideUI(){
		this.SetState(State.End);
	}	
}
