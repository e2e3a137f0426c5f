/*
 * Runs a sequence that powers a list of PoweredEntity objects in order, once the player rests on
 * the pad and clicks its button. Entering the trigger holds the player above the pad. A click
 * swaps the hold link for a lock link and starts alternating two states. In Moving, the camera
 * pans to the next entity for 1 second. In Powering, that entity is switched on and the pad waits
 * 2 seconds. This repeats until every entry is powered. The pad then releases the player, points
 * the camera back at it and sets itself to Off, where triggers are ignored.
 */
using UnityEngine;

public class PowerPad : BaseEntity {

    public enum State {
        Idle,
        Locked,
        Moving,
        Powering,
        Off
    }
    public State state = State.Idle;

    /// Linkers
    private LinkRef holdLink;
    private LinkRef lockLink;

    /// Button
    private Transform button;

    /// Particle Effects
    private ParticleSystem[] particles;

    /// Specifics
    private Vector3 point;
    private PlinkController plink;
    private CameraController camControl;

    /// <summary>
    /// Index of the next entity to power. It only ever increases, so the sequence runs through the
    /// list once.
    /// </summary>
    private int curEntity = 0;
    public PoweredEntity[] poweredEntity;

    private Timer timer;

    void Start () {
        holdLink = new LinkRef(Link.Hold, this);
        lockLink = new LinkRef(Link.Lock, this);

        button = transform.FindChild("Button");
        particles = GetComponentsInChildren<ParticleSystem>();
        // Point 1.25 units along the pad's up direction. Locked, Moving and Powering all pull the
        // player toward it.
        point = transform.position + transform.up * 1.25f;

        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();

        AddCollisionEvent(transform.FindChild("Collider").gameObject);
        AddClickEvent(button.gameObject);

        timer = new Timer(2f);
        camControl = Camera.main.gameObject.GetComponent<CameraController>();
    }

    public override void OnTriggerEvent(ColliderCallback.Type type, Collider2D mCollider, Collider2D collider) {
        if (state == State.Off || collider.gameObject != plink.gameObject) {
            return;
        }

        if (type == ColliderCallback.TriggerEnter) {
            // The state and particle size change only if the player accepts the hold link. If
            // AddLink fails, the pad stays Idle.
            if (plink.AddLink(holdLink)) {
                foreach (ParticleSystem p in particles) {
                    p.startSize = 1f;
                }
                state = State.Locked;
            }
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    public override void OnClickEvent(ColliderCallback.Type type, Collider2D collider) {
        // Swapping the hold link for the lock link keeps the player held for the whole sequence.
        // The 1 second duration is the camera pan before the first entity is powered.
        plink.RemoveLink(holdLink);
        plink.AddLink(lockLink);
        state = State.Moving;
        timer.SetDuration(1f);
        timer.Reset();
    }

    /// <summary>
    /// Particles shrink back to 0.5 for any released link, but the pad returns to Idle only when
    /// the released entity is the player.
    /// </summary>
    public override void ReleaseLink(BaseEntity bE) {
        foreach (ParticleSystem p in particles) {
            p.startSize = 0.5f;
        }
        if (bE == plink) {
            state = State.Idle;
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    private void DecreaseButtonScale() {
        // Shrinks by 5% per fixed step and snaps to zero below 0.05. From scale 2 this takes 72
        // steps, since 2 * 0.95^72 is about 0.0498. Once the scale is zero, the x > 0 test keeps
        // it there.
        if (button.localScale.x > 0) {
            button.localScale *= 0.95f;
            if (button.localScale.x < 0.05f) {
                button.localScale = Vector3.zero;
            }
        }
    }

    private void IncreaseButtonScale() {
        if (button.localScale.x < 2) {
            // Each step closes 5% of the remaining gap to 2 and snaps once x passes 1.98. From 0
            // the scale goes 0.1, then 0.195, and so on, and reaches the snap on step 90.
            button.localScale = button.localScale * 0.95f + Vector3.one*2f*0.05f;
            if (button.localScale.x > 1.98f) {
                button.localScale = Vector3.one*2;
            }
        }
    }

    private void SetButtonScale(Vector3 vec) {
        button.localScale = vec;
    }

    private void FixedUpdate() {
        switch(state) {
        // The default case falls through to Idle, so an unexpected state value only shrinks the
        // button.
        default:
        case State.Idle:
            DecreaseButtonScale();
            break;

        case State.Locked:
            // Velocity is the offset to point times 10, which keeps the player hovering over the
            // pad while it is linked.
            plink.SetVelocity((point - plink.transform.position) * 10f, 0.9f);
            IncreaseButtonScale();
            break;

        case State.Moving:
            // Moving indexes poweredEntity[curEntity], so the array must have an entry at that
            // index. The camera follows that entity during the wait.
            camControl.target = poweredEntity[curEntity].transform;
            DecreaseButtonScale();
            plink.SetVelocity((point - plink.transform.position) * 10f, 0.9f);

            if (timer.Update(Time.deltaTime)) {
                // The post-increment powers the current entity and advances to the next index in
                // one step.
                poweredEntity[curEntity++].SetPower(true);
                timer.SetDuration(2f);
                timer.Reset();
                state = State.Powering;
            }
            break;

        case State.Powering:
            SetButtonScale(Vector3.zero);
            plink.SetVelocity((point - plink.transform.position) * 10f, 0.9f);

            if (timer.Update(Time.deltaTime)) {
                // curEntity has already been advanced, so this test asks whether any entity is
                // still unpowered.
                if (curEntity < poweredEntity.Length) {
                    state = State.Moving;
                    timer.SetDuration(1f);
                    timer.Reset();
                } else {
                    // Off is assigned after the lock link is dropped, so it stays in place even if
                    // dropping the link leads back into ReleaseLink.
                    plink.RemoveLink(lockLink);
                    camControl.target = plink.transform;
                    foreach (ParticleSystem p in particles) {
                        p.emissionRate = 0f;
                    }
                    state = State.Off;
                }
            }
            break;

        case State.Off:
            break;
        }
    }
}
