/*
 * Acts as a checkpoint and respawn station for the player. Touching it while Ready saves the
 * current camera zoom and gravity, recharges the player and holds it for one timer period.
 * Respawn, called from Idle or Ready, instead moves the player onto the pad and revives it. Both
 * paths go through Active, which pulls the player in. When its timer ends, Active restores the
 * saved zoom and gravity, releases the player and resets every registered ResetableBehavior.
 * Ending then winds the effects down and returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPoint : BaseEntity {

    public enum State {
        Idle,
        Starting,
        Active,
        Ending,
        Ready
    }
    public State state = State.Idle;

    private Timer timer;
    private ParticleSystem particles;
    private Transform origin;

    private Vector3 spawnPos;
    /// <summary>
    /// Start fills this with every ResetableBehavior found in the scene, and AddResetEntity can add
    /// more later.
    /// </summary>
    private List<ResetableBehavior> resetEntities = null;

    private LinkRef lockLink;

    // Componenet to look for
    private PlinkController plink;
    private CameraController camControl;

    private float curCameraZoom;
    /// <summary>
    /// A respawn restores this default gravity of 9.81 downward until a checkpoint touch overwrites
    /// it.
    /// </summary>
    private Vector2 curGravity;

    public AudioClip spawnClip;
    public AudioClip rechargeClip;

    ///////////////////////////////////////////////////////////////////////////

    void Start () {
        origin = transform.FindChild("Origin");
        origin.localScale = new Vector3(1f, 0.25f, 1f);

        particles = GetComponent<ParticleSystem>();
        particles.emissionRate = 5f;

        timer = new Timer(1f);
        // The spawn point is one unit along the pad's up direction.
        spawnPos = transform.position + transform.up;

        resetEntities = new List<ResetableBehavior>();
        foreach (ResetableBehavior rB in FindObjectsOfType(typeof(ResetableBehavior))) {
            AddResetEntity(rB);
        }
        camControl = Camera.main.GetComponent<CameraController>();

        Transform collider = GetComponentInChildren<BoxCollider2D>().transform;
        AddCollisionEvent(collider.gameObject);

        curCameraZoom = camControl.distance;
        curGravity = new Vector2(0f, -9.81f);

        lockLink = new LinkRef(Link.Lock, this);

        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();
    }

    private void FixedUpdate() {
        switch(state) {
        default:
        case State.Idle:
            break;

        case State.Ready:
            break;

        case State.Starting:
            // Starting lasts a single fixed step: it sets up the player and moves straight on to
            // Active.
            plink.AddLink(lockLink);
            plink.transform.position = spawnPos;
            plink.transform.localScale = Vector3.one*0.05f;

            plink.lastCheckpoint = this;
            plink.AddEnergy(1f);
            plink.ReSpawn();
            particles.emissionRate = 0f;
            origin.localScale = Vector3.one*0.05f;
            PlayAudio(spawnClip, false, 0.5f, 1f);

            state = State.Active;
            break;

        case State.Active:
            Vector3 dir = spawnPos - plink.transform.position;
            // Velocity equals the offset to spawnPos, so the pull slows as the player gets close.
            // Angular velocity is damped by a factor that slides from 1 toward 0.8 as Ratio grows.
            plink.SetVelocity(new Vector2(dir.x, dir.y), 0f);
            plink.DampenAngularVelocity(1f - timer.Ratio()*0.2f);

            particles.emissionRate = (timer.Ratio())*25f;
            // The glow column grows with the square root of Ratio. At Ratio 0.25 its height scale
            // is 0.25 + 0.5 = 0.75.
            origin.localScale = new Vector3(1f, 0.25f + Mathf.Pow(timer.Ratio(), 0.5f), 1f);

            if (timer.Update(Time.deltaTime)) {
                camControl.SetZoom(curCameraZoom);
                // Both the 2D and 3D gravity are set. The Vector2 widens to a Vector3 with z set
                // to 0.
                Physics2D.gravity = curGravity;
                Physics.gravity = curGravity;

                plink.RemoveLink(lockLink);

                ResetEntities();

                // Reset here so that Ending runs for a full timer period of its own.
                timer.Reset();
                state = State.Ending;
            }
            break;

        case State.Ending:
            particles.emissionRate = timer.InvRatio()*25f;
            // Shrinks from 1.25 toward 0 with the square root of InvRatio. For example, at
            // InvRatio 0.25 it is 1.25 * 0.5 = 0.625.
            origin.localScale = new Vector3(1f, 1.25f*Mathf.Pow(timer.InvRatio(), 0.5f), 1f);

            if (timer.Update(Time.deltaTime)) {
                state = State.Idle;
                particles.emissionRate = 0f;
                // Resetting here leaves a fresh timer for the next Respawn, which does not reset
                // the timer itself.
                timer.Reset();
            }
            break;
        }
    }

    public override void OnTriggerEvent(ColliderCallback.Type type, Collider2D mCollider, Collider2D collider) {
        if (type == ColliderCallback.TriggerEnter) {
            if (state == State.Ready) {
                if (collider.gameObject == plink.gameObject) {
                    plink.AddLink(lockLink);
                    plink.AddEnergy(1f);
                    plink.lastCheckpoint = this;

                    // Saved so that a later respawn restores the zoom and gravity in effect at
                    // this checkpoint.
                    curCameraZoom = camControl.distance;
                    curGravity = Physics2D.gravity;
                    PlayAudio(rechargeClip, false, 0.5f, 1f);

                    timer.Reset();
                    state = State.Active;
                }
            }
        }
    }

    public void Respawn() {
        // Requests are ignored while a respawn or recharge is already running.
        if (state == State.Idle || state == State.Ready) {
            state = State.Starting;
        }
    }

    ///////////////////////////////////////////////////////////////////////////

    public void AddResetEntity(ResetableBehavior rB) {
        resetEntities.Add(rB);
    }

    private void ResetEntities() {
        foreach (ResetableBehavior rB in resetEntities) {
            rB.Reset();
        }
    }
}
