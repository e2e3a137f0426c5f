/*
 * Singleton that shows temporary on-screen text. ForcePrompt creates a GUIText child at a viewport
 * position. LateUpdate keeps each prompt fully visible for the first three quarters of its timer,
 * then fades it out while drifting it upward, and destroys it when the timer expires.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePrompt : MonoBehaviour
{
	private const bool DEBUG = false;
	
    private static MessagePrompt instance;
    
    private List<PromptObj> promptList = new List<PromptObj>();
    
    private MessagePrompt() { }
    
    private static Vector3 startPos = new Vector3(.5f, .75f, 10f);
    private static Vector3 finalPos = new Vector3(.5f, 1f, 10f);
    
    // Returns the instance of this singleton.
    public static MessagePrompt Instance
    {
        get
        {
            if(instance == null)
            {
				// Find the game object that has the MessagePrompt attached and return
				// that.
                instance = (MessagePrompt)FindObjectOfType(typeof(MessagePrompt));
				// The found instance survives scene loads; a MessagePrompt must already be in the
				// scene, since its gameObject is read directly.
				DontDestroyOnLoad(instance.gameObject);
			}

            return instance;
        }
    }
    
    public void ForcePrompt(string msg)
    {
        // Viewport position (0.5, 0.4) means horizontally centred and 40% up the screen; the
        // prompt lasts 5 seconds.
        promptList.Add( new PromptObj(gameObject, new Vector3(.5f, .4f, 10f), msg, 5f) );
    }
    
    public void AddPrompt(string msg)
    {
    }
    
    void LateUpdate ()
    {
        for(int i=0; i<promptList.Count; i++)
        {
            Timer t = promptList[i].timer;
            Transform trans = promptList[i].mTransform;
            
            // Timer ratio 0.875 gives a fade of 0.5 and so SetAlpha(0.5); ratio 1 gives
            // SetAlpha(0).
            float alpha = t.Ratio() < .75f ? 0f : (t.Ratio() - .75f) / .25f;
            
            if(t.Ratio() > .75f)
            {
                trans.position += Vector3.up * Time.deltaTime * .2f;
            }
            
            // The indexer returns a copy of the struct, so its color field is not stored back, but
            // the GUIText it references still receives the new color.
            promptList[i].SetAlpha(1 - alpha);
            
            if(t.Update(Time.deltaTime))
            {
                // Stepping i back keeps the loop from skipping the element that shifts into this
                // slot.
                promptList.RemoveAt(i--);
                DestroyImmediate(trans.gameObject);
            }
        }
    }
    
    struct PromptObj
    {
        public Transform mTransform;
        public Timer timer;
        public Vector3 startPos;
        public Color color;
        public GUIText mGuiText;
        
        public PromptObj(GameObject parent, Vector3 pos, string msg, float delay) {
            startPos = pos;
            
            color = new Color(1, 0, .5f);
            
            GameObject newObject = new GameObject("_msgPrompt[" + msg + "]");
            mTransform = newObject.transform;
            mTransform.position = startPos;
            mTransform.parent = parent.transform;
            
            mGuiText = newObject.AddComponent<GUIText>();
            mGuiText.text = msg;
            mGuiText.font = MainScript.Instance.defaultFont;
            // Scales size 32 by MainScript.Instance.mScreen.x over 1000, so a value of 1500 gives
            // 48.
            mGuiText.fontSize = (int)(32 * (MainScript.Instance.mScreen.x / 1000f));
            mGuiText.anchor = TextAnchor.MiddleCenter;
            mGuiText.alignment = TextAlignment.Center;
            mGuiText.color = color;
            
            timer = new Timer(delay);
        }
        
        public void SetAlpha(float alpha)
        {
            color.a = alpha;
            mGuiText.color = color;
        }
    }
}
