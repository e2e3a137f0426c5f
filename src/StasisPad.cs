/*
 * A powered pad that holds the player one unit above itself while it is on. Entering its trigger
 * links the player. On each fixed step the pad then pulls the player toward the hold point, and
 * once the pad has turned off it removes the link.
 */
using UnityEngine;

public class StasisPad : PoweredEntity {
    LinkRef holdLink;
    bool plinkLocked = false;

    Transform collider;
    ParticleSystem particles;

    private PlinkController plink;

    public AudioClip clip;

    // Use this for initialization
    private void Start () {
        // These must be set before base.Start, because base.Start calls OnPowerEvent, which uses
        // collider and particles.
        collider = transform.FindChild("Collider");
        AddCollisionEvent(collider.gameObject);

        particles = transform.FindChild("Particles").particleSystem;

        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
        holdLink = new LinkRef(Link.Hold, this);

        base.Start();
    }

    protected override void OnPowerEvent(float ratio) {
        // Trigger size, emission and particle size all scale with the power ramp. For example, at
        // ratio 0.5 the collider scale is 0.75, the emission 4 and the start size 0.5.
        collider.localScale = Vector3.one*(ratio*1.5f);
        particles.emissionRate = (int)(ratio*8f);
        particles.startSize = ratio;
    }

    public override void OnTriggerEvent(ColliderCallback.Type type, Collider2D mCollider, Collider2D collider) {
        if (!IsOn() || collider.gameObject != plink.gameObject) {
            return;
        }

        if (type == ColliderCallback.TriggerEnter) {
            if (plink.AddLink(holdLink)) {
                plinkLocked = true;
                PlayAudio(clip, true, 0.15f, 0.8f);
            }
        }
    }

    public override void ReleaseLink(BaseEntity bE) {
        if (bE == plink) {
            plinkLocked = false;
            StopAudio(clip);
        }
    }

    private void FixedUpdate() {
        // The base step runs first, so any power ramp advances before the pull.
        base.FixedUpdate();

        if (plinkLocked) {
            Vector2 dir = 
                     (transform.position + transform.up*1f - plink.transform.position)*10f;
            plink.SetVelocity(dir, 0.9f);

            // IsOn stays true during a turn-off ramp, so the player is released only once power
            // reaches Off.
            if (!IsOn()) {
                plink.RemoveLink(holdLink);
            }
        }
    }
}
