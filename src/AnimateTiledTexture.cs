using UnityEngine;
using System.Collections;
 
class AnimateTiledTexture : MonoBehaviour 
{
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10f;
 
    private int index;
	
	void Start ()
	{
		StartCoroutine(updateTiling());
        // Set the tile size of the texture (in UV units), based on the rows and columns
        Vector2 size = new Vector2 (1f / columns, 1f / rows);
        renderer.sharedMaterial.SetTextureScale ("_MainTex", size);
	}
	
	IEnumerator updateTiling()
	{
		while(true)
		{
			if(++index >= rows*columns)
			{
				index = 0;
			}
		
	        // Split into x and y indexes
	        Vector2 offset = new Vector2 ((float)index / columns - (index / columns),
	                                      (float)(index/columns) / rows);
	
	        renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
			yield return new WaitForSeconds(1f / framesPerSecond);
		}
	}
}
