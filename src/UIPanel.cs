/*
 * Panel with a textured background and a centred, word-wrapped child text that fades in and out.
 * InitializePanel builds the GUITexture, the UIBehavior and the "_guiTextObject" child. Start
 * re-centres the panel, reformats the text and hides it. In play mode, LateUpdate eases alpha
 * toward alphaMin or alphaMax after HideUI or ShowUI switches the state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIPanel : UIComponent
{
	private enum State
	{
		Start,
		Hide,
		Show
	}
    
    /// <summary>
    /// Starts as State.Start, which LateUpdate turns into Hide on the first frame.
    /// </summary>
    private State state;
	private float alphaMin;
	private float alphaMax = 0.5f;
	
	private Color color;
    private Color textColor;
    /// <summary>
    /// Lets a SetTextColor call made before Start keep its color instead of the default.
    /// </summary>
    private bool colorSet;
    
	[HideInInspector]
	public Rect mRect;
    private GUIText mGUIText;
    /// <summary>
    /// True while a fade is running. AdjustColor does nothing once it is cleared, until SetState
    /// sets it again.
    /// </summary>
    private bool isAdjusting = true;
    
    public float txtScale = 1;

    
    // Use this for initialization
	void Start ()
	{
		GetComponent<UIBehavior>().ReScaleAtCenter();
		
		mRect = guiTexture.pixelInset;
		mGUIText = transform.FindChild("_guiTextObject").GetComponent<GUIText>();
		mGUIText.text = TextUtil.FormatString(mGUIText.text, mGUIText, mRect);
		mGUIText.fontSize = (int)(mGUIText.fontSize * txtScale);
		
		color = new Color(.5f, .5f, .5f, alphaMax);
		
        if (!colorSet)
        {
            SetTextColor(0x00, 0xC8, 0xFF);
        }
		
		if(Application.isPlaying)
		{	
			// Ratio 0 jumps straight to the target in one call. The next call sees the match, ends
			// the fade and disables both components, because the target is below 0.05.
			AdjustColor(alphaMin, 0);
		}
    }
    
    public void InitializePanel(string name, string text, Texture texture,
							    Vector2 posRatio, Vector2 sizRatio)
    {
		InitializePanel(name, text, texture, posRatio, sizRatio, new Vector2(0.5f, 0.5f));
	}
    
    public void InitializePanel(string name, string text, Texture texture,
                                Vector2 posRatio, Vector2 sizRatio, Vector2 sclPosRatio)
    {
		uiName = name;
        mRect = GetRect(posRatio, sizRatio);
        GUITexture guiTxt = gameObject.AddComponent<GUITexture>();
        guiTxt.texture = texture;
        
        UIBehavior uibhv = gameObject.AddComponent<UIBehavior>();
        uibhv.posRatio = posRatio;
        uibhv.sizeRatio = sizRatio;
        uibhv.sclPosRatio = sclPosRatio;
		
		uibhv.ReScaleAtCenter();
        
        GameObject newObject = new GameObject("_guiTextObject");
        // One unit further along z, so the text draws above the panel texture.
        newObject.transform.position = transform.position + new Vector3(0,0,1);
        newObject.transform.parent = transform;
        
        GUIText txt = newObject.AddComponent<GUIText>();
        txt.font = MainScript.Instance.defaultFont;
        txt.text = text;
        txt.anchor = TextAnchor.MiddleCenter;
        txt.alignment = TextAlignment.Center;
        txt.fontStyle = FontStyle.Bold;
		// Starts at the rect height times txtScale. FormatString then shrinks it in 5% steps until
		// the text fits.
		txt.fontSize = (int)(mRect.size.y * txtScale);
        txt.text = TextUtil.FormatString(text, txt, mRect);
	}
	
	public UIPanel SetText(string text)
	{
        MessagePrompt.Instance.AddPrompt(uiName + ".SetText(" + text + ")");
		if(mGUIText == null)
		{
			// Looks the text child up again when SetText runs before Start.
			mGUIText = transform.FindChild("_guiTextObject").GetComponent<GUIText>();
		}
		mGUIText.text = TextUtil.FormatString(text, mGUIText, mRect);
		
		return this;
	}
    
    void LateUpdate ()
	{
		if(!Application.isPlaying) return;
	
		switch(state)
		{
		case State.Start:
			SetState(State.Hide);
            AdjustColor(0, 0);
			break;
		case State.Hide:
			// Keeps 90% of the current alpha each frame: from 0.5 toward 0 it goes 0.45, then
			// 0.405, and the fade ends once it is within 0.001.
			AdjustColor(alphaMin, 0.9f);
			break;
		case State.Show:
			AdjustColor(alphaMax, 0.9f);
			break;
		}
    }
	
	private void SetState(State state)
	{
		isAdjusting = true;
		this.state = state;
	}

    public bool AdjustColor(float alpha, float ratio)
    {
        if(!isAdjusting) return true;
		
		if(Mathf.Abs(alpha - color.a) < 0.001f)
		{
			isAdjusting = false;
			
			color.a = alpha;
            // Text alpha is double the background alpha, so the shown background alpha of 0.5
            // gives opaque text.
            textColor.a = alpha * 2;
			guiTexture.color = color;
            mGUIText.color = textColor;
			
			if(alpha < 0.05f)
			{
				mGUIText.enabled = false;
				guiTexture.enabled = false;
			}
			
			return true;
		} 
		
        color.a = color.a * ratio + alpha * (1 - ratio);
        textColor.a = color.a * 2;
		guiTexture.color = color;
        mGUIText.color = textColor;
		mGUIText.enabled = true;
		guiTexture.enabled = true;
		
		return false;
    }

    public UIPanel SetTextColor(int r, int g, int b)
    {
        colorSet = true;
        textColor = new Color(r / 255f, g / 255f, b / 255f);
        return this;
    }

	protected void AddDebugBorder(Rect rect)
    {
        GameObject newObject = new GameObject("_debugBorder");
        newObject.transform.parent = transform;
        newObject.transform.position = new Vector3(0, 0, 12);

        GUITexture guiTxt = newObject.AddComponent<GUITexture>();
        guiTxt.texture = MainScript.Instance.debugBorder;
		guiTxt.pixelInset = rect;
	}
	
    protected void RemoveDebugBorder()
    {
		try {
	        Transform trans = transform.FindChild("_debugBorder");
	        if(trans != null)
	        {
	            DestroyImmediate(trans.gameObject);
	        }
		} catch (MissingReferenceException) {
			print("ERROR: " + uiName);
		}
    }
    
    public override void ShowUI()
    {
        SetState(State.Show);
    }
    public override void HideUI()
    {
        SetState(State.Hide);
    }
}
