/*
 * Acts as the root of the UI tree, where every click path, key press and game event is turned into
 * action. It registers the inspector-listed frames as its children and keeps one current frame. It
 * switches frames by showing the named one and hiding all others, and in-game it pauses time
 * whenever the start frame is not shown. Click paths arrive fully bracketed from the components
 * below and are matched in lowercase. Game events come in through OnGameEvent, and back keys and
 * several dialogs return to the current frame's fallback.
 */
using UnityEngine;

public class UIController : UIComponent {

    [System.Serializable]
    public struct UI{
        public string name;
        public UIFrame uiFrame;
    }

    public UIFrame startFrame;
    public bool showOnStart;
    public bool inGame;
    public UI[] uiFrames;
    private UIFrame currentFrame;

    public Texture touchPadTexture;

    private PlinkController plink;

    private static UIController instance;
    /// <summary>
    /// Looks up the scene's controller lazily and caches it on first access.
    /// </summary>
    public static UIController Instance {
        get {
            if(instance == null)
                instance = (UIController) FindObjectOfType(typeof(UIController));
            return instance;
        }
    }

    private UIController() {
    }

    void Awake()
    {
        // Making each frame a child lets clicks climb to this controller and lets SetCurrentFrame
        // find frames by uiName.
        foreach(var ui in uiFrames){
            AddUIChild(ui.uiFrame);
        }
        currentFrame = startFrame;
        if(showOnStart)
            ShowCurrentFrame();

        // Requires an object tagged Player that holds a PlinkController, because the shop and
        // purchase cases read its lives.
        plink = GameObject.FindWithTag("Player").GetComponent<PlinkController>();
    }

    void Start(){
        Awake();

        GiftizTextures giftizTex = GetComponent<GiftizTextures>();

        if(giftizTex != null){
            // When a GiftizTextures component is present, gives the Giftiz element the texture it
            // chooses.
            GetUIComponentInTree("Giftiz").guiTexture.texture = giftizTex.GetGiftizButtonTexture();
        }

        UIComponent orbCtrUI = GetUIComponentInTree("OrbCount");

        if(orbCtrUI != null){
            UIPanel panel = orbCtrUI.GetComponent<UIPanel>();
            // When an OrbCount panel exists, shows the orb total as 0 out of the number of
            // OrbBehavior objects in the scene.
            panel.SetText("0 / " + FindObjectsOfType(typeof(OrbBehavior)).Length);
            panel.SetTextColor(255,255,100);
        }

        MainScript.Instance.RunStartUIFunctions();

    }

    public void ShowStartFrame(){
        if(currentFrame == startFrame)
            startFrame.ShowUI();
    }

    public void ShowCurrentFrame(){
        if(currentFrame != null)
            currentFrame.ShowUI();

    }

    public override void BuildUI(){
        foreach(var ui in uiFrames){
            ui.uiFrame.BuildUI();
        }
    }

    public override void ClearUI(){
        foreach(var ui in uiFrames){
            ui.uiFrame.ClearUI();
        }
    }

