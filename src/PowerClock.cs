/*
 * Switches a set of PoweredEntity objects on and off in a repeating cycle, and each phase lasts
 * one period of a timer built from runTime. BuildEntity gathers the child parts, the player and
 * the timer, and draws a line from the clock to each entity's power origin. Start has to run it
 * first, because the timer, the lines and the effects are all created there. Every phase change
 * goes through SetDevicePower, which updates the sound, the line colours, the entities, the
 * particles and the beam together.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerClock : BaseEntity {

    private enum State {
        Active,
        Deactive
    }
    /// <summary>
    /// Starts as Active because Start powers the devices on. FixedUpdate flips this value each time
    /// the timer period ends.
    /// </summary>
    private State state = State.Active;

    /// <summary>
    /// Start passes this into timer.Update once, which shifts this clock's cycle relative to other
    /// clocks.
    /// </summary>
    public float offset;
    private Timer timer;
    private Transform clockHand;
    private Vector3 clockEuler;

    private ParticleSystem[] particles;
    private Renderer beam;
    private Vector3 beamScale;

    private PlinkController plink;

    public PoweredEntity[] poweredEntity;
    private List<LineRenderer> lines;
    public Material lineMaterial;

    public float runTime = 5f;

    /// <summary>
    /// Has zero alpha. Lines start with this colour and go back to it whenever power is off.
    /// </summary>
    private Color lineOff = new Color(0f, 0f, 0f, 0f);
    public Color lineOn = new Color(0f, 0f, 0f, 1f);


    public AudioClip audioOn;
    public AudioClip audioOff;

    ///////////////////////////////////////////////////////////////////////////

    protected void Start() {
        BuildEntity();

        // Advances the new timer by offset before the first FixedUpdate. BuildEntity must run
        // before this line because it creates the timer.
        timer.Update(offset);
        SetDevicePower(true, true);
    }

    public override void BuildEntity() {
        particles = GetComponentsInChildren<ParticleSystem>();
        beam = transform.FindChild("Beam").renderer;
        beamScale = beam.transform.localScale;

        clockHand = transform.FindChild("ClockHand");

        // One timer serves both phases. It is reset on every flip, so the on phase and the off
        // phase last the same runTime.
        timer = new Timer(runTime);

        // SetDevicePower reads this player's position to set the audio falloff.
        plink = GameObject.FindGameObjectWithTag("Player").GetComponent<PlinkController>();

        BuildLineRenderers();
    }

    private void BuildLineRenderers() {
        lines = new List<LineRenderer>();

        // Any earlier _LineParent is removed first, so calling BuildEntity again rebuilds the
        // lines instead of adding a second set.
        Transform lineParent = transform.FindChild("_LineParent");
        if (lineParent != null) {
            DestroyImmediate(lineParent.gameObject);
        }

        lineParent = new GameObject("_LineParent").transform;
        lineParent.transform.parent = transform;

        foreach (PoweredEntity pE in poweredEntity) {
            GameObject go = new GameObject("_LineTo[" + pE.name + "]");
            go.transform.parent = lineParent.transform;

            go.AddComponent<UVTextureOffset>().rate.Set(-0.25f, 0f);

            LineRenderer new_line = go.AddComponent<LineRenderer>();
            new_line.renderer.sharedMaterial = lineMaterial;

            new_line.SetWidth(0.2f, 0.2f);
            new_line.SetVertexCount(2);

            new_line.SetPosition(0, transform.position);
            // Line end points are fixed when the lines are built. Moving the clock or an entity
            // afterwards does not move its line.
            new_line.SetPosition(1, pE.GetPowerOrigin());

            new_line.SetColors(lineOff, lineOff);

            lines.Add(new_line);
        }
    }

    protected virtual void SetDevicePower(bool on, bool useAudio) {

        if (useAudio) {
            float distance = Vector3.Distance(transform.position, plink.transform.position);
            // Volume falls off linearly with distance to the player and is zero at 20 units or
            // more. At 10 units it is (1 - 10/20) * 0.3 = 0.15.
            PlayAudio(on ? audioOn : audioOff, false, (1f - Mathf.Min(distance, 20f)/20f) * 0.3f, 1f);
        }
        Color col = on ? lineOn : lineOff;
        foreach (LineRenderer line in lines) {
            line.SetColors(col, col);
        }

        foreach (PoweredEntity pE in poweredEntity) {
            pE.SetPower(on);
        }

        SetEffects(on);
    }

    private void SetEffects(bool eOn) {
        if (eOn) {
            foreach (ParticleSystem ps in particles) {
                ps.Play();
            }
        } else {
            foreach (ParticleSystem ps in particles) {
                ps.Stop();
            }
        }

        beam.enabled = eOn;
    }

    ///////////////////////////////////////////////////////////////////////////

    private void FixedUpdate() {
        switch(state) {
        case State.Active:
            // The hand angle is -360 times the timer's ratio. The x and y of clockEuler stay zero,
            // so the hand's world rotation is overwritten on every step.
            clockEuler.z = -timer.Ratio()*360f;
            clockHand.eulerAngles = clockEuler;

            // The flip happens when the timer reports that its period is over. Resetting it
            // straight afterwards gives the next phase a fresh period.
            if (timer.Update(Time.deltaTime)) {
                SetDevicePower(false, true);
                timer.Reset();
                state = State.Deactive;
            }
            break;

        case State.Deactive:
            clockEuler.z = -timer.Ratio()*360f;
            clockHand.eulerAngles = clockEuler;

            if (timer.Update(Time.deltaTime)) {
                SetDevicePower(true, true);
                timer.Reset();
                state = State.Active;
            }
            break;
        }
    }
}
