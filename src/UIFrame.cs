/*
 * Builds a frame's content from inspector-described buttons, toggles and panels. It creates one
 * child object per entry and registers each as a UI child, so ShowUI, HideUI and clicks pass
 * through this frame. In Awake it adopts whatever UI objects already sit under it in the
 * hierarchy. BuildUI starts with ClearUI, which destroys every child object.
 */
using UnityEngine;

public class UIFrame : UIComponent {

    [System.Serializable]
    public struct Button{
        public string name;
        public Texture texture;
        public Vector2 sizeRatio;
        public Vector2 positionRatio;
    }

    [System.Serializable]
    public struct Panel{
        public string name;
        public string text;
        public Texture texture;
        public Vector2 sizeRatio;
        public Vector2 positionRatio;
    }

    /// <summary>
    /// The frame the controller returns to on back and after several dialog outcomes.
    /// </summary>
    public UIFrame fallbackFrame;

    [System.Serializable]
    public struct Toggle{
        public string name;
        public Texture textureUp;
        public Texture textureDown;
        public Vector2 sizeRatio;
        public Vector2 positionRatio;
        public string globalSwitch;
    }

    public Button[] buttons;
    public Toggle[] toggles;
    public Panel[] panels;
	
    void Awake(){
        // Picks up prebuilt children, so frames laid out in the scene work without calling
        // BuildUI.
        AddUIChildrenFromTransform();
    }

    public override void BuildUI(){
        ClearUI();
        // Build Buttons
        for(int i = 0; i < buttons.Length; i++){
            Button button = buttons[i];
            GameObject go = GetChildGameObject("_button[" + button.name + "]", 1f);
            UIButton uiButton = go.AddComponent<UIButton>();
            uiButton.InitializeButton(button.name, button.texture, button.positionRatio, button.sizeRatio);
            AddUIChild(uiButton);
        }
        // Build Toggles
        for(int i = 0; i < toggles.Length; i++){
            Toggle toggle = toggles[i];
            GameObject go = GetChildGameObject("_button[" + toggle.name + "]", 1f);
            UIButtonToggle uiToggle = go.AddComponent<UIButtonToggle>();
            uiToggle.InitializeButtonToggle(toggle.name, toggle.globalSwitch, toggle.textureUp, toggle.textureDown, toggle.positionRatio, toggle.sizeRatio);
            AddUIChild(uiToggle);
        }
        // Build Panels
        for(int i = 0; i < panels.Length; i++){
            Panel panel = panels[i];
            // Panels get z values from 0 up to just under 0.9 in list order; three panels get 0,
            // 0.3 and 0.6. All of them stay under the buttons and toggles at z 1.
            GameObject go = GetChildGameObject("_panel[" + panel.name + "]", 0f + 0.9f * ((float) i / panels.Length));
            UIPanel uiPanel = go.AddComponent<UIPanel>();
            uiPanel.InitializePanel(panel.name, panel.text, panel.texture, panel.positionRatio, panel.sizeRatio);
            AddUIChild(uiPanel);
        }
    }

    public override void ClearUI(){
        while(transform.childCount > 0){
            // DestroyImmediate removes the child at once so childCount drops. With a deferred
            // Destroy, this loop would never end.
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

	
}