    void Update(){
        if(Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Space)){
            OnKeyEvent("backbutton");
        }
    }

    public override void OnClickEvent(string name){

        print("OnClickEvent: " + name);

        // Cases are lowercase paths built while the click climbed the tree. A toggle named
        // Graphics in frame Settings that reports [Up] arrives as [Settings][Graphics][Up] and
        // matches [settings][graphics][up]. Paths that match no case are ignored.
        switch(name.ToLower()){

        case "[main][play]":
            SetCurrentFrame("Levels");
            break;
		
        case "[main][shop]":
            SetCurrentFrame("Connect");
            PurchaseHandler.Instance.QueryInventory();
            break;

        case "[main][exit]":
            SetCurrentFrame("Exit");
            break;
		
        case "[main][about]":
            SetCurrentFrame("About");
            break;

        case "[main][settings]":
            SetCurrentFrame("Settings");
            break;

        case "[main][giftiz]":
            GiftizBinding.buttonClicked();
            GetUIComponentInTree("Giftiz").ShowUI();
            break;
			
        case "[about][back]":
            SetCurrentFrame("Main");
            break;

        case "[exit][no]":
            SetCurrentFrame("Main");
            break;

        case "[exit][yes]":
            Application.Quit();
            break;

        // The suffix is the side the toggle had before it flipped, as UIButtonToggle reports it.
        // So [down] passes true and [up] passes false.
        case "[settings][graphics][down]":
            MainScript.Instance.SetGraphics(true);
            break;

        case "[settings][graphics][up]":
            MainScript.Instance.SetGraphics(false);
            break;

        case "[settings][fps][down]":
            MainScript.Instance.SetFPS(true);
            break;

        case "[settings][fps][up]":
            MainScript.Instance.SetFPS(false);
            break;

        case "[settings][righthanded][down]":
            MainScript.Instance.SetRightHanded(true);
            break;

        case "[settings][righthanded][up]":
            MainScript.Instance.SetRightHanded(false);
            break;

        case "[levels][back]":
            SetCurrentFrame("Main");
            break;

        case "[settings][back]":
            SetCurrentFrame("Main");
            break;

        case "[rate][yes]":
            MainScript.Instance.AcceptedRate();
            ShowFallbackFrame();
            break;

        case "[rate][no]":
            MainScript.Instance.CancelledRate();
            ShowFallbackFrame();
            break;

        case "[shop][revive_2]":
            PurchaseHandler.Instance.Purchase("revive_2");
            break;
		
        case "[shop][revive_5]":
            PurchaseHandler.Instance.Purchase("revive_5");
            break;

        case "[shop][revive_10]":
            PurchaseHandler.Instance.Purchase("revive_10");
            break;
			
        case "[shop][back]":
            // Without lives, leaving the shop enters the LevelFailed flow instead of returning to
            // the fallback.
            if(plink.HasLives() == false){
                OnGameEvent ("LevelFailed");
            } else {
                ShowFallbackFrame();
            }
            break;
			
        case "[noshop][back]":
            ShowFallbackFrame();
            break;			

        case "[main][volume][up]":
        case "[menu][volume][up]":
            MainScript.Instance.SetVolume(false);
            break;
		
        case "[main][volume][down]":
        case "[menu][volume][down]":
            MainScript.Instance.SetVolume(true);
            break;
			
        case "[main][pause]":
            SetCurrentFrame("Menu");
            break;

        case "[menu][resume]":
            SetCurrentFrame("Main");
            break;

        case "[menu][restart]":
            // Reloads the scene that is currently loaded; LoadLevel saves data and unpauses first.
            LoadLevel(Application.loadedLevelName);
            break;

        case "[menu][main]":
            SetCurrentFrame("MenuExit");
            break;

        case "[menu][shop]":
            SetCurrentFrame("Connect");
            PurchaseHandler.Instance.QueryInventory();
            break;
			
        case "[menuexit][yes]":
            LoadLevel("IntroScene01");
            break;

        case "[menuexit][no]":
            SetCurrentFrame("Menu");
            break;

        case "[levelcomplete][menu]":
            LoadLevel("IntroScene01");
            break;

        case "[levelcomplete][next]":
            LoadLevel(MainScript.Instance.nextLevel.sceneName);
            break;

        case "[levelcomplete][replay]":
            LoadLevel(Application.loadedLevelName);
            break;

        case "[levelfailed][menu]":
            LoadLevel("IntroScene01");
            break;

        case "[levelfailed][revive]":
            SetCurrentFrame("RevivePanel");
            break;

			
        case "[levelfailed][failshop]":
            SetCurrentFrame("Connect");
            PurchaseHandler.Instance.QueryInventory();
            break;


        case "[levelfailed][replay]":
            LoadLevel(Application.loadedLevelName);
            break;

        case "[revivepanel][yes]":
            MainScript.Instance.ConsumeRevive();		
            SetCurrentFrame("Main");
            break;

        case "[revivepanel][no]":
            ShowFallbackFrame ();
            break;

        }

    }


    public void OnKeyEvent(string name){
        print("OnKeyEvent(" + name + ")");
        // Only backbutton is handled. Update sends it for Escape or Space, and it returns to the
        // current frame's fallback.
        switch(name.ToLower()){

	case "backbutton":
		ShowFallbackFrame();
		break;
	}
}

public void OnGameEvent(string name){
        print("OnGameEvent(" + name + ")");
        switch(name.ToLower()){

	case "levelcomplete":
		SetCurrentFrame("LevelComplete");
		break;

        case "levelfailed":
            // The frame is shown first because ShowUI cascades to all of its children; hiding
            // single elements afterwards keeps them hidden. Without revives, the revive button and
            // its count are hidden. Otherwise the shop entry is hidden and the revive count is
            // written into the ReviveButtonText panel.
            SetCurrentFrame("LevelFailed");
            if (MainScript.Instance.revives < 1){
			
                GetUIComponentInTree("Revive").HideUI();
                GetUIComponentInTree("ReviveButtonText").HideUI();
            } else {
                GetUIComponentInTree("FailShop").HideUI();
                ((UIPanel)GetUIComponentInTree("ReviveButtonText")).SetText(string.Empty + MainScript.Instance.revives);
            }
            break;

        case "purchasesucceeded":
            // A purchase leaves the current frame only when it restored lives; otherwise the
            // player stays where they are.
            if(plink.HasLives()){
                ShowFallbackFrame();
            }
            break;

        case "purchasefailed":
            ShowFallbackFrame();
            break;

        case "consumesucceeded":
            // If the player still has no lives after consuming, the failure screen is shown again.
            if(!plink.HasLives()){
                OnGameEvent ("LevelFailed");
            }
            break;

        case "consumefailed":
            break;

        // These events are the results of QueryInventory: a successful query opens Shop and a
        // failed one opens NoShop.
        case "inventorysucceeded":
            SetCurrentFrame("Shop");
            break;
		
        case "inventoryfailed":
            SetCurrentFrame("NoShop");
            break;
		
        case "rateapp":
            SetCurrentFrame("Rate");
            break;
        }
    }

    private void SetCurrentFrame(string name){

        // Switching to the frame that is already current does nothing, so no fade restarts. Names
        // compare case-sensitively here, unlike the lowercased click paths.
        if(currentFrame.uiName.Equals(name)){
            return;
        }

        // In-game, only the start frame runs at normal speed; any other frame pauses time with a
        // timeScale of 0.
        if(inGame){
            if(name.Equals(startFrame.uiName))
                Time.timeScale = 1f;
            else
                Time.timeScale = 0f;
        }

        // Every child other than the named one fades out. If no child matches, all are hidden and
        // currentFrame keeps its old value. The cast requires the matching child to be a UIFrame.
        foreach(UIComponent c in uiChildren){
            if(c.uiName.Equals(name)){
                c.ShowUI();
                currentFrame = (UIFrame) c;
            } else {
                c.HideUI();
            }
        }
    }

    private void ShowFallbackFrame()
    {
        if (currentFrame != null)
        {
            // If the fallback is the current frame itself, SetCurrentFrame returns at once.
            SetCurrentFrame(currentFrame.fallbackFrame.uiName);
        }
    }
}
