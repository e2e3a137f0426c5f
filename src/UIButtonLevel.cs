/*
 * Drives a numbered level button that fades in and out rather than resizing. Update turns mouse
 * input into states, and LateUpdate moves the button and label alpha a step toward each state's
 * target every frame. A completed click fades the button to nothing before it reports the click to
 * the parent. InitializeButton builds the texture, the layout and a child label object; Start
 * later finds that label by name and rescales it. SetState re-arms the fade, so a new target takes
 * effect on the next LateUpdate.
 */
using UnityEngine;

public class UIButtonLevel : UIComponent {
	
    public enum State{Idle, Init, Up, Over, Down, End, Clicked}
    protected State state;
    protected float scale;
    /// <summary>
    /// Despite the names, these are the alpha targets for the Up and Over states. The label alpha
    /// is twice these, so 0.5 and 0.3 give 1.0 and 0.6.
    /// </summary>
    private float sclMax = 0.5f;
    private float sclMin = 0.3f;
    private bool isScaling = true;
	
    protected UIBehavior uiBehavior;
	
    // Button Alpha
    private float alphaMin;
    private float alphaMax = 0.5f;
    private Color color = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color textColor = new Color(1f, 1f, 1f);
    private bool isAdjusting = true;

    public float txtScale = 0.8f;
    private float fontSize = 1f;

    [HideInInspector]
    public Rect mRect;
    private GUIText mGUIText;

    protected virtual void Awake(){
        uiBehavior = GetComponent<UIBehavior>();
        scale = 0f;
        SetState(State.Idle);
    }

    private void Start(){
    
        // Replaces the rect computed in InitializeButton with the texture's pixel inset, and
        // FormatString then fits the label text to it.
        mRect = guiTexture.pixelInset;

        // Relies on the child named _guiTextObject that InitializeButton creates. It must be found
        // before AdjustColor below, because AdjustColor writes its color.
        mGUIText = transform.FindChild("_guiTextObject").GetComponent<GUIText>();
        mGUIText.text = TextUtil.FormatString(mGUIText.text, mGUIText, mRect);
        mGUIText.fontSize = (int) (mGUIText.fontSize * txtScale);
        fontSize = mGUIText.fontSize;

        // A ratio of 0 jumps the alpha straight to alphaMax in one call. The first Idle LateUpdate
        // then drops it to 0, so the button stays invisible until ShowUI starts Init.
        AdjustColor(alphaMax, 0f);
    }

    public void InitializeButton(string name, int index, Texture texture, Font font, Color color, Vector2 posRatio, Vector2 sizeRatio){

        textColor = color;

        transform.position = Vector3.zero;
        uiName = name;

        var gti = gameObject.AddComponent<GUITexture>();
        gti.texture = texture;

        var uib = gameObject.AddComponent<UIBehavior>();
        uib.posRatio = posRatio;
        uib.sizeRatio = sizeRatio;
        uib.ReScaleAtCenter();

        mRect = GetRect(posRatio, sizeRatio);

        // The label is a separate child placed one unit further along z and carrying the level
        // number. Its font size comes from the rect height before FormatString fits the text.
        GameObject gto = new GameObject("_guiTextObject");
        gto.transform.position = transform.position + new Vector3(0f, 0f, 1f);
        gto.transform.parent = transform;
        GUIText gt = gto.AddComponent<GUIText>();
        gt.color = textColor;
        gt.text = string.Empty + index;
        gt.anchor = TextAnchor.MiddleCenter;
        gt.alignment = TextAlignment.Center;
        gt.font = font;
        gt.fontStyle = FontStyle.Bold;
        gt.fontSize = (int) mRect.size.y;
        gt.text = TextUtil.FormatString(gt.text, gt, mRect);
        gt.lineSpacing = 1.5f;
    }

    void LateUpdate() {
        // Init fades in to sclMax and then settles in Up. Clicked and End both fade out to 0
        // before going Idle, and only Clicked then fires the click, so the parent hears of it
        // after the button has vanished.
        switch (state) {
        case State.Idle:
            AdjustScale(0f, 0f);
            break;
        case State.Init:
            if (AdjustScale(sclMax, 0.8f)) {
                SetState(State.Up);
            }
            break;
        case State.Up:
            AdjustScale(sclMax, 0.8f);
            break;
        case State.Over:
            AdjustScale(sclMin, 0.8f);
            break;
        case State.Clicked:
            if (AdjustScale(0f, 0.8f)) {
                SetState(State.Idle);
                DoButtonClick();
            }
            break;
        case State.End:
            if (AdjustScale(0f, 0.8f)) {
                SetState(State.Idle);
            }
            break;
        }
		
    }

	void Update () {
        // Automatically unclicked
        if(state != State.Init && state != State.Up && state != State.Over)
            return;
		
        // Holding the mouse on the button dims it to Over, and moving off restores Up. Releasing
        // over it starts the Clicked fade. Because SetState runs every frame while the button is
        // held, the fade keeps being re-armed.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {
			
            if (guiTexture.HitTest(Input.mousePosition)) {
                SetState(State.Over);
            } else {
                SetState(State.Up);
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
			
            if (guiTexture.HitTest(Input.mousePosition)) {
                SetState(State.Clicked);
            } else {
                SetState(State.Up);
            }
        }
    }


    public virtual void SetState(State state){
        this.state = state;
        // Re-arming isAdjusting is what lets AdjustColor work again after it has settled. Left
        // false, the new state's target would never be applied.
        isScaling = true;
        isAdjusting = true;
    }

    /// <summary>
    /// Works on alpha only: the scale target is passed on to AdjustColor as an alpha target.
    /// </summary>
    protected bool AdjustScale(float scl, float ratio) {
        return AdjustColor(scl, ratio);
    }

    private bool AdjustColor(float alpha, float ratio)
    {
        if (!isAdjusting)
        {
            return true;
        }

        if (Mathf.Abs(alpha - color.a) < 0.001f)
        {
            isAdjusting = false;
            color.a = alpha;
            textColor.a = alpha*2f;
            guiTexture.color = color;
            mGUIText.color = textColor;
            return true;
        }

        // This is an exponential approach in which each call keeps ratio of the old alpha. Fading
        // from 0.5 to 0 at 0.8 gives 0.4, 0.32, 0.256 and so on, until the value is within 0.001
        // and the branch above snaps it and reports done.
        color.a = color.a * ratio + alpha * (1f - ratio);
        textColor.a = color.a*2f;
        guiTexture.color = color;
        mGUIText.color = textColor;

        return false;
    }

    public override void ShowUI(){
        SetState(State.Init);
    }
	
    public override void HideUI(){
        SetState(State.End);
    }

}
