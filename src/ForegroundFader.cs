/*
 * Fades a renderer's material out while the Player-tagged object is inside its 2D trigger, and
 * back in after it leaves. The trigger callbacks only pick the state. LateUpdate drives each timer
 * and returns to Idle when it finishes and the alpha has reached its end value.
 */
using UnityEngine;

public class ForegroundFader : MonoBehaviour {
	
	enum State{Idle, Fade, Show}
	State state;
	Color mColor;
	Timer fadeTimer, showTimer;
	GameObject plink;
	
	float fadeDelay = 1, showDelay = 3;
	
	void Start () {
		Color color = renderer.material.color;
		this.mColor = new Color(color.r, color.g, color.b, 1);
		
		this.fadeTimer = new Timer(fadeDelay);
		this.showTimer = new Timer(showDelay);
		this.plink = GameObject.FindGameObjectWithTag("Player");
	}
	
	void LateUpdate () {
		switch(state){
			case State.Idle:
			break;
			
			case State.Fade:
			SetAlpha(fadeTimer.InvRatio());
			if(fadeTimer.Update(Time.deltaTime) && this.mColor.a == 0){
				SetAlpha(0);
				this.fadeTimer.Reset();
				this.showTimer.Reset();
				state = State.Idle;
			}
			break;
			
			case State.Show:
			SetAlpha(showTimer.Ratio());
			if(showTimer.Update(Time.deltaTime) && this.mColor.a == 1){
				SetAlpha(1);
				this.fadeTimer.Reset();
				this.showTimer.Reset();
				state = State.Idle;
			}
			break;
		}
	}	
	
	void SetAlpha(float alpha){
		// Each call moves alpha 5% toward the timer's value, so the fade lags its timer, and onto
		// it once within 0.01.
		this.mColor.a = Mathf.Abs(alpha - this.mColor.a) < 0.01f ? alpha : this.mColor.a * 0.95f + alpha * 0.05f;
		this.renderer.material.color = this.mColor;
	}
	
	void OnTriggerEnter2D(Collider2D collider){
		if(collider.gameObject != this.plink){return;}
		
		this.state = State.Fade;
	}
	
	void OnTriggerExit2D(Collider2D collider){
		if(collider.gameObject != this.plink){return;}
		
		this.state = State.Show;
	}
}
