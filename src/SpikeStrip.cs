/*
 * Lays out a row of spike objects between two marker children, plus a matching collider that kills
 * the player on contact. Start finds the parts and hides the markers. BuildEntity runs Start
 * again, measures the span, fits the collider to it, clears old spikes and spawns new ones.
 */
using UnityEngine;

public class SpikeStrip : BaseEntity {
    public GameObject spikePrefab;

    private Transform startP; private Transform endP;
    private BoxCollider2D mCollider;
    private float distance;

    private PlinkController plink;

    ///////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start () {
        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
        
        mCollider = transform.FindChild("Collider").GetComponent<BoxCollider2D>();
        AddCollisionEvent(mCollider.gameObject);

        startP = transform.FindChild("StartPoint");
        endP = transform.FindChild("EndPoint");

        startP.renderer.enabled = false;
        endP.renderer.enabled = false;
    }

    public override void BuildEntity() {
        // Start supplies the references used below, and the markers are shown again while
        // building.
        Start();
        startP.renderer.enabled = true;
        endP.renderer.enabled = true;

        Vector3 dir = (endP.position - startP.position);
        distance = dir.magnitude;
        dir.Normalize();

        mCollider.transform.position = startP.position + dir*distance*0.5f;
        mCollider.transform.right = dir;
        // When the strip points exactly along negative x, the collider is turned 180 degrees about
        // its x axis. This changes its up direction, which the offset and the spike facing below
        // both use.
        if (dir.x == -1) {
            mCollider.transform.Rotate(180f, 0f, 0f);
        }
        mCollider.transform.position += mCollider.transform.up*0.25f;
        // The collider is 0.5 shorter than the span and 0.5 thick, and sits 0.25 along its up
        // direction.
        mCollider.transform.localScale = new Vector3(distance-0.5f, 0.5f, 1);

        ClearEntity();

        Transform spikeParent = new GameObject("_SpikeParent").transform;
        spikeParent.parent = transform;

        // Places one spike per whole unit, spread out to fill the full span. For distance 4.5, rat
        // is 0.5, dst is 4 and dispRat is 1.125, so spikes sit at 0.5625, 1.6875, 2.8125 and
        // 3.9375 and are scaled by 1.25. For a span under 1 unit, dst is 0 and no spike is made.
        float rat = distance%1;
        float dst = (int)distance;
        float dispRat = 1+rat/dst;

        for(int s = 0; s < (int)dst; ++s) {
            Transform spike = ((GameObject)Instantiate(spikePrefab)).transform;
            spike.position = startP.position + dir*(s+0.5f)*dispRat;
            spike.forward = mCollider.transform.up;

            spike.localScale = new Vector3(1+rat*0.5f, 1+rat*0.5f, 2);

            spike.parent = spikeParent;
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    public override void ClearEntity() {
        Transform spikeParent = transform.FindChild("_SpikeParent");
        if (spikeParent != null) {
            DestroyImmediate(spikeParent.gameObject);
        }
    }

    public override void OnCollisionEvent(ColliderCallback.Type type, Collider2D mCollider, Collision2D collision) {
        if (type == ColliderCallback.CollisionEnter && collision.gameObject == plink.gameObject) {
            plink.Kill();
        }
    }
}
