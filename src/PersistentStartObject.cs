/*
 * Keeps its GameObject alive across scene loads by calling DontDestroyOnLoad when it starts.
 */
using UnityEngine;

public class PersistentStartObject : MonoBehaviour 
{
	void Start () 
	{
		DontDestroyOnLoad(gameObject);
	}
}
