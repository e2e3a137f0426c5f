/*
 * Draws the player's predicted aim path with a LineRenderer and a pool of particle objects. Start
 * builds pathCount particles under a new "__PathParent" object, with size and tint fading along
 * the index, and a line with pathCount vertices. SetPath stores the vector and the mode.
 * LateUpdate then redraws every frame until ClearPath hides everything and stops drawing.
 */
using UnityEngine;

public class PathController : MonoBehaviour
{
	public GameObject pathPrefab;
	private GameObject[] pathParticles;
	private GameObject pathParent;

	public GameObject lineRendererObject;
	private LineRenderer mLineRenderer;

	public int pathCount = 50;

	private Vector2 pathVec;
	private bool isGravity;
	private bool isDrawing;

	void Start() 
	{
		pathParent = new GameObject("__PathParent");

		pathParticles = new GameObject[pathCount];
		for(var i = 0; i < pathCount; i++) 
		{
			var path = (GameObject)Instantiate(pathPrefab); 

			// Scale and Color of Particles
			var s = ((float)(pathCount - i) / pathCount) * 0.5f + 1.1f;
			path.transform.localScale = new Vector3(s, s, 0f);

			// 0.5f ~ 0f
			var c = Mathf.Pow(0.5f - (float)i / pathCount * 0.5f, 2f);
			var newColor = new Color(c, 1.0f - c, 1f, c);
			path.renderer.material.SetColor("_TintColor", newColor);

			path.transform.parent = pathParent.transform;
			pathParticles[i] = path;
		}

		mLineRenderer = ((GameObject)Instantiate(lineRendererObject)).GetComponent<LineRenderer>();
		// The vertex count and the particle array are sized once here, from pathCount at Start.
		mLineRenderer.SetVertexCount ( pathCount );
		mLineRenderer.transform.parent = pathParent.transform;
		ClearPath();
	}

	void LateUpdate() 
	{
		if ( ! isDrawing ) return;
		if ( this.isGravity )
		{
			DrawGravityPath( pathVec );
		}
		else
		{
			DrawStraightPath( pathVec );
		}
	}

	public void SetPath( Vector2 vec , bool useGravity )
	{
		this.isDrawing = true;
		this.pathVec = vec;
		this.isGravity = useGravity;
	}

	public void DrawGravityPath( Vector2 vec )
	{
		var startV3 = transform.position;
		// This needs a Rigidbody2D on the same object.
		var accumVel = new Vector2( this.rigidbody2D.velocity.x , this.rigidbody2D.velocity.y );
		// The first step is vec × 0.0004 + velocity × 0.02, and gravity × 0.00021 is added to it
		// after each vertex. Vertex i sits at start + the current step × i.
		var acNormal = new Vector2( vec.x , vec.y ) * 0.0004f;
		acNormal += accumVel * 0.02f;
		for ( int i = 0; i < pathCount; i++ ) 
		{
			var stepV3 = new Vector3( acNormal.x , acNormal.y , 0f );
			acNormal.x += Physics2D.gravity.x * 0.00021f;
			acNormal.y += Physics2D.gravity.y * 0.00021f;
			mLineRenderer.SetPosition( i , startV3 + stepV3 * i );
		}
		mLineRenderer.renderer.enabled = true;

		// Render Paricles
		for(var i = 0; i < 3; i++) {
			pathParticles[i].transform.position = startV3;
			pathParticles[i].renderer.enabled = true;
		}
	}

	public void DrawStraightPath( Vector2 vec )
	{
		var startV3 = transform.position;
		// Vertex i is at start + vec × 0.00014 × i. For example, vec (1000,0) puts vertex 49 about
		// 6.86 units to the right.
		var acNormal = new Vector3( vec.x , vec.y , 0f ) * 0.00014f;
		for ( int i = 0; i < pathCount; i++ ) 
		{
			mLineRenderer.SetPosition( i , startV3 + acNormal * i );
		}
		mLineRenderer.renderer.enabled = true;

		// Render Paricles
		for(var i = 0; i < 3; i++) {
			pathParticles[i].transform.position = startV3;
			pathParticles[i].renderer.enabled = true;
		}
	}
	
	// Clear the Path of Plink
	public void ClearPath()
	{
		// Clear Paricles
		for(var i = 0; i < pathCount; i++) {
			// Every pooled particle is hidden, not just the three that the draw methods show.
			pathParticles[i].renderer.enabled = false;
		}

		// Clear LineRenderer
		mLineRenderer.renderer.enabled = false;

		// Stop Drawing
		isDrawing = false;
	}
}
