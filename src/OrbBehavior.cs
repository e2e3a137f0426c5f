/*
 * An orb to collect. Each orb adds itself to the level's total on Awake; the first touch by the
 * player counts it on MainScript, shows "k / N" on the OrbCount panel and removes the orb.
 */
using UnityEngine;

public class OrbBehavior : MonoBehaviour {
	private bool isCollected;

	void Awake () {
		MainScript.Instance.orbTotal++;
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (isCollected || other.GetComponent<PlinkController> () == null) return;
		isCollected = true;
		MainScript main = MainScript.Instance;
		main.orbCount++;
		UIPanel panel = UIController.Instance.GetUIComponentInTree ("OrbCount") as UIPanel;
		panel.SetText (main.orbCount + " / " + main.orbTotal);
		Destroy (gameObject);
	}
}
