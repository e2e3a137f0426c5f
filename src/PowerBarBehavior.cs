/*
 * A GUIBehavior whose texture height eases toward a fraction of its starting height after each
 * SetPower call.
 */
using UnityEngine;

public class PowerBarBehavior : GUIBehavior {

	float initHeight;
	float tarHeight;
	Rect mInset;
	bool isUpdating;
	
	// Use this for initialization
	void Start () {
		ReScale();
		Rect inset = guiTexture.pixelInset;
		initHeight = inset.height;
		
		mInset = new Rect(inset.x, inset.y, inset.width, inset.height);
	}
	
	public void SetPower(float percent){
		isUpdating = true;
		tarHeight = initHeight * Mathf.Max(percent, 0);
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!isUpdating){
			return;
		}
		
		if(Mathf.Abs(mInset.height - tarHeight) > 0.01f ){
			// Moves 5% of the gap each frame, so 100 toward 50 gives 97.5, and snaps to the target
			// once within 0.01.
			mInset.height = mInset.height * 0.95f + tarHeight * 0.05f;
		}
		else{
			mInset.height = tarHeight;
			isUpdating = false;
		}
		
		guiTexture.pixelInset = mInset;	
	}
}
