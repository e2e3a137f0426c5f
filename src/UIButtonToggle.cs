/*
 * Implements a two-sided toggle button that animates its size. Update maps mouse input to states,
 * and LateUpdate eases the scale through UIBehavior toward each state's target. A completed click
 * reports [Up] or [Down] to the parent and flips the texture. toggleState remembers the current
 * side, so a press cancelled by releasing off the button returns to it. ShowUI can seed that side
 * from a named global value before growing the button in.
 */
using UnityEngine;

public class UIButtonToggle : UIComponent {
	
    public enum State{Idle, Init, Up, Over, Down, End, Clicked};
	
    protected UIBehavior uiBehavior;
    protected State state;
    /// <summary>
    /// Holds the last settled side, Up or Down. Only SetState and ShowUI change it.
    /// </summary>
    protected State toggleState = State.Up;
    protected float scale;
    private float sclMax = 1f;
    private float sclMin = 0.8f;
    private bool isScaling = true;

    [HideInInspector]
    public Texture textureUp;
    [HideInInspector]
    public Texture textureDown;

    public string globalSwitch = string.Empty;


    protected virtual void Awake(){
        uiBehavior = GetComponent<UIBehavior>();
        scale = 0f;
        SetState(State.Idle);
    }

    public void InitializeButtonToggle(string name, string globalSwitch, Texture textureUp, Texture textureDown, Vector2 posRatio, Vector2 sizeRatio){
        uiName = name;
        this.globalSwitch = globalSwitch;
        this.textureUp = textureUp;
        this.textureDown = textureDown;
        var gti = gameObject.AddComponent<GUITexture>();
        gti.texture = textureUp;
        var uib = gameObject.AddComponent<UIBehavior>();
        uib.posRatio = posRatio;
        uib.sizeRatio = sizeRatio;
        uib.ReScaleAtCenter();
        // Stores the reference here because Awake ran during AddComponent, before this UIBehavior
        // existed.
        uiBehavior = uib;
    }

    void LateUpdate() {
        switch (state)
        {
        case State.Idle:
            AdjustScale(0f, 0f);
            break;
        case State.Init:
            // After growing in, returns to the remembered side, and SetState applies that side's
            // texture.
            if (AdjustScale(sclMax, 0.9f)) {
                SetState(toggleState);
            }
            break;
        case State.Up:
        case State.Down:
            AdjustScale(sclMax, 0.9f);
            break;
        case State.Over:
            AdjustScale(sclMin, 0.9f);
            break;
        case State.Clicked:
            // Shrinks fully, then reports the side held before the click and switches to the other
            // side. A toggle named Graphics that was Up thus hands [Graphics][Up] to its parent
            // and turns Down.
            if (AdjustScale(0f, 0.5f))
            {
                if(toggleState == State.Up){
                    OnClickEvent("[Up]");
                    SetState(State.Down);
                } else if(toggleState == State.Down){ 
                    OnClickEvent("[Down]");
                    SetState(State.Up);
                }
            }
            break;
        case State.End:
            if (AdjustScale(0f, 0.7f))
            {
                SetState(State.Idle);
            }
            break;
        }
		
    }

    void Update () {
        // Automatically unclicked
        if(state != State.Init && 
           state != State.Up && 
           state != State.Over &&
           state != State.Down)
            return;
		
        // Uses the same press, drag and release mapping as the level button, but cancelling
        // restores toggleState rather than Up, and the Down state also accepts input.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {

            if (guiTexture.HitTest(Input.mousePosition)) {
                SetState(State.Over);
            } else {
                SetState(toggleState);
            }
        }
        else if (Input.GetMouseButtonUp(0)) {

            if (guiTexture.HitTest(Input.mousePosition)) {
                SetState(State.Clicked);
            } else {
                SetState(toggleState);
            }
        }
    }

    public virtual void SetState(State state){
        this.state = state;
        isScaling = true;
        // Only Up and Down change the texture and the remembered side. Passing states such as
        // Init, Over and Clicked leave both alone.
        if(state == State.Up){
            guiTexture.texture = textureUp;
            toggleState = state;
        } else if(state == State.Down) {
            guiTexture.texture = textureDown;
            toggleState = state;
        }
    }

    protected bool AdjustScale(float scl, float ratio) {

        if(!isScaling)
            return true;

        // Snaps to the target once within 0.001 and clears isScaling, so later calls return true
        // at once until SetState re-arms it.
        if (Mathf.Abs(scl - scale) < 0.001f) {
            isScaling = false;
            scale = scl;
            uiBehavior.SetScaleRatioCentered(scale);
            return true;
        }

        // Each call keeps ratio of the old scale. Growing from 0 to 1 at 0.9 gives 0.1, 0.19,
        // 0.271 and so on, while Idle's ratio of 0 jumps straight to the target.
        scale = scale * ratio + scl * (1f - ratio);
        uiBehavior.SetScaleRatioCentered(scale);
        return false;
    }

    public override void ShowUI(){

        if(globalSwitch.Length > 0){
            // A true global value selects Up. The texture is set directly here because
            // SetState(Init) below leaves the texture untouched.
            toggleState = (MainScript.Instance.GetGlobalValue(globalSwitch))? State.Up : State.Down;
            if(toggleState == State.Up)
                guiTexture.texture = textureUp;
            else
                guiTexture.texture = textureDown;
        }

        SetState(State.Init);
    }
	
    public override void HideUI(){
        SetState(State.End);
    }

}
