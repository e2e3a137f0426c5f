/*
 * A powered portal that sends rigidbodies to exitPortal. It keeps each body's offset from the
 * portal, rotates the body by the angle between the two portals' up directions, and reflects and
 * then rotates its velocity. Its collider becomes a trigger at full power and solid at zero power.
 * A short timer on each portal stops a body from being sent straight back.
 */
using UnityEngine;

public class Teleportal : PoweredEntity {

    Transform origin;
    Transform graphic;
    ParticleSystem particles;

    Vector2 norm;
    Timer timer;
    float angleDif;

    public AudioClip clip;

    public Teleportal exitPortal;

    private Vector3 tempVec3 = new Vector3();

    // Use this for initialization
    void Start () {
        origin    = transform.FindChild("Origin");
        graphic   = transform.FindChild("Graphic");
        particles = GetComponentInChildren<ParticleSystem>();

        timer = new Timer(0.05f);

        if (exitPortal == null) {
            // Without an exit, the portal links to itself.
            exitPortal = this;
        }
        angleDif = Vector2Util.GetAngle(transform.up, exitPortal.transform.up);
        norm = new Vector2(transform.up.x, transform.up.y);

        base.Start();

        // Set after base.Start, so the first power event is immediate and later changes ramp over
        // 4 seconds.
        SetPowerDelay(4f);
    }

    private void FixedUpdate() {
        base.FixedUpdate();
        timer.Update(Time.deltaTime);
    }

    protected override void OnPowerEvent(float ratio) {
        // As ratio goes from 0 to 1, the origin's y scale goes from 0.2 to 0.5, the graphic from
        // 0.25 to 1, emission from 5 to 15 and start size from 0.15 to 0.45.
        tempVec3.Set(1f, 0.3f*ratio + 0.2f, 1f);
        origin.localScale = tempVec3;

        float t = 0.75f*ratio+0.25f;
        tempVec3.Set(t, t, 1f);
        graphic.localScale = tempVec3;

        particles.emissionRate = (int)(ratio*10)+5;
        particles.startSize = 0.3f*ratio + 0.15f;

        // Only the ends of a ramp change the collider: solid at 0 and trigger at 1, with no change
        // in between.
        if (ratio == 0) {
            collider2D.isTrigger = false;
        } else if (ratio == 1) {
            collider2D.isTrigger = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        // Requires the exit portal to be on and this portal's 0.05 second timer to have run out.
        if (!exitPortal.IsOn()) { return; }

        GameObject go = collider.gameObject;
        if (go.rigidbody2D != null && timer.IsDone()) {
            // Recomputed on every teleport, so portals that have turned since Start still line up.
            angleDif = Vector2Util.GetAngle(transform.up, exitPortal.transform.up);
            norm = new Vector2(transform.up.x, transform.up.y);

            Vector3 newPos = go.transform.position - transform.position;
            go.transform.position = exitPortal.transform.position + newPos;
            // GetAngle's result is multiplied by Rad2Deg, so it is treated as radians.
            go.transform.RotateAround(exitPortal.transform.position, -Vector3.forward, -angleDif * Mathf.Rad2Deg);

            Vector2 newVel = go.rigidbody2D.velocity;
            go.rigidbody2D.velocity = Vector2Util.Rotate(Vector2Util.Reflect(newVel, norm), angleDif);

            // Resetting the exit's timer stops it from sending the body straight back when the
            // body lands in the exit's trigger.
            exitPortal.ResetTimer();
            timer.Reset();

            PlayNewAudio(clip, 0.8f, 1f);
        }
    }

    private void OnTriggerStay2D(Collider2D collider) {
        Rigidbody2D body = collider.gameObject.rigidbody2D;
        if (body != null) {
            // Bodies inside the trigger get a constant push of 50 along the portal's up direction.
            body.AddForce(transform.up*50f);
        }
    }

    public void ResetTimer() {
        timer.Reset();
    }
}
