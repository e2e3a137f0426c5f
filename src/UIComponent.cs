/*
 * Forms the UI tree that the other components share. Parents keep a child list, ShowUI and HideUI
 * cascade down it, and click events climb it. Each level prefixes its own name in brackets, so the
 * root receives a full path. It also supplies lookup by name, child object creation, conversion of
 * screen ratios to a pixel rect, and a way to leave for another scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIComponent : MonoBehaviour {

    protected UIComponent uiParent;
    [HideInInspector]
    public Vector2 mPosRatio;
    [HideInInspector]
    public Vector2 mSizRatio;

    public string uiName = string.Empty;

    protected List<UIComponent> uiChildren = new List<UIComponent>();
	
    /// <summary>
    /// Links both ways; the parent link is the one OnClickEvent climbs.
    /// </summary>
    public void AddUIChild(UIComponent c){
        uiChildren.Add(c);
        c.SetUIParent(this);
    }

    public void RemoveUIChild(UIComponent c){
        uiChildren.Remove(c);
    }

    protected void AddUIChildrenFromTransform(){
        for(int i = 0; i < transform.childCount; i++){
            // Takes the UIComponent of each direct child object, in transform order.
            AddUIChild(transform.GetChild(i).GetComponent<UIComponent>());
        }
    }

    public void SetUIParent(UIComponent c){
        uiParent = c;
    }

    protected void DoButtonClick(){
        OnClickEvent(string.Empty);
    }

    /// <summary>
    /// Prepends this component's name. A level button named Level03 that sends an empty name passes
    /// [Level03] to its parent.
    /// </summary>
    public virtual void OnClickEvent(string name){
        if(uiParent != null){
            uiParent.OnClickEvent("["+ uiName +"]" + name);
        } else {
            Debug.LogError("!!! -- No Parent for Click Event[" + name + "] -- !!!");
        }
    }

    public virtual void BuildUI(){
		
    }

    public virtual void ClearUI(){
		
    }

    public virtual void ShowUI(){
        foreach(UIComponent c in uiChildren){
            c.ShowUI();
        }
    }

    public virtual void HideUI(){
        foreach(UIComponent c in uiChildren){
            c.HideUI();
        }
    }

    public virtual void FastHideUI(){
        // Disables every GUITexture and GUIText underneath at once, skipping the fades that HideUI
        // would run.
        foreach(GUITexture gti in gameObject.GetComponentsInChildren<GUITexture>()){
            gti.enabled = false;
        }
        foreach(GUIText gt in gameObject.GetComponentsInChildren<GUIText>()){
            gt.enabled = false;
        }
    }

    protected UIComponent GetUIComponentInChildren(string name){
        foreach(UIComponent c in uiChildren){
            if(c.uiName.Equals(name))
                return c;
        }
        return null;
    }

    /// <summary>
    /// Searches depth-first, starting with this component. The first match in child order wins, and
    /// null means no match.
    /// </summary>
    public UIComponent GetUIComponentInTree(string name){
        if(uiName.Equals(name))
            return this;
        UIComponent output;
        foreach(UIComponent c in uiChildren){
            output = c.GetUIComponentInTree(name);
            if(output != null)
                return output;
        }
        return null;
    }

    /// <summary>
    /// Zero x and y scale leaves any GUITexture on the object sized by its pixel inset, and zIndex
    /// becomes its z position.
    /// </summary>
    protected GameObject GetChildGameObject(string name, float zIndex){
        return new GameObject(name){ 
            transform = { 
                position = new Vector3(0f,0f,zIndex), 
                localScale = new Vector3(0f,0f,1f), 
                parent = transform 
            }
        };
    }

    protected Rect GetRect(Vector2 posRatio, Vector2 sizRatio){

        mPosRatio = posRatio;
        mSizRatio = sizRatio;

        Vector2 screen = MainScript.Instance.mScreen;
        float aspct = MainScript.Instance.mAspect;
        Rect rect = new Rect();
        // Height is also multiplied by mAspect. The position centres the rect on posRatio, with y
        // measured down from the top. For example, an 800 by 480 screen with aspect 1.5 and size
        // (0.1, 0.1) at (0.5, 0.25) gives an 80 by 72 rect at (360, 324).
        rect.size = new Vector2(sizRatio.x * screen.x, sizRatio.y * screen.y * aspct);
        rect.position = new Vector2(screen.x * posRatio.x - rect.size.x * 0.5f, screen.y - screen.y * posRatio.y - rect.size.y*0.5f);
        return rect;
    }

    protected void LoadLevel(string level){
        FastHideUI();
        MessagePrompt.Instance.ForcePrompt("LOADING...");
        FileHandler.Instance.SaveNewDataFile();
        // Restores normal time before loading, since the controller sets it to 0 while in-game
        // frames other than the start frame are open.
        Time.timeScale = 1f;
        Application.LoadLevel(level);
    }

}
