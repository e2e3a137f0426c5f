/*
 * Lets one call build or clear every UIComponent on the same object, even in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class UIBuilder : MonoBehaviour {
	public void BuildUI(){
		foreach(UIComponent ui in GetComponents<UIComponent>()){
			ui.BuildUI();
		}
	}
	
	public void ClearUI(){
		foreach(UIComponent ui in GetComponents<UIComponent>()){
			ui.ClearUI();
		}
	}
}
