/*
 * Turns touch or left-mouse drags into input for the Player's PlinkController. A press starts a
 * drag on the TouchPad. While input is present, each fixed step passes the pad's delta for the
 * current end point to SetPathDelta. A release resets the pad and makes the player jump. Touch is
 * checked first, so mouse input is ignored in any frame with a touch.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	
    private Vector2 startPos;
    private Vector2 endPos;
    private Vector2 delta;
	private PlinkController plink;
    private TouchPadBehavior touchPad;
    /// <summary>
    /// Set in Update and read in FixedUpdate. It is cleared at the start of every frame and again
    /// on drag end, so no delta is sent after a release.
    /// </summary>
    private bool hasInput;
    
	// Use this for initialization
	void Start () {
		startPos = new Vector2();
		endPos = new Vector2();
		
		// Both lookups require the tagged objects and their components to exist when Start runs.
		plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
        touchPad = GameObject.FindGameObjectWithTag("TouchPad").GetComponent<TouchPadBehavior>();
	}
	
	// Update is called once per frame
	void Update () {
        
        hasInput = false;
        
        if(Input.touchCount > 0)
        {
            hasInput = true;
            Vector2 loc = Input.GetTouch(0).position;
            // Other touch phases, such as Stationary or Canceled, change nothing here, but
            // hasInput stays true, so FixedUpdate keeps sending a delta for the last end point.
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                StartDrag(loc.x, loc.y);
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                DoDrag(loc.x, loc.y);
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                EndDrag();
            }
        }
        else if(HasMouseInput())
        {
            hasInput = true;
            Vector3 pos = Input.mousePosition;
            
            // Mouse down occurs once for the initial press of the mouse button.
            if(Input.GetMouseButtonDown(0))
            {
                StartDrag(pos.x, pos.y);
            }
            // Drag occurs every frame the mouse is held down.
            else if(Input.GetMouseButton(0))
            {
                DoDrag(pos.x, pos.y);
            }
            // EndDrag occurs the frame the mouse button is released.
            else if(Input.GetMouseButtonUp(0))
            {
                EndDrag();
            }
		}
	}
	
	void FixedUpdate()
	{
        if(hasInput)
        {
            delta = touchPad.GetDelta(endPos);
            plink.SetPathDelta(delta);
        }
	}
    
    /// <summary>
    /// True on the press, hold or release frame of the left mouse button.
    /// </summary>
    private bool HasMouseInput()
    {
        if(Input.GetMouseButtonDown(0) ||
           Input.GetMouseButton(0) ||
           Input.GetMouseButtonUp(0))
        {
            return true;
        }
        return false;
    }
    
    private void StartDrag(float x, float y)
    {
        startPos.Set(Input.mousePosition.x, Input.mousePosition.y);
        endPos.Set(startPos.x, startPos.y);
        delta = Vector2.zero;
        touchPad.StartDrag(startPos);
    }
    
    private void DoDrag(float x, float y)
    {
        endPos.Set(Input.mousePosition.x, Input.mousePosition.y);
    }
    
    private void EndDrag()
    {
        hasInput = false;
        startPos.Set(0, 0);
        endPos.Set(0, 0);
        delta.Set(0, 0);
        touchPad.Reset();
        plink.Jump();
    }
}
