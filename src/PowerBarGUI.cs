/*
 * Builds a power-bar panel of child UIPanels from the serialized texture and ratio entries,
 * shifting every position by posOffsetRatio. It then animates the barFill child's height and
 * alpha. Start must build the UI before it looks up barFill and records its full height, which
 * SetPower scales. After each SetPower call, LateUpdate eases the height and color and writes them
 * to the fill's GUITexture.
 */
using UnityEngine;

public class PowerBarGUI : UIComponent {
	[System.Serializable]
	public struct UI
	{
		public Texture texture;
		public Vector2 posRatio;
		public Vector2 sizRatio;
	}
	public UI livesPanel, livesLabel, lightningIcon, barBorder, barFill;
	
	public Vector2 posOffsetRatio = new Vector2(0.5f, 0.5f);
	
	UIBehavior barFillComp;
	GUIText lifeLabel;
	
	float mPercent = 1.0f;
	float initHeight;
	float tarHeight;
	Rect mInset;
	
	bool isUpdating;

	/// <summary>
	/// Mid grey at half alpha, and only the alpha is changed later.
	/// </summary>
	Color barColor = new Color(0.5f,0.5f,0.5f, 0.5f);
	
	// Use this for initialization
	void Start () {
		BuildUI();
		ShowUI();
		// Looked up by name after BuildUI, since BuildUI destroys and recreates every child.
		barFillComp = GetUIComponentInChildren("barFill").GetComponent<UIBehavior>();
		Rect inset = barFillComp.guiTexture.pixelInset;
		initHeight = inset.height;
		
		mInset = new Rect(inset.x, inset.y, inset.width, inset.height);
	}
		
	public override void BuildUI(){
		// Clearing first means a repeated build does not leave earlier panels behind.
		ClearUI();
		Vector2 offset = posOffsetRatio;
		Vector2 scaleMode = new Vector2(0.5f, 1);
		
		{
		GameObject go = GetChildGameObject("_panel[livesPanel]", 0);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.InitializePanel("livesPanel", "", livesPanel.texture, livesPanel.posRatio + offset, livesPanel.sizRatio, scaleMode);	
		AddUIChild(panel);
		}
		
		{
		GameObject go = GetChildGameObject("_panel[livesLabel]", 1);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.InitializePanel("livesLabel", "5", livesLabel.texture, livesLabel.posRatio + offset, livesLabel.sizRatio, scaleMode);
		AddUIChild(panel);
		}
		
		{
		GameObject go = GetChildGameObject("_panel[lightningIcon]", 2);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.InitializePanel("lightningIcon", "", lightningIcon.texture, lightningIcon.posRatio + offset, lightningIcon.sizRatio, scaleMode);
		AddUIChild(panel);
		}
			
		{
		GameObject go = GetChildGameObject("_panel[BarBorder]", 1);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.InitializePanel("barBorder", "", barBorder.texture, barBorder.posRatio + offset, barBorder.sizRatio, scaleMode);
		AddUIChild(panel);
		}
		
		{
		GameObject go = GetChildGameObject("_panel[BarFill]", 0);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.InitializePanel("barFill", "", barFill.texture, barFill.posRatio + offset, barFill.sizRatio, scaleMode);
		AddUIChild(panel);
		}
	}
	
	public override void ClearUI(){
		while(transform.childCount>0){
			DestroyImmediate(transform.GetChild(0).gameObject);
		}
	}
	
	public void SetPower(float percent){
		isUpdating = true;
		mPercent = percent;
		// Negative percentages clamp to zero height, while values above one are not capped.
		tarHeight = initHeight * Mathf.Max(percent, 0);
	}
	
	public void SetLives(int count){
		(GetUIComponentInChildren("livesLabel") as UIPanel).SetText(""+count);
	}
	
	void LateUpdate () {
		if(!isUpdating){
			return;
		}
		
		if(Mathf.Abs(mInset.height - tarHeight) > 0.01f ){
			mInset.height = mInset.height * 0.95f + tarHeight * 0.05f;
			// Alpha moves 10% toward the square root of half the percent, so full power gives
			// about 0.71 and 0.5 gives 0.5.
			barColor.a = barColor.a * 0.9f + Mathf.Pow(mPercent * 0.5f, 0.5f) * 0.1f;
		}
		else{
			mInset.height = tarHeight;
			barColor.a = Mathf.Pow(mPercent * 0.5f, 0.5f);
			isUpdating = false;
		}
		barFillComp.guiTexture.pixelInset = mInset;	
		barFillComp.guiTexture.color = barColor;
	}	
}
