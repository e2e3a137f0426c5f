/*
 * Fades a TextMesh in once Activate is called, then waits for a mouse press or a single touch on
 * its own 2D collider, fades out and loads the named level. Update only reads input, and
 * FixedUpdate runs the fades from the Timer.
 */
using UnityEngine;

public class GUITextButton : MonoBehaviour {
	enum State{Inactive, Starting, Active, Ending}
	State state;
	Timer timer;
	bool wasClicked;
	Color color;
	TextMesh textMesh;

	public string level = "Scene01";


	void Start () {
		state = State.Inactive;
		timer = new Timer(3);
		
		textMesh = this.GetComponent<TextMesh>();
		SetAlpha(0);
	}	
	
	void Update () {
		if(state != State.Active){
			return;
		}		
		
		if(Input.GetMouseButtonDown(0)){
			TryClick(Input.mousePosition);
		}
		else if(Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began){
			TryClick(Input.GetTouch(0).position);
		}
	}
	
	void FixedUpdate () {
		switch(state){
			case State.Starting:
			SetAlpha(timer.Ratio());
			if(timer.Update(Time.deltaTime)){
				timer.Reset();
				timer.SetDuration(1);
				SetAlpha(1);
				state = State.Active;
			}
			break;
			case State.Ending:
			SetAlpha(timer.InvRatio());
			if(timer.Update(Time.deltaTime)){
				timer.Reset();
				Application.LoadLevel(level);
				state = State.Active;
			}
			break;
		}		
	}
	
	public void Activate(){
		state = State.Starting;
	}
	
	void TryClick(Vector3 pos){
		// Compares this object's collider with the collider under the tapped world point, so only
		// a tap on this text starts the ending.
		pos.z = -Camera.main.transform.position.z;
		if(collider2D == Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(pos))){
			state =	State.Ending;
		}
	}
	
	void SetAlpha(float alpha){
		color = textMesh.color;
		color.a = alpha;
		textMesh.color = color;
	}
}
